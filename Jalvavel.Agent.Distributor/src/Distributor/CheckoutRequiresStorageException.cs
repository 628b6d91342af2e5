/*
 * Signals that checkout cannot be used because no storage was configured, using a fixed message.
 * The protected constructor restores the exception during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Jalvavel.Agent.Distributor
{
    [Serializable]
    public class CheckoutRequiresStorageException : Exception
    {
        public CheckoutRequiresStorageException() : base("The Checkout facility is unavailable as no suitable Storage has been configured. Please ensure your IAgentContext.Configure expression includes an appropriate store definition.")
        {
        }

        protected CheckoutRequiresStorageException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
