using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using Localization = Ac.Mui.Localization;

namespace BraveNo.Revit.CutOpeningPro.Forms.BrowseForFile
{
    /// <summary>
    /// The work of BrowseInterferenceFileWithReportDampers: reads the report's pairs against the
    /// damper cutting categories, leaves out those already holding a damper and tells what was not taken.
    /// </summary>
    internal static class DampersReportReader
    {
        /// <summary>
        /// The read model data, or null when the file cannot be read or gives no pair.
        /// </summary>
        internal static ModelDataAnalyzerOld Read(UIApplication uiApp, string modelessDomainName, string filePath, out string report)
        {
            if (!System.IO.File.Exists(filePath))
            {
                report = Localization.GetString("messageCouldNotOpenHtmlFile", "The file could not be opened.");
                return null;
            }
            var modelData = new ModelDataAnalyzerOld(new CutDocumentManager(uiApp, false));
            modelData.DocManager.CuttingCategories = GlobalParametersOpenings.PredefinedCategoriesCuttingForDampers;
            modelData.ModelessDomainName = modelessDomainName;

            List<ElementPair> notFound = new List<ElementPair>(), notSupported = new List<ElementPair>();
            List<ElementPair> notSupportedIntersection = new List<ElementPair>(), intersectionNotFound = new List<ElementPair>();
            if (!modelData.ReadHtmlAndExtractElementPairs(filePath, ref notFound, ref notSupported))
            {
                report = Localization.GetString("messageCouldNotOpenHtmlFile", "The file could not be opened.");
                return null;
            }
            modelData.AnalyzeHtmlDataForReport(ref notFound, ref notSupported, ref notSupportedIntersection, ref intersectionNotFound);
            // A damper goes in the middle of the host: the insert point of each pair read.
            modelData.CalculateInitialInsertionPoints(modelData.ReadPairs, ref intersectionNotFound);
            modelData.ExtractExistingDampersFromDocument();
            modelData.FilterReadPairsByAlreadyInsertedForHtmRead();

            var lines = new List<string> { string.Format(Localization.GetString("messageReadPairsValid", "Pairs read: {0}"), modelData.ReadPairs?.Count ?? 0) };
            void Add(List<ElementPair> pairs, string key, string text)
            {
                if (pairs != null && pairs.Count > 0) lines.Add(string.Format(Localization.GetString(key, text), pairs.Count));
            }
            Add(notFound, "messageReadPairsNotFound", "Elements not found: {0}");
            Add(notSupported, "messageReadPairsNotSupported", "Not supported elements: {0}");
            Add(notSupportedIntersection, "messageReadPairsNotSupportedIntersection", "Not supported intersections: {0}");
            Add(intersectionNotFound, "messageReadPairsIntersectionNotFound", "Intersections not found: {0}");
            report = string.Join(Environment.NewLine, lines);

            bool anyPair = (modelData.ReadPairs != null && modelData.ReadPairs.Count > 0) || (modelData.InsertedPairs != null && modelData.InsertedPairs.Count > 0);
            return anyPair ? modelData : null;
        }
    }
}
