/*
 * Passed to the device-label policy action, which can read the current label and replace it
 * through SetDeviceLabel.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IActivationDeviceLabelContext : IHideObjectMembers
    {
        string DeviceLabel { get; }
        void SetDeviceLabel(string deviceLabel);
    }
}
