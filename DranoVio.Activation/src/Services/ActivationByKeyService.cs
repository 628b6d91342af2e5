/*
 * Runs an online activation for a key and turns its outcome into a state plus a message.
 * ActivateAppsAsync awaits the agent's activation call and maps a faulted task to Failed. It hands
 * the flattened exception to CollectActivationExceptionMessage, which picks a single inner message
 * where it can and then replaces two known server texts with shorter ones. Failures come back as
 * results rather than being thrown to the caller.
 */
using Jalvavel.Agent;
using Jalvavel.Agent.Activation;
using Ac21.T4RDock.Services.Logger;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DranoVio.Activation.Services
{
    /// <summary>
    /// Immutable pair of activation state and message. The message is empty on success.
    /// </summary>
    public class ActivationByKeyResult
    {
        public ActivationResult State { get; private set; }
        public string Message { get; private set; }

        public ActivationByKeyResult(ActivationResult state, string activationResultMessage)
        {
            State = state;
            Message = activationResultMessage;
        }
    }

    public class ActivationByKeyService
    {
        public async Task<ActivationByKeyResult> ActivateAppsAsync(string activationKey)
        {
            try
            {
                // ContinueWith runs whether or not activation faulted, so the fault is read from
                // the task instead of being rethrown by await. Only a faulted task counts as
                // Failed.
                return await SpAgent.Product.Activation.OnlineActivateAsync(activationKey).ContinueWith(task =>
                {
                    return !task.IsFaulted ?
                             new ActivationByKeyResult(ActivationResult.Succeed, string.Empty) :
                             new ActivationByKeyResult(ActivationResult.Failed, CollectActivationExceptionMessage(task.Exception.Flatten()));
                });
            }
            catch (Exception ex)
            {
                // Reached when the activation call throws before returning a task, or when the
                // continuation throws. The full exception text, stack trace included, becomes the
                // message.
                return new ActivationByKeyResult(ActivationResult.Failed, ex.ToString());
            }
        }

        /// <summary>
        /// Returns an empty string for null input, or when extracting the message throws.
        /// </summary>
        private string CollectActivationExceptionMessage(Exception activationException)
        {
            string exceptionMessage = string.Empty;

            try
            {
                if (activationException != null)
                {
                    var aggregateException = activationException as AggregateException;
                    // After Flatten the inner exceptions are no longer nested aggregates. When
                    // every one is key-not-found (or, in the next branch, product-id-mismatch),
                    // the first message stands for all of them; for example, three key-not-found
                    // errors yield one message.
                    if (aggregateException != null && aggregateException.InnerExceptions.All(x => x is ProductWithKeyNotFoundActivationServerException))
                    {
                        exceptionMessage = aggregateException.InnerExceptions[0].Message;
                    }
                    else if (aggregateException != null && aggregateException.InnerExceptions.All(x => x is ProductIdMismatchActivationServerException))
                    {
                        exceptionMessage = aggregateException.InnerExceptions[0].Message;
                    }
                    else if (aggregateException?.InnerExceptions.Count == 1)
                    {
                        // A single inner exception of any type also gives just its message. Two
                        // inner exceptions of differing types fall through to the full ToString of
                        // the aggregate.
                        exceptionMessage = aggregateException.InnerExceptions[0].Message;
                    }
                    else
                    {
                        exceptionMessage = activationException.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // An empty InnerExceptions makes the All checks true, so indexing [0] throws. That
                // lands here, is logged as a warning, and leaves the message empty.
                LoggerInternal.WriteLine("Activating apps failure", ex, (int)ErrorSeverityLevel.Warning);
            }

            // Text matching runs on whatever was collected, so it also finds these phrases inside
            // a full ToString dump. The distributor text is rewritten to name a network license
            // server.
            if (exceptionMessage.Contains("The license associated with the provided key is for a Distributor license, but the request was not sent from a Distributor runtime."))
            {
                exceptionMessage = "The license associated with the provided key is for a Network License Server (NLM).";
            }
            else if (exceptionMessage.Contains("The License associated with the provided key has Expired."))
            {
                // Cuts any surrounding text down to exactly the expiry sentence.
                exceptionMessage = "The License associated with the provided key has Expired.";
            }

            return exceptionMessage;
        }
    }
}
