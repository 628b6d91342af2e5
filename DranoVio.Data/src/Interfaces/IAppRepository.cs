/*
 * Base contract for app sources: it exposes products both as a property and through a method,
 * reports its source kind through RepositoryType, and supports Reload.
 */
using Ac21.T4RDock.Models;
using System.Collections.Generic;

namespace DranoVio.Data.Interfaces
{
    public interface IAppRepository
    {
        IEnumerable<ProductModel> AllProducts { get; }
        RepositoryType RepositorySource { get; }

        IEnumerable<ProductModel> GetAllProducts();

        void Reload();
    }

    public enum RepositoryType
    {
        Combined,
        Registry,
        Web
    }

}
