using System;

namespace BelvaTro.Revit.SmartBrowser.CgTraderWeb
{
    public static class Functions
    {
        /// <summary>
        /// The time to the minute: "yyyyMMdd_HHmm" for a file name, else "yyyy-MM-dd HH:mm".
        /// </summary>
        public static string GetTimestampWithHoursAndMinutes(DateTime time, bool forFileName)
        {
            return time.ToString(forFileName ? "yyyyMMdd_HHmm" : "yyyy-MM-dd HH:mm");
        }
    }
}
