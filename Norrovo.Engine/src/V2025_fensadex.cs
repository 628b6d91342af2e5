/*
 * Points an activation web-service client at a given address, applies a proxy where permitted and
 * sends each request as HTTP/1.0.
 */
using Jalvavel.Agent.Core.com.lanmeria.srv;
using System;
using System.Net;
using System.Security;

class V2025_fensadex : BasicHttpBinding_IActivationWS
{
	public V2025_fensadex(Uri location, Func<Uri, IWebProxy> FindWebProxy)
	{
		Url = location.ToString();

		try
		{
			// A SecurityException from the proxy lookup is swallowed, so construction still
			// completes with the client's default proxy.
			this.ApplyProxy(FindWebProxy);
		}
		catch (SecurityException)
		{
		}
	}

	protected override WebRequest GetWebRequest(Uri uri)
	{
		HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(uri);
		request.ProtocolVersion = HttpVersion.Version10;
		return request;
	}
}
