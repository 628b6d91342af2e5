/*
 * Reports activation details to a web endpoint. SendClientInfo copies the client info, key,
 * license and app names into a request model on a background task. It then passes the model to
 * SendClientInfoAndGetResponse, which POSTs it as form data and returns the raw response, or null
 * on failure. Connection failures are shown to the user in a message box, and any other error on
 * the background path is swallowed.
 */
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Mui;
using BraveNo.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows;

namespace DranoVio.Activation.Services
{
    public class WebRequestService
    {
        public void SendClientInfo(ClientInfoModel clientInfo, string activationKey, LicenseItemModel activatedLicense, List<string> currentlyActivatedAppNames)
        {
            // Fire-and-forget: the task is not returned, so callers cannot await it or observe its
            // outcome.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    LicenseRequestModel tr = new LicenseRequestModel();
                    tr.ClientData = clientInfo;
                    try
                    {
                        // Set here, overwriting any ComputerID already present on the client data.
                        tr.ClientData.ComputerID = Environment.MachineName;
                    }
                    catch
                    {
                    }

                    tr.ActivationKey = activationKey;

                    // License fields are copied only when a license was activated. Otherwise they
                    // keep the request model's defaults.
                    if (activatedLicense != null)
                    {
                        try
                        {
                            tr.LicenseType = activatedLicense.LicenseType;
                            tr.ValidUntil = activatedLicense.ValidUntil;
                            tr.IsTrial = activatedLicense.IsTrial;
                            tr.IsSubscription = activatedLicense.IsSubscription;
                            tr.IsNetworkLicence = activatedLicense.IsNetworkLicence;
                            tr.RequestedFeaturesProductGuid = activatedLicense.ProductGuid;
                        }
                        catch
                        {
                        }
                    }

                    // A null or empty name list adds nothing.
                    if (!CollectionUtils.IsNullOrEmptyIList(currentlyActivatedAppNames))
                    {
                        tr.RequestedFeatures.AddRange(currentlyActivatedAppNames);
                    }

                    // The endpoint is passed through the vendor web service's Redirect before use.
                    string url = Ac21.T4RDock.Services.VendorWebService.Redirect("https://dock.api.crm.vendor.example/actions/activation");
                    var response = SendClientInfoAndGetResponse(tr, url);
                    if (response != null)
                    {
                        // The body is read and the response disposed; its content affects nothing.
                        using (response)
                        {
                            string respJson = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                        }
                    }
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// Returns response or null if failed
        /// </summary>
        public WebResponse SendClientInfoAndGetResponse(LicenseRequestModel tr, string url)
        {
            WebResponse response = null;

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);

                //PROXY
                try
                {
                    // GetProxy returns the target itself when no proxy applies. Otherwise a
                    // WebProxy for the returned address, using the current user's default network
                    // credentials, is attached. Proxy lookup errors are ignored, and the request
                    // then goes out with its default proxy.
                    if (!Equals(WebRequest.DefaultWebProxy.GetProxy(new Uri(url)), url))
                    {
                        var proxy = new WebProxy(WebRequest.DefaultWebProxy.GetProxy(new Uri(url)), false);
                        proxy.Credentials = CredentialCache.DefaultNetworkCredentials;

                        request.Proxy = proxy;
                    }
                }
                catch
                {
                }

                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "POST";

                // The model is serialized to JSON, URL-encoded and sent as a single form field
                // named data.
                string postData = "data=" + HttpUtility.UrlEncode(new JavaScriptSerializer().Serialize(tr));
                byte[] byteArray = Encoding.UTF8.GetBytes(postData);

                // ContentLength must be set before the request stream is opened.
                request.ContentLength = byteArray.Length;
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                // HTTP error statuses throw WebException here, so they also end in the message box
                // and a null return.
                response = request.GetResponse();
            }
            catch (Exception ex)
            {
                // When called from SendClientInfo, this runs on the background task's thread.
                ShowConnectionError(url, ex);
            }

            return response;
        }

        /// <summary>
        /// Kept apart so that the request itself runs where WPF is missing (Mono).
        /// </summary>
        private static void ShowConnectionError(string url, Exception ex)
        {
            // The translated template, with an English fallback, is filled with the URL and the
            // exception message.
            MessageBox.Show(string.Format(MuiHelper.TranslateText("messageUnexpectedConnectionError", "Unexpected connection to:\n{0},\nerror occurred:\n{1}"), url, ex.Message));
        }
    }
}
