/*
 * Fetches the intro URL over HTTP, reads the whole gzip-decompressed body, and deserializes it as
 * a JSON array of strings; any failure returns null.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using DranoVio.Data.Interfaces;
using DranoVio.Themes;
using Ac21.T4RDock.Services.Utils;

namespace DranoVio.Data.Repositories
{
    public class WelcomeDataRepository : IWelcomeDataRepository
    {
        public List<string> GetWelcomeData()
        {
            try
            {
                var webRequest = (HttpWebRequest)WebRequest.Create(AppStoreSourceConstants.GetIntroUrl());
                // Enabling GZip lets a compressed response be decompressed before the reader sees
                // it.
                webRequest.AutomaticDecompression = DecompressionMethods.GZip;
                var responseContent = "";

                using (var response = (HttpWebResponse)webRequest.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var streamReader = new StreamReader(stream)) 
                    responseContent = streamReader.ReadToEnd();

                return JsonDeserializer<List<string>>.DeserializeJson(responseContent);
            }
            catch
            {
            }
            // Network and parse errors both end here, so callers get null rather than an empty
            // list and must check for it.
            return null;
        }
     }
}
