/*
 * Holds a device label that callers set through SetDeviceLabel and read back through DeviceLabel;
 * it is null until set.
 */
using Jalvavel.Agent.Configuration.Product.Activation;
using Jalvavel.Agent.Internal;

public class Y2025_fensadex : IActivationDeviceLabelContext, IHideObjectMembers
{
	private string label;

	public string DeviceLabel
	{
		get { return label; }
	}

	public void SetDeviceLabel(string deviceLabel)
	{
		label = deviceLabel;
	}
}
