using System;
using System.IO;
using System.Net;
using System.Text;
using Ac21.T4RDock.Services.Logger;
using Newtonsoft.Json.Linq;

namespace Ac21.T4RDock.Services.WebServices
{
    public interface IEmailService
    {
        /// <summary>
        /// Posts the message body to the address; null when the request could not be sent.
        /// </summary>
        HttpWebResponse SendEmail(string url, string body);
    }

    /// <summary>
    /// Sends support e-mails through the vendor's web service.
    /// </summary>
    public class EmailService : IEmailService
    {
        public HttpWebResponse SendEmail(string url, string body)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                byte[] data = Encoding.UTF8.GetBytes(body ?? string.Empty);
                request.ContentLength = data.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse response)
            {
                return response;
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Sending e-mail failed.", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Reads the text the vendor's web service answers.
    /// </summary>
    public class WebResponseReader
    {
        public string ReadResponseMessage(WebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The "message" of a JSON answer such as {"success":0,"message":"..."}; empty when it has none.
        /// </summary>
        public string ReadResponseMessage(string response)
        {
            try
            {
                return JObject.Parse(response)["message"]?.ToString() ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
