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

        /// <summary>
        /// The time to the second: "yyyyMMdd_HHmmss" for a file name, else "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public static string GetTimestampWithHoursAndMinutesS(DateTime time, bool forFileName)
        {
            return time.ToString(forFileName ? "yyyyMMdd_HHmmss" : "yyyy-MM-dd HH:mm:ss");
        }
    }
}
