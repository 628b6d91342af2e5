/*
 * Outcome of an activation attempt, either Failed or Succeed.
 */
using Ac21.T4RDock.Models;

namespace DranoVio.Activation.Services
{
    public enum ActivationResult
    {
        Failed,
        Succeed
    }
}
