using System.Collections.Generic;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    /// The family type a row of the job grid shows (kept in the row's hidden column): where it is, its
    /// parameters as the job has them now and what the job does to the family and the type.
    /// </summary>
    public class FamilyTypeInfo
    {
        public string filePath;
        public string familyName;
        public string typeName;
        public List<ParameterData> typeParamsCurrent = new List<ParameterData>();
        public bool renamedFamily;
        public bool renamedType;
        public bool changeCategory;
        public bool createSubcategories;

        /// <summary>The type's parameter shown in the column of that name (by name or GUID); none gives null.</summary>
        public ParameterData this[string columnName] => typeParamsCurrent.Find(p => p.ParameterName == columnName || p.ParameterNameGuid == columnName);
    }
}
