using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Mui;
using BraveNo.BimCore.Enums;

namespace BelvaTro.SmartBrowser.Models.Services.FilterByProviders
{
    /// <summary>
    /// Parameters that no family file holds but that the browser offers, computed from the library.
    /// </summary>
    public static class AdditionalCalculatedParameterDataUtils
    {
        public const string CalculatedFamilyNameParamGuid = "5E0C6B8C-3E44-4E0B-9C9B-8E3A6E2F1A01";
        public const string CalculatedTypeNameParamGuid = "5E0C6B8C-3E44-4E0B-9C9B-8E3A6E2F1A02";
        public const string CalculatedSortMarkParamGuid = "5E0C6B8C-3E44-4E0B-9C9B-8E3A6E2F1A03";
        public const string ByConfigParamGuid = "5E0C6B8C-3E44-4E0B-9C9B-8E3A6E2F1A04";

        /// <summary>
        /// The number the renumbering gives a type within its group (a part of a mark).
        /// </summary>
        public static ParameterData ConstructSortMarkNumberParameterData()
        {
            return new ParameterData(SmartBrowserMui.GetString("labelSortMarkNumber", "Sort Mark Number"), null, false, false)
            {
                ParameterGUID = CalculatedSortMarkParamGuid,
                isShared = true,
                isReadOnly = true,
                BuiltInStorageType = Autodesk.Revit.DB.StorageType.Integer,
                Source = ParameterSource.Calculated
            };
        }

        /// <summary>
        /// "The mark parameter of the configuration": each configuration writes into its own.
        /// </summary>
        public static ParameterData ConstructByConfigurationParameterData()
        {
            return new ParameterData(SmartBrowserMui.GetString("labelByConfiguration", "By Configuration"), null, false, false)
            {
                ParameterGUID = ByConfigParamGuid,
                isShared = true,
                isReadOnly = true,
                BuiltInStorageType = Autodesk.Revit.DB.StorageType.String,
                Source = ParameterSource.Calculated
            };
        }

        /// <summary>
        /// The family name (a type does not know its family, so its value in a type is null).
        /// </summary>
        public static ParameterData ConstructCalculatedFamilyNameParameterData()
        {
            return new ParameterData(SmartBrowserMui.GetString("comboBoxItemSearchFamilyName", "Family Name"), null, false, false)
            {
                ParameterGUID = CalculatedFamilyNameParamGuid,
                isShared = true,
                isReadOnly = true,
                Source = ParameterSource.Calculated
            };
        }

        /// <summary>
        /// The type name.
        /// </summary>
        public static ParameterData ConstructCalculatedTypeNameParameterData()
        {
            return new ParameterData(SmartBrowserMui.GetString("comboBoxItemSearchFamilyType", "Family Type"), null, false, false)
            {
                ParameterGUID = CalculatedTypeNameParamGuid,
                isShared = true,
                isReadOnly = true,
                Source = ParameterSource.Calculated,
                ValueGetterSetter = t => t?.Name
            };
        }
    }
}
