/*
 * Classifies a SoapException by its fault code name. Each known ActivationError code produces its
 * own exception type, and any other code produces a plain ActivationServerException. Every
 * exception that is not a SoapException becomes an ActivationTransmissionException, which also
 * records the attempt count and the address.
 */
using System.Linq;
using System;
using System.Web.Services.Protocols;
using Jalvavel.Agent.Activation;
using Jalvavel.Agent.Core.com.lanmeria.srv;

/// <summary>
/// Converstions of exceptions from services into agent exceptions ('custom connectivity errors')
/// </summary>
internal static class m2025_fensadex
{
	public static Exception ToActivationException(Exception e, int previousAttempts, Uri address)
	{
		// Only a SoapException carries a server fault code, and previousAttempts and address are
		// used only on the non-SOAP path.
		var exc = e as SoapException;

		if (exc != null)
		{
			return FromServerCode(e, exc.Code.Name);
		}
		else
		{                
            return ActivationTransmissionException.Create(e, previousAttempts, address);
		}
	}

	private static Exception FromServerCode(Exception exc, string codename)
	{
		// Codes are matched by comparing the fault code Name, exactly and with case, against each
		// enum member's name; e.g. "LicenseExpired" yields
		// LicenseExpiredActivationServerException, while "licenseExpired" falls through to the
		// generic exception.
		if (codename == ActivationError.LicenseExpired.ToString())
		{
			return new LicenseExpiredActivationServerException(exc, codename);
		}
		if (codename == ActivationError.NumberOfActivationsExceeded.ToString())
		{
			return new NumberOfActivationsExceededActivationServerException(exc, codename);
		}
		if (codename == ActivationError.LicenseDisabled.ToString())
		{
			return new LicenseDisabledActivationServerException(exc, codename);
		}
		if (codename == ActivationError.DeviceChanged.ToString())
		{
			return new DeviceChangedActivationServerException(exc, codename);
		}
		if (codename == ActivationError.TagsChanged.ToString())
		{
			return new TagsChangedActivationServerException(exc, codename);
		}
		if (codename == ActivationError.ProductIdMismatch.ToString())
		{
			return new ProductIdMismatchActivationServerException(exc, codename);
		}
		if (codename == ActivationError.LinkedLicenseNoStorageDetected.ToString())
		{
			return new LinkedLicenseNoStorageActivationServerException(exc, codename);
		}
		if (codename == ActivationError.LinkedLicenseAmbiguousStorageDetected.ToString())
		{
			return new LinkedLicenseAmbiguousStorageActivationServerException(exc, codename);
		}
		// The NonDistributorRuntime code maps to DistributorLicenseActivationServerException,
		// whose name does not mirror the code's name.
		if (codename == ActivationError.NonDistributorRuntime.ToString())
		{
			return new DistributorLicenseActivationServerException(exc, codename);
		}
		// InvalidVersion is read from the ActivationError in the service namespace, which this
		// check names in full.
		if (codename == Jalvavel.Agent.Core.com.lanmeria.srv.ActivationError.InvalidVersion.ToString())
		{
			return new InvalidVersionActivationServerException(exc, codename);
		}

		// Any code name that matches none of the checks above ends here, and the code name is
		// still kept on the exception.
		return new ActivationServerException(exc, codename);
	}
}
