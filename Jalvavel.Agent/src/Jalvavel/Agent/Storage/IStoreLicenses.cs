/*
 * Public license storage surface: list stores, install a raw license blob, delete by activation
 * key, and get notified through LicenseInstalled.
 */
using System;
using System.Collections.Generic;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Storage
{
    public interface IStoreLicenses : IHideObjectMembers
    {
        IEnumerable<IStore> All();
        void Install(byte[] licenseBlob);
        void Delete(string activationKey);
        event EventHandler LicenseInstalled;
    }
}
