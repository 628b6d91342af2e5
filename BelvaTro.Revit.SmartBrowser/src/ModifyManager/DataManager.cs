using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    /// The job grid's table: one row per type of a family (types marked deleted left out), the parameter values
    /// in columns named by the parameter's GUID or name, and the family, type and their job state in hidden columns.
    /// </summary>
    public static class DataManager
    {
        /// <summary>
        /// Replaces the rows of the family by rows made from it as it is now. GUIDs of its old rows in
        /// currentRows are replaced by those of the new rows, so a filter on them keeps the family shown.
        /// </summary>
        public static void UpdateDataTableEntries(ref DataTable dataTable, oFamily family, Document document, Families userFamilies, ref HashSet<string> currentRows)
        {
            List<DataRow> oldRows = dataTable.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted && r[SBGlobalConstants.ColumnName_AGAOriginalFamily] == family).ToList();
            bool wasShown = false;
            foreach (DataRow row in oldRows)
            {
                wasShown |= currentRows != null && currentRows.Remove((string)row[SBGlobalConstants.ColumnName_GUID]);
                dataTable.Rows.Remove(row);
            }
            foreach (DataRow row in AddRows(dataTable, family))
                if (wasShown)
                    currentRows.Add((string)row[SBGlobalConstants.ColumnName_GUID]);
        }

        /// <summary>
        /// The table of the families: a column for each parameter (also where a family lacks it) and the
        /// rows of every family; the rows' type infos are put in familyTypeInfos.
        /// </summary>
        public static DataTable BuildDataTableWithoutWorker(Families families, Dictionary<string, List<ParameterData>> parameters, Document document, List<FamilyTypeInfo> familyTypeInfos)
        {
            var dataTable = new DataTable();
            foreach (string name in (parameters ?? new Dictionary<string, List<ParameterData>>()).Keys)
                AddColumn(dataTable, name, typeof(string));
            familyTypeInfos?.Clear();
            foreach (oFamily family in families.Family ?? new List<oFamily>())
                foreach (DataRow row in AddRows(dataTable, family))
                    familyTypeInfos?.Add((FamilyTypeInfo)row[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo]);
            return dataTable;
        }

        private static List<DataRow> AddRows(DataTable dataTable, oFamily family)
        {
            // The family, type and row columns are not typed in (the grid's menu renames).
            AddColumn(dataTable, SBGlobalConstants.ColumnName_Category, typeof(string), true);
            AddColumn(dataTable, SBGlobalConstants.ColumnName_FamilyName, typeof(string), true);
            AddColumn(dataTable, SBGlobalConstants.ColumnName_TypeName, typeof(string), true);
            AddColumn(dataTable, SBGlobalConstants.ColumnName_GUID, typeof(string), true);
            AddColumn(dataTable, SBGlobalConstants.ColumnName_FullPath, typeof(string), true);
            AddColumn(dataTable, SBGlobalConstants.ColumnName_PngPath, typeof(string), true);
            AddColumn(dataTable, SBGlobalConstants.ColumnName_DwfxPath, typeof(string), true);
            AddColumn(dataTable, SBGlobalConstants.ColumnName_AGAOriginalFamily, typeof(oFamily), true);
            AddColumn(dataTable, SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo, typeof(FamilyTypeInfo), true);
            AddColumn(dataTable, SBGlobalConstants.ColumnName_AGAoType, typeof(oType), true);
            AddColumn(dataTable, SBGlobalConstants.ColumnName_AGAFamilyParameters, typeof(List<ParameterData>), true);

            var rows = new List<DataRow>();
            foreach (oType type in family.Types ?? new List<oType>())
            {
                if (type.TypeStatus != null && type.TypeStatus.action == ActionStatus.Delete) continue;
                DataRow row = dataTable.NewRow();
                row[SBGlobalConstants.ColumnName_Category] = family.Category;
                row[SBGlobalConstants.ColumnName_FamilyName] = family.FamilyName;
                row[SBGlobalConstants.ColumnName_TypeName] = type.Name;
                row[SBGlobalConstants.ColumnName_GUID] = Guid.NewGuid().ToString();
                row[SBGlobalConstants.ColumnName_FullPath] = family.Path;
                row[SBGlobalConstants.ColumnName_PngPath] = family.PNGPath;
                row[SBGlobalConstants.ColumnName_DwfxPath] = family.DWFXPath;
                row[SBGlobalConstants.ColumnName_AGAOriginalFamily] = family;
                row[SBGlobalConstants.ColumnName_AGAoType] = type;
                row[SBGlobalConstants.ColumnName_AGAFamilyParameters] = family.FamilyParameters;
                row[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo] = new FamilyTypeInfo
                {
                    filePath = family.Path,
                    familyName = family.FamilyName,
                    typeName = type.Name,
                    typeParamsCurrent = type.Parameters ?? new List<ParameterData>(),
                    renamedFamily = family.FamilyStatus?.OldFamilyName?.Count > 0,
                    renamedType = type.TypeStatus?.OldTypeName?.Count > 0,
                    createSubcategories = family.SubCategoriesForCreation != null,
                };
                foreach (ParameterData parameter in type.Parameters ?? new List<ParameterData>())
                {
                    AddColumn(dataTable, parameter.ParameterNameGuid, typeof(string));
                    row[parameter.ParameterNameGuid] = parameter.ParameterValue;
                }
                dataTable.Rows.Add(row);
                rows.Add(row);
            }
            return rows;
        }

        private static void AddColumn(DataTable dataTable, string name, Type type, bool readOnly = false)
        {
            if (!dataTable.Columns.Contains(name))
                dataTable.Columns.Add(name, type).ReadOnly = readOnly;
        }
    }
}
