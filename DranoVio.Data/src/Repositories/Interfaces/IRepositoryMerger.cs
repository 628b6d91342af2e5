/*
 * Contract that combines the products of several app repositories into one sequence.
 */
using DranoVio.Data.Interfaces;
using Ac21.T4RDock.Models;
using System.Collections.Generic;

namespace DranoVio.Data.Repositories.Interfaces
{
    public interface IRepositoryMerger
    {
        IEnumerable<ProductModel> MergeProductLists(List<IAppRepository> appRepositories);
    }
}
