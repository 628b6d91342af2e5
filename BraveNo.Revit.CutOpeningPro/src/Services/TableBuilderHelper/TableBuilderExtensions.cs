/*
 * Prepares DataTables for openings grids and queries their rows by pair guid. Each Add...Data
 * entry point first adds any missing string columns. For every row with element info, it then
 * writes a fresh COPseudoUID and the pair's PairGuid. Rows backed by a CuttingElement and an
 * ElementPair also get caption cells, whose lengths are turned into document-unit strings. Column
 * sets nest, from guids to reader captions to modify fields, and AddMainOpeningsData also overlays
 * values read from an existing opening. The other helpers collect distinct guids, find a row by
 * AdditionalElement type, trim parameter lists and extract ElementPairs.
 */
using BraveNo.CollectionExtensions;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Utils;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Revit.Extentions.Common.Enums;
using BraveNo.Revit.UnitUtilities;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper
{
    public static class TableBuilderExtensions
    {
        /// <summary>
        /// Fills the table read from HTML. A null table is left untouched, and columns are added
        /// even when there are no rows. Each row then gets new guids plus the general caption
        /// cells.
        /// </summary>
        public static void AddReadHtmlMainOpeningsData(DataTable dt,
                                                       Document doc)
        {
            #region AdditionalColumns

            if (dt != null)
            {
                // The columns must exist before the loop, because the DataRow string indexer
                // throws ArgumentException for an unknown column name.
                AddReaderAdditionalColumns(dt);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow r in dt.Rows)
                    {
                        var oElementInfoCS = r.GetElementInfoFromDataGridRow();
                        if (oElementInfoCS != null)
                        {
                            // A new random value is made each time a row is processed, so running
                            // this twice on the same table replaces every COPseudoUID.
                            r["COPseudoUID"] = Guid.NewGuid().ToString();
                            // Reads PairGuid through an "as" cast, so a row whose AdditionalData
                            // is not an ElementPair gets an empty pair guid and the loop goes on
                            // with the next row.
                            r[GlobalParametersOpenings.ColumnName_PairGuid] =
                                (object)(oElementInfoCS.AdditionalData as ElementPair)?.PairGuid ?? DBNull.Value;

                            // Only rows whose AdditionalElement is a CuttingElement and whose
                            // AdditionalData is an ElementPair get caption cells. Other rows keep
                            // what those cells held, which is DBNull on freshly added columns.
                            if (oElementInfoCS.AdditionalElement is CuttingElement)
                            {
                                var oElementPair = oElementInfoCS.AdditionalData as ElementPair;
                                if (oElementInfoCS.AdditionalElement is CuttingElement &&
                                    oElementPair != null)
                                {
                                    FillGeneralOpeningsData(doc, r, oElementPair);
                                }
                            }
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Structural rows only get the two guid columns, and no caption cells are added or filled.
        /// </summary>
        public static void AddStructuralOpeningsData(DataTable dt,
                                                     Document doc)
        {
            #region AdditionalColumns

            if (dt != null)
            {
                AddGuidsAdditionalColumns(dt);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow r in dt.Rows)
                    {
                        var oElementInfoCS = r.GetElementInfoFromDataGridRow();
                        if (oElementInfoCS != null)
                        {
                            r["COPseudoUID"] = Guid.NewGuid().ToString();
                            r[GlobalParametersOpenings.ColumnName_PairGuid] =
                                (object)(oElementInfoCS.AdditionalData as ElementPair)?.PairGuid ?? DBNull.Value;
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Handles main openings. It adds the reader columns plus calculated elevation and opening
        /// level, then writes guids and fills the row in three steps whose order decides which
        /// value is kept.
        /// </summary>
        public static void AddMainOpeningsData(DataTable dt,
                                               Document doc)
        {
            #region AdditionalColumns

            if (dt != null)
            {
                AddModifyAdditionalColumns(dt);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow r in dt.Rows)
                    {
                        var oElementInfoCS = r.GetElementInfoFromDataGridRow();
                        if (oElementInfoCS != null)
                        {
                            r["COPseudoUID"] = Guid.NewGuid().ToString();
                            r[GlobalParametersOpenings.ColumnName_PairGuid] =
                                (object)(oElementInfoCS.AdditionalData as ElementPair)?.PairGuid ?? DBNull.Value;

                            if (oElementInfoCS.AdditionalElement is CuttingElement)
                            {
                                var oElementPair = oElementInfoCS.AdditionalData as ElementPair;
                                if (oElementInfoCS.AdditionalElement is CuttingElement &&
                                    oElementPair != null)
                                {
                                    // FillGeneralOpeningsData writes captions from the pair's
                                    // settings. RefillModifyOpeningsDataByOpening then overwrites
                                    // them with an existing opening's parameters.
                                    // FillModifyOpeningData runs last, so its calculated elevation
                                    // is the one that stays.
                                    FillGeneralOpeningsData(doc, r, oElementPair);
                                    if (oElementPair.oElement.IsOpening())
                                    {
                                        RefillModifyOpeningsDataByOpening(r, oElementPair);
                                    }
                                    FillModifyOpeningData(doc, r, oElementPair);
                                }
                            }
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Запись значений в ячейки строки датагрида МАИНОПЕНИНГОВ общие
        /// </summary>
        public static void FillGeneralOpeningsData(this Document doc,
                                                   DataRow r,
                                                   ElementPair pair)
        {
            // The pair holds lengths in Revit internal units, and these are shown as strings in
            // the document's length units. Enum values are shown by their descriptions.
            r["globalCaptionOpeningShape"] = pair.CurrentElementForm.GetDescription();
            r["globalCaptionOpeningDimensionsType"] = pair.OpeningDimensionsType.GetDescription();
            r["globalCaptionCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.CutOffset, doc, UnitType.UT_Length);
            // Depth offset is written only for beams. For other categories the cell keeps its
            // previous content, which is DBNull on a new column.
            if (pair.CuttingElement.ElementCategory == ElementCategory.Beams)
            {
                r["globalCaptionDepthOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.DepthOffset, doc, UnitType.UT_Length);
            }
            // The extra top and bottom offsets are written only for non-round shapes, and for
            // Round these cells are left as they were.
            if (pair.CurrentElementForm != OpeningShape.Round)
            {
                r["globalCaptionAdditionalTopCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.AdditionalTopCutOffset, doc,
                                                                                                     UnitType.UT_Length);
                r["globalCaptionAdditionalBottomCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.AdditionalBottomCutOffset, doc,
                                                                                                        UnitType.UT_Length);
            }
            // Diameter, width and height are written whatever the shape, so the row carries both
            // sets of sizes.
            r["globalCaptionDiameterConstant"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.OpeningDiameterConst, doc, UnitType.UT_Length);
            r["globalCaptionOpeningWidth"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.OpeningWidthConst, doc, UnitType.UT_Length);
            r["globalCaptionOpeningHeight"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.OpeningHeightConst, doc, UnitType.UT_Length);
            r["globalCaptionMarking"] = pair.MarkingValue;
            r["globalElevationCalculationType"] = pair.ElevationSystem.GetDescription();
            r["globalElevationCalculationPosition"] = pair.ElevationPosition.GetDescription();
        }

        /// <summary>
        /// Запись значений в ячейки строки датагрида МАИНОПЕНИНГОВ редактируемых данных
        /// </summary>
        public static void FillModifyOpeningData(this Document doc,
                                                 DataRow r,
                                                 ElementPair pair)
        {
            #region

            // The calculated elevation comes from the opening's elevation parameter. It is set
            // only when the pair has an element and that element carries the parameter.
            if (pair.oElement != null)
            {
                var oOpeningLevelParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningElevation);
                if (oOpeningLevelParam != null)
                {
                    r["globalCalculatedElevation"] = MyUnit.ConvertFromApiToVisibleStringValue(
                        oOpeningLevelParam.GetParameterValueAsDoubleNotNullable(), doc, UnitType.UT_Length);
                }
            }
            // When neither the cutting element nor the opening element exists, the row gets the
            // cutting element's exported parameters. The table must already hold a
            // ParameterInfoList column, since none of the column helpers here add it.
            if (pair.CuttingElement.oElement == null &&
                pair.oElement == null)
            {
                r["ParameterInfoList"] = pair.CuttingElement.ExportParameters;
            }

            #endregion
        }

        /// <summary>
        /// Overwrites caption cells with the opening element's own parameters, looked up by their
        /// multi-language names. Each cell changes only when its parameter is found, so a missing
        /// parameter leaves the value FillGeneralOpeningsData wrote.
        /// </summary>
        public static void RefillModifyOpeningsDataByOpening(this DataRow r,
                                                             ElementPair pair)
        {
            #region

            if (pair.oElement != null)
            {
                // Units come from the opening's own document rather than from a passed document.
                var oDoc = pair.oElement.Document;
                Parameter oParam;
                oParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningElevation);
                if (oParam != null)
                {
                    r["globalCalculatedElevation"] = MyUnit.ConvertFromApiToVisibleStringValue(
                        oParam.GetParameterValueAsDoubleNotNullable(), oDoc, UnitType.UT_Length);
                }
                oParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningShape);
                if (oParam != null)
                {
                    // Shape, mark and level are copied as the parameter's string form, not as enum
                    // descriptions.
                    r["globalCaptionOpeningShape"] = oParam.GetParameterValueString();
                }

                oParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningMark);
                if (oParam != null)
                {
                    r["globalCaptionMarking"] = oParam.GetParameterValueString();
                }
                oParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningLevel);
                if (oParam != null)
                {
                    r["globalCaptionOpeningLevel"] = oParam.GetParameterValueString();
                }
                oParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);
                // An offset is converted only when its parameter stores a Double. Any other
                // storage type leaves the caption unchanged.
                if (oParam != null && oParam.StorageType == StorageType.Double)
                {
                    r["globalCaptionCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(oParam.GetParameterValueAsDoubleNotNullable(),
                                                                                            oDoc, UnitType.UT_Length);
                }
                oParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_DepthOffset);
                if (oParam != null && oParam.StorageType == StorageType.Double)
                {
                    r["globalCaptionDepthOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(oParam.GetParameterValueAsDoubleNotNullable(),
                                                                                              oDoc, UnitType.UT_Length);
                }
                // This check uses the pair's CurrentElementForm, not the shape parameter read
                // above. A Round pair therefore skips the top and bottom offsets even if the
                // opening carries them.
                if (pair.CurrentElementForm != OpeningShape.Round)
                {
                    oParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);
                    if (oParam != null && oParam.StorageType == StorageType.Double)
                    {
                        r["globalCaptionAdditionalTopCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(oParam.GetParameterValueAsDoubleNotNullable(),
                                                                                                             oDoc, UnitType.UT_Length);
                    }
                    oParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);
                    if (oParam != null && oParam.StorageType == StorageType.Double)
                    {
                        r["globalCaptionAdditionalBottomCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(oParam.GetParameterValueAsDoubleNotNullable(),
                                                                                                                oDoc, UnitType.UT_Length);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Добавляет дополнительные колонки для данных считанных по кнопке Прочитать HTML
        /// </summary>
        private static void AddGuidsAdditionalColumns(DataTable dt)
        {
            #region additional columns

            // The Contains checks make each column helper idempotent: a second call on the same
            // table adds nothing instead of throwing DuplicateNameException.
            if (!dt.Columns.Contains("COPseudoUID"))
            {
                dt.Columns.Add("COPseudoUID", typeof(string));
            }
            if (!dt.Columns.Contains(GlobalParametersOpenings.ColumnName_PairGuid))
            {
                dt.Columns.Add(GlobalParametersOpenings.ColumnName_PairGuid, typeof(string));
            }

            #endregion
        }

        /// <summary>
        /// Добавляет дополнительные колонки для данных считанных по кнопке Прочитать HTML
        /// </summary>
        private static void AddReaderAdditionalColumns(DataTable dt)
        {
            #region additional columns

            // The reader columns include the guid columns, and the modify columns include these in
            // turn, so each entry point needs only one call.
            AddGuidsAdditionalColumns(dt);
            if (!dt.Columns.Contains("globalCaptionOpeningShape"))
            {
                dt.Columns.Add("globalCaptionOpeningShape", typeof(string));
            }
            if (!dt.Columns.Contains("globalCaptionOpeningDimensionsType"))
            {
                dt.Columns.Add("globalCaptionOpeningDimensionsType", typeof(string));
            }
            if (!dt.Columns.Contains("globalCaptionCutOffset"))
            {
                dt.Columns.Add("globalCaptionCutOffset", typeof(string));
            }
            if (!dt.Columns.Contains("globalCaptionAdditionalTopCutOffset"))
            {
                dt.Columns.Add("globalCaptionAdditionalTopCutOffset", typeof(string));
            }
            if (!dt.Columns.Contains("globalCaptionAdditionalBottomCutOffset"))
            {
                dt.Columns.Add("globalCaptionAdditionalBottomCutOffset", typeof(string));
            }
            if (!dt.Columns.Contains("globalCaptionDepthOffset"))
            {
                dt.Columns.Add("globalCaptionDepthOffset", typeof(string));
            }
            if (!dt.Columns.Contains("globalCaptionDiameterConstant"))
            {
                dt.Columns.Add("globalCaptionDiameterConstant", typeof(string));
            }
            if (!dt.Columns.Contains("globalCaptionOpeningWidth"))
            {
                dt.Columns.Add("globalCaptionOpeningWidth", typeof(string));
            }
            if (!dt.Columns.Contains("globalCaptionOpeningHeight"))
            {
                dt.Columns.Add("globalCaptionOpeningHeight", typeof(string));
            }
            if (!dt.Columns.Contains("globalCaptionMarking"))
            {
                dt.Columns.Add("globalCaptionMarking", typeof(string));
            }
            if (!dt.Columns.Contains("globalElevationCalculationType"))
            {
                dt.Columns.Add("globalElevationCalculationType", typeof(string));
            }
            if (!dt.Columns.Contains("globalElevationCalculationPosition"))
            {
                dt.Columns.Add("globalElevationCalculationPosition", typeof(string));
            }

            #endregion
        }

        /// <summary>
        /// Добавляет дополнительные колонки для модифицируемых данных МАИНОПЕНИНГОВ
        /// </summary>
        private static void AddModifyAdditionalColumns(DataTable dt)
        {
            #region additional columns

            AddReaderAdditionalColumns(dt);
            // These two columns are written only on the modify path, by FillModifyOpeningData and
            // RefillModifyOpeningsDataByOpening.
            if (!dt.Columns.Contains("globalCalculatedElevation"))
            {
                dt.Columns.Add("globalCalculatedElevation", typeof(string));
            }
            if (!dt.Columns.Contains("globalCaptionOpeningLevel"))
            {
                dt.Columns.Add("globalCaptionOpeningLevel", typeof(string));
            }

            #endregion
        }

        /// <summary>
        /// Выдает набор уникальных PairGuid для элементов датагрида
        /// </summary>
        public static List<string> GetDistinctPairGuids(this DataTable dt)
        {
            // Returns an empty list for a null table, for a table without the pair guid column, or
            // when an exception occurs. DBNull and whitespace-only values are skipped, and
            // duplicates are removed by ordinal string equality. For example, "a", DBNull, " ",
            // "a" and "b" give "a" and "b".
            var oResult = new List<string>();
            try
            {
                if (dt != null && dt.Columns.Contains(GlobalParametersOpenings.ColumnName_PairGuid))
                {
                    oResult = dt.AsEnumerable().Where(r => r[GlobalParametersOpenings.ColumnName_PairGuid] != DBNull.Value &&
                                                           !string.IsNullOrWhiteSpace(r[GlobalParametersOpenings.ColumnName_PairGuid].ToString()))
                                .Select(r => r[GlobalParametersOpenings.ColumnName_PairGuid].ToString()).Distinct().ToList();
                }
            }
            catch { }
            return oResult;
        }

        /// <summary>
        /// Выдает набор уникальных PairGuid для элементов датагрида
        /// </summary>
        public static List<string> GetDistinctPairGuids(this DataGridView dgv)
        {
            var oResult = new List<string>();
            try
            {
                // The grid's DataSource may be a DataView or a DataTable. Any other source makes
                // the DefaultView access throw, and the catch turns that into an empty list.
                var oView = dgv.DataSource as DataView;
                if (oView == null)
                {
                    oView = (dgv.DataSource as DataTable).DefaultView;
                }
                if (oView != null && oView.Table != null &&
                    oView.Table.Columns.Contains(GlobalParametersOpenings.ColumnName_PairGuid))
                {
                    // The query reads oView.Table rather than the view itself, so rows hidden by
                    // the view's filter still add their guids.
                    oResult = oView.Table.AsEnumerable().Where(r => r[GlobalParametersOpenings.ColumnName_PairGuid] != DBNull.Value &&
                                                                   !string.IsNullOrWhiteSpace(r[GlobalParametersOpenings.ColumnName_PairGuid].ToString()))
                                .Select(r => r[GlobalParametersOpenings.ColumnName_PairGuid].ToString()).Distinct().ToList();
                }
            }
            catch { }
            return oResult;
        }


        /// <summary>
        /// Выдает набор уникальных PairGuid для элементов датагрида
        /// </summary>
        public static List<string> GetDistinctPairGuids(this List<DataGridViewRow> dgvRows)
        {
            var oResult = new List<string>();
            try
            {
                // The filtering matches the table overloads but works on cell values. Any
                // exception, such as a grid without a pair guid column, ends in the empty catch
                // and an empty list for all rows.
                if (!dgvRows.IsNullOrEmpty())
                {
                    oResult = dgvRows.Where(r => r.Cells[GlobalParametersOpenings.ColumnName_PairGuid].Value != DBNull.Value &&
                                                 !string.IsNullOrWhiteSpace(r.Cells[GlobalParametersOpenings.ColumnName_PairGuid].Value.ToString()))
                                                 .Select(r => r.Cells[GlobalParametersOpenings.ColumnName_PairGuid].Value.ToString()).Distinct().ToList();
                }
            }
            catch { }
            return oResult;
        }

        /// <summary>
        /// Выдает элемент интерференции на отверстии для строки датагрида
        /// </summary>
        public static DataRow GetInterferenceElementRow(this List<DataRow> rows,
                                                        Type interferenceElementType)
        {
            // Returns the first row whose AdditionalElement has exactly the given runtime type.
            // Subclasses do not match, because the types are compared with ==. Null comes back for
            // an empty list, when nothing matches, or when an exception occurs.
            try
            {
                if (!rows.IsNullOrEmpty())
                {
                    foreach (DataRow r in rows)
                    {
                        var oElementInfoCS = r.GetElementInfoFromDataGridRow();
                        if (oElementInfoCS != null && oElementInfoCS.AdditionalElement != null &&
                            oElementInfoCS.AdditionalElement.GetType() == interferenceElementType)
                        {
                            return r;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Выдает элемент интерференции на отверстии для строки датагрида
        /// </summary>
        public static DataGridViewRow GetInterferenceElementRow(this List<DataGridViewRow> rows,
                                                                Type interferenceElementType)
        {
            // This applies the same exact-type, first-match rule as the DataRow overload to grid
            // rows.
            try
            {
                if (!rows.IsNullOrEmpty())
                {
                    foreach (DataGridViewRow r in rows)
                    {
                        var oElementInfoCS = r.GetElementInfoFromDataGridRow();
                        if (oElementInfoCS != null && oElementInfoCS.AdditionalElement != null &&
                            oElementInfoCS.AdditionalElement.GetType() == interferenceElementType)
                        {
                            return r;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        public static void FilterOutParameterForReadForm(List<ParameterInfo> parameters)
        {
            try
            {
                // Edits the list in place and keeps only entries whose BuiltinParam appears in
                // ReadElementsPredefinedParameters. A null or empty list is left alone.
                if (!parameters.IsNullOrEmpty())
                {
                    parameters.RemoveAll(x => !GlobalParametersOpenings.ReadElementsPredefinedParameters.Any(p => p == x.BuiltinParam));
                }
            }
            catch { }
        }

        public static List<ElementPair> ExtractElementPairs(this List<DataGridViewRow> dgvRows)
        {
            var oElementPairs = new List<ElementPair>();
            try
            {
                if (!dgvRows.IsNullOrEmptyIList())
                {
                    // Rows without element info or AdditionalData are skipped, and element info is
                    // fetched up to three times per row. If any AdditionalData is not an
                    // ElementPair, Cast throws and the catch returns an empty list for every row.
                    oElementPairs = dgvRows.Where(x => x.GetElementInfoFromDataGridRow() != null &&
                                                       x.GetElementInfoFromDataGridRow().AdditionalData != null)
                        .Select(x => x.GetElementInfoFromDataGridRow().AdditionalData).Cast<ElementPair>().ToList();
                }
            }
            catch { }
            return oElementPairs;
        }
    }
}
