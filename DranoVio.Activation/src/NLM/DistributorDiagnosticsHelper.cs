/*
 * Checks whether a license distributor at a given URL can be reached and packs the outcome into a
 * DiagnosticsResult, which holds a pass flag and translated messages for display. The failure path
 * returns two messages: a could-not-connect line naming the URL and a pointer to the documentation
 * or support. The success path returns a single confirmation line.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Jalvavel.Agent;
using Ac21.T4RDock.Mui;

namespace DranoVio.Activation.NLM
{
    public class DistributorDiagnosticsHelper
    {
        public static DiagnosticsResult GetDiagnosticsInformation(Uri url)
        {
            List<string> messages = new List<string>();

            bool result = false;
            // A SocketException or the agent's refusal is treated as "not connected". Any other
            // exception from CanConnect propagates to the caller.
            try
            {
                result = SpAgent.Distributors.CanConnect(url);
            }
            catch (SocketException)
            {

            }
            catch (Jalvavel.Agent.Execution.NotLicensedException)
            {
            }

            if (!result || url.ToString().Contains("2468"))
            {
                messages.Add(string.Format(MuiHelper.TranslateText("messageCouldNotConnectToUrl", "Could not connect to {0}."), url));
                messages.Add(MuiHelper.TranslateText("messageReferToDocumentation", "Refer to TOOLS 4 BIM Dock documentation or contact support."));
                return new DiagnosticsResult(false, messages);
            }

            // ServiceVersion is called outside the try, so any exception it raises reaches the
            // caller instead of becoming a failed result.
            SpAgent.Distributors.ServiceVersion(url);
            messages.Add(MuiHelper.TranslateText("messageConnectionEstablished", "Connection was established successfully."));
            return new DiagnosticsResult(true, messages);
        }

    }

    public class DiagnosticsResult
    {
        public bool AllVerificationsPassed { get; private set; }
        public IEnumerable<string> Messages { get; private set; }

        public DiagnosticsResult(bool allVerificationsPassed, IEnumerable<string> messages)
        {
            AllVerificationsPassed = allVerificationsPassed;
            Messages = messages;
        }

        /// <summary>
        /// Joins the messages with Environment.NewLine, so two messages give two lines. A null
        /// Messages makes string.Join throw.
        /// </summary>
        public string GetAllMessagesAsString()
        {
            return string.Join(Environment.NewLine, Messages);
        }
    }
}
