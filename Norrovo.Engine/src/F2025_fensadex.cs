/*
 * Lets a caller-supplied lookup choose a proxy for a SOAP client's URL; a null result leaves the
 * client's current proxy in place.
 */
using System;
using System.Net;
using System.Web.Services.Protocols;

static class F2025_fensadex
{
	public static void ApplyProxy(this SoapHttpClientProtocol proto, Func<Uri, IWebProxy> findWebProxy)
	{
		// proto.Url must already hold an absolute URI, since it is parsed before the lookup runs.
		var uri = new Uri(proto.Url);
		var proxy = findWebProxy(uri);
		if (proxy != null)
		{
			proto.Proxy = proxy;
		}
	}
}
