using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace BraveNo.MepUtils
{
    /// <summary>
    /// The system an MEP element belongs to, read from its system parameters.
    /// </summary>
    public static class MepSystemUtils
    {
        // Classification names whose words run in another order than the enum member's.
        private static readonly Dictionary<string, PipeSystemType> PipeClassifications = new Dictionary<string, PipeSystemType>(StringComparer.OrdinalIgnoreCase)
        {
            { "HydronicSupply", PipeSystemType.SupplyHydronic },
            { "HydronicReturn", PipeSystemType.ReturnHydronic },
            { "FireProtectionWet", PipeSystemType.FireProtectWet },
            { "FireProtectionDry", PipeSystemType.FireProtectDry },
            { "FireProtectionPreaction", PipeSystemType.FireProtectPreaction },
            { "FireProtectionOther", PipeSystemType.FireProtectOther },
            { "OtherPipe", PipeSystemType.OtherPipe },
            { "Other", PipeSystemType.OtherPipe },
        };

        public static string GetSystemClassification(Element element)
        {
            return element?.get_Parameter(BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM)?.AsString();
        }

        public static string GetSystemName(Element element)
        {
            return element?.get_Parameter(BuiltInParameter.RBS_SYSTEM_NAME_PARAM)?.AsString();
        }

        /// <summary>
        /// The piping or duct system type of the element; null when it has none.
        /// </summary>
        public static Element GetSystemType(Element element)
        {
            if (element == null)
            {
                return null;
            }
            var id = (element.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM)
                ?? element.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM))?.AsElementId();
            return id == null || id == ElementId.InvalidElementId ? null : element.Document.GetElement(id);
        }

        public static string GetSystemTypeName(Element element)
        {
            return GetSystemType(element)?.Name;
        }

        /// <summary>
        /// The kind of piping system of the element, from its system classification.
        /// </summary>
        public static PipeSystemType GetPipeSystemType(Element element)
        {
            var classification = GetSystemClassification(element)?.Replace(" ", "");
            if (string.IsNullOrEmpty(classification))
            {
                return PipeSystemType.UndefinedSystemType;
            }
            if (PipeClassifications.TryGetValue(classification, out var type) || Enum.TryParse(classification, true, out type))
            {
                return type;
            }
            return PipeSystemType.UndefinedSystemType;
        }
    }
}
