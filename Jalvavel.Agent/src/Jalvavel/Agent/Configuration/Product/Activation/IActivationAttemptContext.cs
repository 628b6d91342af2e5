/*
 * Read-only view of one activation attempt, handed to the BeforeEachAttempt action: the count of
 * earlier attempts, the SOAP client protocol object and the target address.
 */
using System;
using System.Web.Services.Protocols;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IActivationAttemptContext : IHideObjectMembers
    {
        int PreviousAttempts { get; }
        SoapHttpClientProtocol Protocol { get; }
        Uri Address { get; }
    }
}
