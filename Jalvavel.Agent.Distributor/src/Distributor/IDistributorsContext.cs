/*
 * Queries a distributor at a given base Uri for its reachability, vendor name, service version and
 * health.
 */
using System;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Distributor
{
    public interface IDistributorsContext : /*hide framework members*/IHideObjectMembers
    {
        bool CanConnect(Uri baseUri);

        string VendorName(Uri baseUri);

        string ServiceVersion(Uri baseUri);

        bool IsServiceHealthy(Uri baseUri);
    }
}
