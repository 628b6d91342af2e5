using System;
using System.Net;

namespace BraveNo.Revit.RatingControl
{
    /// <summary>
    /// Tells the vendor's web service that a user wrote a review in the app store, at the address
    /// the version check asks (VersionCheck.WebServiceAddress).
    /// </summary>
    public static class ReviewFromAppStore
    {

        /// <summary>
        /// Posts the user information; false when the service does not answer.
        /// </summary>
        public static bool SendReview(string userInformation)
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.UploadString(BraveNo.Revit.Extentions.AppVerCheckUtils.VersionCheck.WebServiceAddress.TrimEnd('/') + "/v1/products/reviews", userInformation);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}

namespace BraveNo.Revit.RatingControl.CommonFunctions
{
    public static class CommonFunctions
    {
        /// <summary>
        /// User, machine and the given comment, one a line.
        /// </summary>
        public static string GetUserInformation(string comment)
        {
            return "User: " + Environment.UserName + Environment.NewLine + "Machine: " + Environment.MachineName + Environment.NewLine + comment;
        }
    }
}
