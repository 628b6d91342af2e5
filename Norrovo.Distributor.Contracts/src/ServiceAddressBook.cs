using System;

public abstract class ServiceAddressBook
{
    public abstract Uri GetBaseAddress(string contractName);

    public Uri GetServiceAddress(string contractName)
    {
        // The name is cut after its last ".I", matched ignoring case. For example,
        // "Norrovo.Contracts.IAcquireFeatures" gives "AcquireFeatures". If ".I" is absent, IndexOf
        // gives -1 and the cut starts at index 1.
        string text = contractName.Substring(contractName.LastIndexOf(".I", StringComparison.OrdinalIgnoreCase) + 1 + 1);
        // The relative path has no leading slash, so it is resolved against the base address
        // according to whether that address ends with a slash.
        return new Uri(GetBaseAddress(contractName), "Norrovo.Distributor.Services/" + text);
    }
}
