/*
 * Activates license keys for one product by building a request blob, sending it and handing the
 * server's reply bytes to a notify callback. Request building, key checks, sending and activation
 * URL computation all go through the core activation services, fed with the stored product ids and
 * working-set restriction. The class implements the advanced activation interface itself, and both
 * the synchronous and asynchronous online paths route through it. Ticket data for sending and for
 * activation URLs is the second and third product ids only.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Jalvavel.Agent.Activation;
using Jalvavel.Agent.Internal;
using Jalvavel.Agent.Internal.CoreServices;

internal class LicenseActivator : IActivateLicensesAdvanced, IActivateLicenses
{
    private readonly ICoreActivationServices i_activationServices;
    /// <summary>
    /// Passed to both request-creation calls but not used when sending or computing URLs.
    /// </summary>
    private readonly ReadOnlyCollection<Guid> i_workingSetRestriction;
    /// <summary>
    /// Invoked with the response blob only after a send succeeds; a failed send never reaches it.
    /// </summary>
    private readonly Action<byte[]> i_notify;
    /// <summary>
    /// All three ids go into request creation, while only Item2 and Item3 form the ticket data.
    /// </summary>
    private readonly Tuple<string, string, string> i_productIds;

    internal LicenseActivator(Action<byte[]> notify, ReadOnlyCollection<Guid> workingSetRestriction, ICoreActivationServices activationServices, Tuple<string, string, string> productIds)
    {
        i_productIds = productIds;
        i_notify = notify;
        i_workingSetRestriction = workingSetRestriction;
        i_activationServices = activationServices;
    }

    /// <summary>
    /// A null key throws rather than returning false; other strings are judged by the core
    /// services.
    /// </summary>
    bool IActivateLicenses.IsWellFormedKey(string activationKey)
    {
        if (activationKey == null)
        {
            throw new ArgumentNullException("activationKey");
        }

        return i_activationServices.IsWellFormed(activationKey);
    }

    void IActivateLicenses.OnlineActivate(string activationKey)
    {
        ((IActivateLicenses)this).OnlineActivate(activationKey, null);
    }

    void IActivateLicenses.OnlineActivate(string activationKey, object state)
    {
        // The request is built on the caller's thread, so a null or malformed key throws here
        // before anything is sent.
        var referrer = this.GetAdvancedActivator();
        var request = referrer.CreateDeferredRequest(activationKey, state);
        byte[] blob;

        try
        {
            // Unwrap turns the nested task into a Task<byte[]>; blocking on Result wraps any send
            // failure in an AggregateException.
            blob = Task.Factory.StartNew(() => referrer.SendDeferredRequestAsync(request)).Unwrap().Result;
        }
        catch (AggregateException ae)
        {
            // Flatten collapses nested aggregates and InnerException takes the first real failure,
            // so callers catch that exception type instead of the wrapper; if there is none, the
            // aggregate itself is rethrown.
            var test = ae.Flatten().InnerException;

            if (test == null)
            {
                throw;
            }

            throw test;
        }

        i_notify(blob);
    }

    Task IActivateLicenses.OnlineActivateAsync(string activationKey)
    {
        return ((IActivateLicenses)this).OnlineActivateAsync(activationKey, null);
    }

    Task IActivateLicenses.OnlineActivateAsync(string activationKey, object state)
    {
        // Unlike the synchronous version, request creation runs inside the task, so a null or
        // malformed key faults the returned task instead of throwing at the call.
        return Task.Factory.StartNew(() =>
            {
                var referrer = this.GetAdvancedActivator();
                var request = referrer.CreateDeferredRequest(activationKey, state);

                return referrer.SendDeferredRequestAsync(request);
            })
            .Unwrap()
            .ContinueWithThen(blob => Task.Factory.StartNew(() =>
                {
                    i_notify(blob);
                    // The int result lets this lambda yield a Task<int> for ContinueWithThen;
                    // callers only see it as a plain Task. Because ContinueWithThen skips this
                    // step when the send faults or is canceled, notify runs only on success.
                    return 42;
                }));
    }

    /// <summary>
    /// Returns this instance so the explicitly implemented advanced members can be called through
    /// that interface.
    /// </summary>
    internal IActivateLicensesAdvanced GetAdvancedActivator()
    {
        return this;
    }

    byte[] IActivateLicensesAdvanced.CreateDeferredRequest(string activationKey, object state)
    {
        if (activationKey == null)
        {
            throw new ArgumentNullException("activationKey");
        }

        try
        {
            // Any ArgumentException from the core services is replaced by one that quotes the key
            // and names the parameter.
            return i_activationServices.CreateRequest(activationKey, i_productIds, i_workingSetRestriction, state);
        }
        catch (ArgumentException)
        {
            throw MakeArgumentException(activationKey);
        }
    }

    string IActivateLicensesAdvanced.CreateManualActivationRequest(string activationKey, object state)
    {
        if (activationKey == null)
        {
            throw new ArgumentNullException("activationKey");
        }

        try
        {
            return i_activationServices.CreateManualActivationRequest(activationKey, i_productIds, i_workingSetRestriction, state);
        }
        catch (ArgumentException)
        {
            throw MakeArgumentException(activationKey);
        }
    }

    private static Exception MakeArgumentException(string activationKey)
    {
        return new ArgumentException("Supplied key '" + activationKey + "' does not adhere to standard Activation Key format rules. The " + typeof(IActivateLicenses).Name + "IsWellFormedKey() predicate can be used to test validity.", "activationKey");
    }

    Task<byte[]> IActivateLicensesAdvanced.SendDeferredRequestAsync(byte[] requestBlob)
    {
        if (requestBlob == null)
        {
            throw new ArgumentNullException("requestBlob");
        }

        return i_activationServices.SendRequestAsync(requestBlob, GetTicketData());
    }

    Uri IActivateLicensesAdvanced.ActivationUrl
    {
        // The default address is the one computed for zero previous attempts.
        get { return ((IActivateLicensesAdvanced)this).GenerateActivationAddress(0); }
    }

    Uri IActivateLicensesAdvanced.GenerateActivationAddress(int previousAttempts)
    {
        return i_activationServices.ComputeActivationUrl(GetTicketData(), previousAttempts);
    }

    private Tuple<string, string> GetTicketData()
    {
        // Item1 is left out, so ticket data for a product is the pair (Item2, Item3).
        return Tuple.Create(i_productIds.Item2, i_productIds.Item3);
    }

    Type IHideObjectMembers.GetType()
    {
        return GetType();
    }
}
