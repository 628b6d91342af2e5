/*
 * Supplies extra faces for a cut made by a detail element, taking the parsed element and the cut
 * bundled in one argument object. Provide reads the cutting element's detail command name in lower
 * case inside a try block that swallows any exception, and on every path returns a new, empty list
 * of FaceInfo.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.GeometryAnalyzer.Enums;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using BraveNo.GeometryAnalyzer.GeometryParsers.Cuts;
using BraveNo.GeometryAnalyzer.Models;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.CutByDetailAdditionalFacesParsers
{
    /// <summary>
    /// Carries the parsed element and the cut together; both properties have private setters, so
    /// only the constructor sets them.
    /// </summary>
    public class CutByDetailAdditionalFacesParserArgs
    {
        public CutInfo Cut { get; private set; }
        public IParsedElement ParsedElement { get; private set; }
        public CutByDetailAdditionalFacesParserArgs(IParsedElement parsedElement, CutInfo cut)
        {
            ParsedElement = parsedElement;
            Cut = cut;
        }
    }

    public class CutByDetailAdditionalFacesParser : ICutByDetailAdditionalFacesParser, IValueProvider<CutByDetailAdditionalFacesParserArgs, List<FaceInfo>>
    {
        DocumentContainer _docH;
        public CutByDetailAdditionalFacesParser(DocumentContainer docH)
        {
            _docH = docH;
        }

        public List<FaceInfo> Provide(CutByDetailAdditionalFacesParserArgs item)
        {
            try
            {
                var detailCommand = item.Cut.CuttingElement.GetDetailCommandName(true)?.ToLower();
            }
            catch
            {
                //do nothing
            }
            return new List<FaceInfo>();
        }
    }
}
