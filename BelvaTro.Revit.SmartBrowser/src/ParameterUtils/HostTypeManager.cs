using System;
using Autodesk.Revit.DB;

namespace BelvaTro.Revit.SmartBrowser.ParameterUtils
{
    /// <summary>
    /// What a family is placed on.
    /// </summary>
    public static class HostTypeManager
    {
        /// <summary>
        /// The values of a family's Host parameter, and WorkPlane for an unhosted family that is
        /// work-plane based.
        /// </summary>
        public enum HostType
        {
            None,
            Wall,
            Floor,
            Ceiling,
            Roof,
            Face,
            WorkPlane
        }

        /// <summary>
        /// The family's Host parameter as a HostType (None when it is missing or another value);
        /// with workPlaneBased, an unhosted family with "Work Plane-Based" set is WorkPlane.
        /// </summary>
        public static HostType GetFamilyHostType(Document doc, FamilyManager familyManager, bool workPlaneBased)
        {
            Family family = doc.OwnerFamily;
            HostType hostType;
            if (!Enum.TryParse(family.LookupParameter("Host")?.AsValueString(), true, out hostType))
            {
                hostType = HostType.None;
            }
            if (hostType == HostType.None && workPlaneBased && family.LookupParameter("Work Plane-Based")?.AsInteger() == 1)
            {
                hostType = HostType.WorkPlane;
            }
            return hostType;
        }
    }
}
