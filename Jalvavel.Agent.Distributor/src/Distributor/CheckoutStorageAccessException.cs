/*
 * Wraps a failure hit while accessing the configured checkout storage and keeps the original
 * exception as InnerException. A serialization constructor is included.
 */
using System;
using System.Runtime.Serialization;

namespace Jalvavel.Agent.Distributor
{
    [Serializable]
    public class CheckoutStorageAccessException : Exception
    {
        public CheckoutStorageAccessException(Exception innerException) : base("The Checkout facility encountered a problem accessing the configured Checkout Storage. See the InnerException for details.", innerException)
        {
        }

        protected CheckoutStorageAccessException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
