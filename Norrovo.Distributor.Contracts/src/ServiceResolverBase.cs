/// <summary>
/// Maps a contract type to its full type name, namespace included, which ServiceResolver uses for
/// address lookup.
/// </summary>
public class ContractNameProvider
{
    internal string GetContractName<TContract>()
    {
        return typeof(TContract).FullName;
    }
}

internal class DefaultContractNameProvider : ContractNameProvider
{
}
