using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace Ac21.T4RDock.Services.Utils
{
    public static class JsonDeserializer<T>
    {
        public static T DeserializeJson(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// GETs the address and reads its JSON body; network and parse errors reach the caller.
        /// </summary>
        public static T DeserializeJsonFromUrl(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.AutomaticDecompression = DecompressionMethods.GZip;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return DeserializeJson(reader.ReadToEnd());
            }
        }
    }
}
