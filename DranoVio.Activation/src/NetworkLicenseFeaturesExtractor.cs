/*
 * Collects network license feature sets from the distributed license agent into a list of string
 * lists. Extract acquires when HasValidDistributorUrl passes, or otherwise when a current checkout
 * exists. In both cases it passes Acquire as the callback that receives the feature sets. Acquire
 * appends each non-empty set to the instance field, and Extract then returns that field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Services.Logger;
using Jalvavel.Agent;
using Jalvavel.Agent.Distributor;

namespace DranoVio.Activation
{
    public class NetworkLicenseFeaturesExtractor
    {
        /// <summary>
        /// The field is never cleared, so a second Extract on the same instance appends to the sets
        /// gathered by the first.
        /// </summary>
        private List<List<string>> _networkLicenses = new List<List<string>>();

        public List<List<string>> Extract()
        {
            try
            {
                if (HasValidDistributorUrl())
                {
                    LoggerInternal.WriteLine("Valid Distributor Url");

                    SpAgent.Distributed.Acquire(_ =>
                        Acquire(_));                        

                }
                else
                {
                    LoggerInternal.WriteLine("Invalid Distributor Url");
                    ICheckout checkOut;
                    if (SpAgent.Distributed.Checkout.TryGetCurrent(out checkOut))
                    {
                        SpAgent.Distributed.Acquire((_) =>
                            Acquire(_));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Network licenses read error", ex);
            }

            return _networkLicenses;
        }

        public bool HasValidDistributorUrl()
        {
            LoggerInternal.WriteLine($"Check for Valid Distributor Url");
            try
            {

                Uri distributionUrl = SpAgent.Configuration.DistributorBaseUri;
                string urlStr = string.Empty;
                if (distributionUrl != null)
                    urlStr = distributionUrl.ToString();
                Uri urlValidated;

                if (Uri.TryCreate(urlStr, UriKind.Absolute, out urlValidated) && urlValidated.Scheme == Uri.UriSchemeHttp && !urlValidated.IsDefaultPort)
                {
                    LoggerInternal.WriteLine($"Check for Valid Distributor Url - uri {urlValidated} is valid");
                    return SpAgent.Distributors.CanConnect(urlValidated);
                }
                else
                {
                    LoggerInternal.WriteLine($"Check for Valid Distributor Url - uri {urlValidated} is not valid");

                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Valid distribution url error", ex);
            }

            return false;
        }

        public IEnumerable<string> Acquire(ISet<string>[] availableFeatures)
        {
            try
            {
                LoggerInternal.WriteLine($"Acquire network feature sets - features count : {availableFeatures?.Length ?? 0}");
                // A null array or a null set throws inside the try. The error is logged, and the
                // sets added before it stay in the field.
                foreach (var featureSet in availableFeatures)
                {
                    LoggerInternal.WriteLine($@"Acquire network feature set - features count : {featureSet?.Count ?? 0}");
                    // The set is copied so entries can be removed. RemoveAll then drops every
                    // entry equal to execute in any letter case, so {Execute, Export} becomes
                    // [Export] and {EXECUTE} is skipped as empty.
                    var featureSetUpper = featureSet.ToList().Select(x => x).ToList();
                    featureSetUpper?.RemoveAll(x => x.ToLower() == "execute");
                    if (featureSetUpper?.Count > 0)
                    {
                        featureSetUpper.ForEach(f =>
                        {
                            LoggerInternal.WriteLine("Network feature found - " + f);
                        });

                        _networkLicenses.Add(featureSetUpper);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Acquire network features error", ex);
            }

            // The returned list is always empty; the feature sets reach the caller through the
            // field instead.
            return new List<string>();
        }

    }
}
