/*
 * Extends HostElement with the data about an element that cuts a host: its category, location
 * line, MEP system data, profile shape, IFC data and parameter lists. Building one from an Element
 * fills the category. It also fills the profile shape and system data, unless the category is one
 * of the structural opening categories. Bid grouping parameters move values both ways between an
 * ElementInfoCS and a ParameterInfo list. CollectBidGroupingParameters reads the values in and
 * AssignBidGroupingParametersForElementInfoCS writes them back. LC becomes a Revit curve only once
 * LocationLine is set, for example by ExtractLocationLine.
 */
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.ElementUtils.StorageClasses;
using BraveNo.Geometry;
using BraveNo.MepUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Categories;
using BraveNo.Revit.CutOpeningPro.Models.HostElements;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.Models.CuttingElements
{
    public class CuttingElement : HostElement
    {
        /// <summary>
        /// Element's type category info 
        /// </summary>
        public CategoryInfo Category;

        /// <summary>
        /// Element's main location line
        /// </summary>
        public LinePoints LocationLine;

        public HermiteSplineLine HermiteSpline;

        /// <summary>
        /// Cache behind LC, so the geometry line is built at most once per non-null result.
        /// </summary>
        Curve _lc = null;

        [System.Xml.Serialization.XmlIgnore]
        public Curve LC 
        { 
            get 
            {
                // The conversion runs only while the cache is empty. After that, a new
                // LocationLine is not reflected in LC until LC is set to null.
                if (_lc is null && LocationLine is not null)
                {
                    _lc = LocationLine.GetGeometryLine();
                }

                return _lc; 
            } 
            set => _lc = value; 
        }

        /// <summary>
        /// Null until CollectBidGroupingParameters runs, and
        /// AssignBidGroupingParametersForElementInfoCS skips a null or empty list.
        /// </summary>
        public List<ParameterInfo> BidGroupingParameters;

        public List<ParameterInfo> ExportParameters;

        /// <summary>
        /// Null until CollectAdditionalParametersWhichStartWith finds at least one matching
        /// parameter.
        /// </summary>
        public List<ParameterInfo> ParametersForCopy;

        /// <summary>
        /// Exist only for IFC element
        /// </summary>
        public string IFC_GUID { get; set; }
        public bool IsIFCElement { get;set; }
        public Extentions.Common.StorageClasses.InsertElementData IFCElementData { get; set; }

        public ElementCategory ElementCategory { get; set; }

        public string SystemClassification { get; set; }
        public string SystemTypeName { get; set; }
        public string SystemTypeUID { get; set; }

        public string SystemName { get; set; }
        public double InsulationThickness { get; set; }
        /// <summary>
        /// -1 means no shape was read. It stays -1 after the parameterless constructor and for
        /// elements in the structural opening categories.
        /// </summary>
        public int ProfileShape = -1;

        /// <summary>
        /// ProfileShape values of the shapes set by name (the host's connector profile types).
        /// </summary>
        public static class PipeProfileShape
        {
            /// <summary>
            /// These hold the integer values of Revit's ConnectorProfileType, so they can be
            /// compared with ProfileShape directly.
            /// </summary>
            public const int Rectangle = (int)ConnectorProfileType.Rectangular;
            public const int Oval = (int)ConnectorProfileType.Oval;
        }

        public CuttingElement()
        {

        }

        public CuttingElement(Element el)
            : base(el)
        {
            Category = new CategoryInfo(el);

            // A null element or a missing category is tested as id -1. A category in the
            // structural opening set skips the shape and MEP system lookups.
            if (
                !GlobalParametersOpenings.StructuralOpeningCategories.Contains(el?.Category?.Id.IntegerValue ?? -1)
                )
            {
                ProfileShape = (int)BraveNo.Revit.Extentions.MEP.Common.HangersManager.GetShape(el, false);

                AssignMepSystemData();
            }
        }

        /// <summary>
        /// Chaining runs the element constructors first, and those leave DocInfo unset, so DocInfo
        /// is assigned afterwards.
        /// </summary>
        public CuttingElement(Element el, DocumentInfo pipeDocument)
            : this(el)
        {
            DocInfo = pipeDocument;
        }

        public void CollectBidGroupingParameters(ElementInfoCS elementInfo)
        {
            // Any earlier list is replaced: the common parameter infos come first and the
            // mechanical ones are appended after them.
            BidGroupingParameters = Extentions.BIDGUI.BidDataTableBuilder.BidDataBidGroupingConstants.GetBidGroupingCommonParameterInfos();
            BidGroupingParameters.AddRange(
                Extentions.BIDGUI.BidDataTableBuilder.BidDataBidGroupingConstants.GetBidGroupingMechanicalParameterInfos()
                );

            // Names are matched exactly and case-sensitively, and the first matching branch wins.
            // A parameter whose name matches no branch keeps the value it got from the constants.
            foreach (var bidParam in BidGroupingParameters)
            {
                if (bidParam.Name == "Mark")
                {
                    bidParam.Value = elementInfo.Mark;
                }
                else
                if (bidParam.Name == "Type Mark")
                {
                    bidParam.Value = elementInfo.TypeMark;
                }
                else
                if (bidParam.Name == "Document")
                {
                    bidParam.Value = elementInfo.Document;
                }
                else
                if (bidParam.Name == "Id")
                {
                    // The integer id is stored as text; the reverse method parses it back.
                    bidParam.Value = elementInfo.Id.ToString();
                }
                else
                if (bidParam.Name == "Category")
                {
                    bidParam.Value = elementInfo.Category;
                }
                else
                if (bidParam.Name == "Phase")
                {
                    bidParam.Value = elementInfo.Phase;
                }
                else
                if (bidParam.Name == "Family")
                {
                    bidParam.Value = elementInfo.Family;
                }
                else
                if (bidParam.Name == "Type")
                {
                    bidParam.Value = elementInfo.Type;
                }
                else
                if (bidParam.Name == "Level")
                {
                    bidParam.Value = elementInfo.Level;
                }
                else
                if (bidParam.Name == "System Name")
                {
                    bidParam.Value = elementInfo.SystemName;
                }
                else
                if (bidParam.Name == "System Type")
                {
                    bidParam.Value = elementInfo.SystemType;
                }
                else
                if (bidParam.Name == "Space Name")
                {
                    bidParam.Value = elementInfo.SystemName;
                }
                else
                if (bidParam.Name == "Space Number")
                {
                    bidParam.Value = elementInfo.SpaceNumber;
                }
                else
                if (bidParam.Name == "Zone Name")
                {
                    bidParam.Value = elementInfo.ZoneName;
                }
            }
        }

        public void CollectAdditionalParametersWhichStartWith()
        {
            try
            {
                // Reads the element's parameters in the group given by this integer cast whose
                // names start with "##".
                var parameters 
                    = ParameterUtils.GetParametersInGroupWhichStartWith(
                        oElement, (Autodesk.Revit.DB.BuiltInParameterGroup)(-5000165), "##"
                        );

                // A null or empty result leaves ParametersForCopy as it was; otherwise a fresh
                // list replaces it.
                if (!CollectionUtils.IsNullOrEmptyIList(parameters))
                {
                    ParametersForCopy = new List<ParameterInfo>();

                    foreach (var parameter in parameters)
                    {
                        var p = new ParameterInfo(parameter, true);

                        if (p is not null)
                        {
                            // Parameters with empty or whitespace-only values are not copied.
                            if (!string.IsNullOrWhiteSpace(p.Value))
                            {
                                ParametersForCopy.Add(p);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The inverse of CollectBidGroupingParameters: each recognised name writes its value back
        /// onto elementInfo.
        /// </summary>
        public void AssignBidGroupingParametersForElementInfoCS(ElementInfoCS elementInfo)
        {
            if (!CollectionUtils.IsNullOrEmpty<ParameterInfo>(BidGroupingParameters))
            {
                foreach (var bidParam in BidGroupingParameters)
                {
                    if (bidParam.Name == "Mark")
                    {
                        elementInfo.Mark = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "Type Mark")
                    {
                        elementInfo.TypeMark = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "Document")
                    {
                        elementInfo.Document = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "Id")
                    {
                        var intValue = -1;

                        // For example, "123" sets Id to 123. An empty or non-numeric value such as
                        // "abc" falls back to this element's own Id.
                        if (int.TryParse(bidParam.Value, out intValue))
                        {
                            elementInfo.Id = intValue;
                        }
                        else
                        {
                            elementInfo.Id = this.Id;
                        }
                    }
                    else
                    if (bidParam.Name == "Category")
                    {
                        elementInfo.Category = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "Phase")
                    {
                        elementInfo.Phase = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "Family")
                    {
                        elementInfo.Family = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "Type")
                    {
                        elementInfo.Type = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "Level")
                    {
                        elementInfo.Level = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "System Name")
                    {
                        elementInfo.SystemName = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "System Type")
                    {
                        elementInfo.SystemType = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "Space Name")
                    {
                        elementInfo.SystemName = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "Space Number")
                    {
                        elementInfo.SpaceNumber = bidParam.Value;
                    }
                    else
                    if (bidParam.Name == "Zone Name")
                    {
                        elementInfo.ZoneName = bidParam.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when no element is attached; otherwise the width and height check is
        /// delegated to StructuralOpeningUtils.
        /// </summary>
        public bool HasWHParams()
        {
            var hasWH = false;

            if (this.oElement is not null)
            {
                hasWH = Utils.StructuralOpeningUtils.HasValidBuiltinWidthAndHeigthParametersWithValuesCheck(this.oElement);
            }

            return hasWH;
        }

        /// <summary>
        /// Leaves LocationLine unchanged when the element has no location line or the lookup
        /// throws. An LC value already cached is not refreshed.
        /// </summary>
        public void ExtractLocationLine()
        {
            try
            {
                var line = LocationUtils.GetLocationCurveLine(this.oElement);

                if (line is not null)
                {
                    this.LocationLine = new LinePoints(line);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Without an element nothing changes. Without a system type, SystemTypeName and
        /// SystemTypeUID keep their previous values.
        /// </summary>
        public void AssignMepSystemData()
        {
            if (this.oElement is not null)
            {
                SystemClassification = MepSystemUtils.GetSystemClassification(oElement);
                SystemName = MepSystemUtils.GetSystemName(oElement);

                var st = MepSystemUtils.GetSystemType(oElement);
                if (st is not null)
                {
                    SystemTypeName = st.Name;
                    SystemTypeUID = st.UniqueId;
                }
            }
        }
    }
}
