/*
 * Sends a license deactivation to the vendor endpoint and reports whether the server confirmed it.
 * The license is mapped to a request model, posted through WebRequestService, and the JSON reply
 * is parsed; only a reply whose success field equals 1 yields true.
 */
using DranoVio.Activation.Models;
using Ac21.T4RDock.Models;
using System;
using System.Web.Script.Serialization;

namespace DranoVio.Activation.Services
{
    public class DeactivationService
    {
        /// <summary>
        /// Send deactivation
        /// </summary>
        public bool DeactivateLicense(LicenseItemModel license, IMapper<LicenseItemModel, LicenseRequestModel> mapper)
        {
            var tr = mapper.Map(license);
            var url = Ac21.T4RDock.Services.VendorWebService.Redirect("https://dock.api.crm.vendor.example/actions/deactivation");

            var isDeactivationSuccess = false;
            WebRequestService net = new WebRequestService();
            using (var response = net.SendClientInfoAndGetResponse(tr, url))
            {
                // A null response means the post failed, and SendClientInfoAndGetResponse has
                // already shown its connection error message.
                if (response == null)
                {
                    return false;
                }

                // The reader is not disposed here; the response's own disposal closes the stream.
                string respJson = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                try
                {
                    var result = new JavaScriptSerializer().Deserialize<LicenseResponceModel>(respJson);
                    // A null result or any other success value, such as 0, counts as failure;
                    // malformed JSON falls to the catch below.
                    isDeactivationSuccess = result != null && result.success == 1;
                }
                catch (Exception)
                {
                    isDeactivationSuccess = false;
                }
            }

            return isDeactivationSuccess;
        }
    }
}
