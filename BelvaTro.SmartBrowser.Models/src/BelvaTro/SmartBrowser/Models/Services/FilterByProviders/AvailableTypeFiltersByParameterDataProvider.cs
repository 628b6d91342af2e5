using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.Common.Filtering.Implementations.FiltersBy;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.ElementExtentions;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.Models.Services.FilterByProviders
{
    /// <summary>
    /// The filters offered for library types: one per parameter, of the kind its storage type
    /// asks for.
    /// </summary>
    public class AvailableTypeFiltersByParameterDataProvider
    {
        private readonly DocumentContainer _docH;

        public AvailableTypeFiltersByParameterDataProvider(DocumentContainer docH)
        {
            _docH = docH;
        }

        public List<IFilterBy<oType, ParameterData, object>> Provide(IEnumerable<ParameterData> parameters)
        {
            return parameters?.Select(Construct).ToList() ?? new List<IFilterBy<oType, ParameterData, object>>();
        }

        private static IFilterBy<oType, ParameterData, object> Construct(ParameterData p)
        {
            FilterBy<oType, ParameterData> filter;
            switch (p.BuiltInStorageType)
            {
                case StorageType.Integer: filter = new IntFilterBy<oType, ParameterData>(p.ParameterName); break;
                case StorageType.Double: filter = new DoubleFilterBy<oType, ParameterData>(p.ParameterName); break;
                case StorageType.ElementId: filter = new ElementIdFilterBy<oType, ParameterData>(p.ParameterName); break;
                default: filter = new TextFilterBy<oType, ParameterData>(p.ParameterName, false); break;
            }
            filter.Guid = p.ParameterNameGuid;
            return filter;
        }
    }
}
