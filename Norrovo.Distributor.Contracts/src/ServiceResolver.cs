/*
 * ServiceResolver builds WCF channel factories for a contract type. The ServiceAddressBook turns
 * the type's full name into a service address, and nH2025_fensadex.xwz creates the factory for
 * that address. ProxyServiceResolver adds CreateProxy, which wraps a new factory in a
 * ServiceProxy.
 */
using System;
using System.ServiceModel;

public class ServiceResolver
{
    private readonly ServiceAddressBook addressBook;

    private readonly nH2025_fensadex channelFactories;

    private readonly ContractNameProvider contractNames;

    internal ServiceResolver(ServiceAddressBook addresses, nH2025_fensadex factories, ContractNameProvider names)
    {
        contractNames = names;
        channelFactories = factories;
        addressBook = addresses;
    }

    public ChannelFactory<TChannel> CreateChannelFactory<TChannel>()
    {
        // For the contract type Norrovo.Contracts.IAcquireFeatures, GetServiceAddress cuts the
        // name after ".I" and resolves "Norrovo.Distributor.Services/AcquireFeatures" against the
        // base address.
        string relative = contractNames.GetContractName<TChannel>();
        Uri serviceAddress = addressBook.GetServiceAddress(relative);
        return channelFactories.xwz<TChannel>(serviceAddress);
    }
}

public class ProxyServiceResolver : ServiceResolver
{
    public ProxyServiceResolver(ServiceAddressBook addresses, nH2025_fensadex factories, ContractNameProvider names)
        : base(addresses, factories, names)
    {
    }

    public ServiceProxy<TChannel> CreateProxy<TChannel>() where TChannel : class
    {
        return new ServiceProxy<TChannel>(this.CreateChannelFactory<TChannel>());
    }
}
