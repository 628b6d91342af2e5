/*
 * Carries the address, SOAP client and earlier-attempt count for one activation attempt. The
 * values are fixed at construction and readable only through the explicit
 * IActivationAttemptContext members.
 */
using Jalvavel.Agent.Configuration.Product.Activation;
using Jalvavel.Agent.Internal;
using System;
using System.Web.Services.Protocols;

internal class b2025_fensadex : IActivationAttemptContext, IHideObjectMembers
{
	private readonly Uri address;
	private readonly SoapHttpClientProtocol protocol;
	private readonly int previousAttempts;

	public b2025_fensadex(Uri address, SoapHttpClientProtocol proto, int inc)
	{
		// inc is kept as the number of attempts made before this one; vxb passes its
		// previousAttempts value here.
		previousAttempts = inc;
		protocol = proto;
		this.address = address;
	}

	Uri IActivationAttemptContext.Address
	{
		get
		{
			return address;
		}
	}

	SoapHttpClientProtocol IActivationAttemptContext.Protocol
	{
		get
		{
			return protocol;
		}
	}

	int IActivationAttemptContext.PreviousAttempts
	{
		get
		{
			return previousAttempts;
		}
	}
}
