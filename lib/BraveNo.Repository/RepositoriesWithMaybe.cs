using System.Collections.Generic;
using BraveNo.CollectionExtensions;

namespace BraveNo.Repository.Data.Factory.Interfaces
{
    /// <summary>
    /// Makes any number of items from an argument.
    /// </summary>
    public interface IManyFactory<T, TArg>
    {
        IEnumerable<T> Construct(TArg arg);
    }
}

namespace BraveNo.Repository.Repositories.Interfaces
{
    /// <summary>
    /// Gives all its items, or one by its id when it has it.
    /// </summary>
    public interface IGetRepositoryWithMaybe<T>
    {
        List<T> Get();

        Maybe<T> Get(string id);
    }

    /// <summary>
    /// A repository of items looked up by id.
    /// </summary>
    public interface IRepositoryWithMaybe<T> : IGetRepositoryWithMaybe<T>
    {
    }
}
