/*
 * Tracks one link between a cutting element and a host element (wall, floor, ceiling, roof,
 * structural framing or column), plus the opening family instance placed where they meet. Fields
 * without XmlIgnore (GUID, Id, InsertedPoint, sizes, offsets, FamilyAndType, ChangeTypes) are
 * serialized, while live Revit objects such as oElement are attached at run time. The detectors
 * FindChanges, FindDamperChanges and FindStructuralChanges compare stored values with the model
 * and record the result in PairStateType, which is the first entry of ChangeTypes. The apply
 * methods (InsertUpdatePair, InsertUpdateStructuralOpening, UpdateType, UpdateDamperSize,
 * UpdatePosition) act on that state and set it back to None when they succeed. Insertion finds the
 * crossing points, sizes the opening from them and writes shared parameters onto the new instance.
 */
using Ac.Mui;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using BraveNo.Utilities;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Geometry;
using BraveNo.ElementUtils;
using BraveNo.MepUtils;
using BraveNo.Revit.Extentions.SharedParameters;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Models.HostElements;
using BraveNo.Revit.CutOpeningPro.Utils;
using BraveNo.Revit.Extentions.Common;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using BraveNo.Revit.Extentions.Common.Enums;
using BraveNo.Revit.Extentions.MEP.Common;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Interfaces;
using BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping;
using BraveNo.ElementUtils.CreateElementUtils;
using BraveNo.ElementUtils.StorageClasses;
using BraveNo.Revit.Extentions.InsertElements;
using BraveNo.Revit.UnitUtilities;
using BraveNo.ElementExtentions;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.ElevationChanges;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;

namespace BraveNo.Revit.CutOpeningPro.Models.Pair
{
    /// <summary>
    /// Contains info for link between two elements that need opening - cutting and host, also additional information for opening insertion
    /// </summary>
    public class ElementPair : IPair
    {
        /// <summary>
        /// Built-in parameter id that SetScheduleLevelForOpening and CollectApprovalParameters read
        /// and write on openings. AssignOpeningInfoAfterInsertion also lets through export
        /// parameters whose ParameterId equals this value, so these three places must use the same
        /// id.
        /// </summary>
        private const BuiltInParameter ScheduleLevelParameter = (BuiltInParameter)(-1001365);

        #region Constructor

        /// <summary>
        /// Every construction path, including the XML serializer's, gets a fresh PairGuid here, and
        /// the other constructors chain to this one so their wrappers can copy it. When a stored
        /// pair is deserialized, the public PairGuid field is then overwritten with the saved
        /// value.
        /// </summary>
        public ElementPair()
        {
            PairGuid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Builds a pair for elements of the current document. The same PairGuid goes into both
        /// wrappers so each one can be traced back to this pair.
        /// </summary>
        public ElementPair(Element pipe, Element host)
            : this()
        {
            CuttingElement = new CuttingElement(pipe);
            CuttingElement.PairGuid = PairGuid;
            HostElement = new HostElement(host);
            HostElement.PairGuid = PairGuid;

            // A failure while reading the host id is swallowed so construction still finishes.
            // OriginalId then keeps whatever the HostElement constructor gave it.
            try
            {
                HostElement.OriginalId = host.Id.IntegerValue;
            }
            catch
            {
            }

        }

        /// <summary>
        /// All Elements Or Revit Link Elements
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="pipeDocument"></param>
        /// <param name="host"></param>
        /// <param name="hostDocument"></param>
        public ElementPair(Element pipe, DocumentInfo pipeDocument, Element host, DocumentInfo hostDocument)
            : this()
        {
            // Overload for elements that may come from linked documents. The DocumentInfo objects
            // carry the link context that insertion later uses for link references and for moving
            // points into main-document coordinates.
            CuttingElement = new CuttingElement(pipe, pipeDocument);
            CuttingElement.PairGuid = PairGuid;
            HostElement = new HostElement(host, hostDocument);
            HostElement.PairGuid = PairGuid;

            // Runs only after both wrappers exist, because it reads them from this pair.
            ElementPairUtils.SetIsIfcElement(this);

            try
            {
                HostElement.OriginalId = host.Id.IntegerValue;
            }
            catch
            {
            }

        }

        /// <summary>
        /// Pair with a cutting element only; HostElement stays null. Any member that dereferences
        /// HostElement (AddOpening, AssignHostSharedParameter, the checks on host changes) needs a
        /// host set before it is called.
        /// </summary>
        public ElementPair(Element pipe) : this()
        {
            CuttingElement = new CuttingElement(pipe);
            CuttingElement.PairGuid = PairGuid;
        }

        #endregion

        #region Properties

        #region Opening data

        private bool _isSelected;
        [XmlIgnore]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
            }
        }

        /// <summary>
        /// Guid of the opening
        /// </summary>
        public string GUID { get; set; }

        /// <summary>
        /// -1 marks a pair that has no opening instance yet. ResetOpening restores it, and
        /// insertion or a type change stores the element's integer id here.
        /// </summary>
        private int _id = -1;
        /// <summary>
        /// Id of the opening
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Text that AssignMarkingValue writes into the opening's mark parameter after insertion.
        /// </summary>
        public string MarkingValue = string.Empty;

        /// <summary>
        /// Used for dispalying in gui as combobox (ability to Calculate Elevation for wall/floor/celing or structural framing). If elevation has been calculated with some value then it is marked as calculated
        /// </summary>
        public CalculationSystem ElevationSystem = CalculationSystem.Project;

        /// <summary>
        /// Combined with ElevationSystem to build ElevationCalculationCode; Bottom adds the letter
        /// 'B'.
        /// </summary>
        public CalculationType ElevationPosition = CalculationType.Bottom;

        private OpeningType _openingStatus;
        /// <summary>
        /// Opening was only inserted or he was changed (CalculateElevation - RecalculateElevation, copying elements/ family with differensts types (DefineOpeningsTypesBeforeInsertion )
        /// </summary>
        public OpeningType OpeningStatus
        {
            get
            {
                return _openingStatus;
            }

            set
            {
                _openingStatus = value;
            }
        }

        /// <summary>
        /// ElementForm is the shape of the cut (the cutting element's profile) and
        /// CurrentElementForm is the shape of the opening actually placed. They differ when a
        /// rectangular cut gets a round opening or the other way round, and the sizing, offset and
        /// rotation branches test this combination.
        /// </summary>
        public OpeningShape ElementForm = OpeningShape.Rectangle;

        public OpeningShape CurrentElementForm = OpeningShape.Rectangle;

        /// <summary>
        /// Set during wall and floor insertion by
        /// RecalculateInsertionPointAndFaceForNotFullIntersection. False means only one crossing
        /// point lay on the cutting line, and CalculateAndSetDepthForNotFullInterference then
        /// computes a reduced depth for beam cutting elements.
        /// </summary>
        [XmlIgnore]
        public bool FullIntersect = true;

        [XmlIgnore]
        public ElementChangeType PairStateTypeInSession = ElementChangeType.None;

        /// <summary>
        /// Backing list for both ChangeTypes and PairStateType. Its first entry is the state that
        /// gets reported, so the order of entries decides which change is processed first.
        /// </summary>
        private List<ElementChangeType> _changeTypes;

        /// <summary>
        /// Created on first read so callers can Add to it without a null check. The damper logic
        /// collects several changes here, and the update methods remove each one after applying it.
        /// </summary>
        public List<ElementChangeType> ChangeTypes
        {
            get
            {
                if (_changeTypes == null)
                {
                    _changeTypes = new List<ElementChangeType>();
                }

                return _changeTypes;
            }

            set
            {
                _changeTypes = value;
            }
        }

        public string ProcessedByConfigName { get; set; }

        public bool LockOpeningShape = false;

        /// <summary>
        /// ByOffset means the opening follows the cutting element plus CutOffset and the extra top
        /// and bottom offsets. DefinedSize means fixed sizes: the offset setters then write
        /// nothing, and CheckForCutOffset treats any non-zero offset parameter on the opening as a
        /// change.
        /// </summary>
        public OpeningSizeType OpeningDimensionsType = OpeningSizeType.ByOffset;
        public double CutOffset = 0;
        public double DepthOffset = 0;

        public double AdditionalTopCutOffset = 0;
        public double AdditionalBottomCutOffset = 0;

        /// <summary>
        /// Overwritten by UpdatePair after a dimension change. Diameter and height both take the
        /// new height or outer diameter, and width takes the new width or inner diameter.
        /// </summary>
        public double OpeningDiameterConst;
        public double OpeningWidthConst;
        public double OpeningHeightConst;

        /// <summary>
        /// Location of the opening as last placed or accepted. CheckPosition and
        /// CheckDamperPosition compare the live location point with it; UpdatePair and
        /// UpdatePosition rewrite it after a move, and an exported pair is re-inserted at this
        /// point.
        /// </summary>
        private XYZPoint _insertedPoint;
        public XYZPoint InsertedPoint
        {
            get
            {
                return _insertedPoint;
            }

			set
			{
                _insertedPoint = value;
			}
        }

        /// <summary>
        /// Sizes taken from the cutting element. CheckDimenisons compares them with a fresh
        /// DimensionsInfo.GetDimmensions result to notice that the cutting element itself was
        /// resized.
        /// </summary>
        public DimensionsInfo Dimentions;

        /// <summary>
        /// Sizes written onto the opening. Dim1 is the height or diameter (h or D parameter) and
        /// Dim2 is the width (b parameter); CheckDimenisons compares the live parameters against
        /// these values.
        /// </summary>
        public DimensionsInfo InsertedDimentions;

        // Transition
        public XYZPoint WidthVector;
        /// <summary>
        /// Serializable height direction of the cutting element, paired with WidthVector declared
        /// just above. GetHostPlane, WHV, SetRotateParameter and the depth correction for partial
        /// crossings need both to be non-null and otherwise skip their work.
        /// </summary>
        public XYZPoint HeightVector;

        /// <summary>
        /// Built on first read from the two serialized vectors and stays null while either of them
        /// is missing. Once cached it is not rebuilt if the vectors are later replaced, unless the
        /// setter clears it.
        /// </summary>
        private MepCurveWHVectors _whV;
        [XmlIgnore]
        public MepCurveWHVectors WHV
        {
            get
            {
                if (_whV == null && WidthVector != null && HeightVector != null)
                {
                    _whV = new MepCurveWHVectors(WidthVector.XYZ, HeightVector.XYZ);
                }

                return _whV;
            }

            set
            {
                _whV = value;
            }
        }


        /// <summary>
        /// Cached location point of the opening, read from oElement on first access and not
        /// refreshed after that. Set it to null to force a fresh read after the opening moves.
        /// </summary>
        private XYZ _currentLP = null;
        [XmlIgnore]
        public XYZ CurrentLP
        {
            get
            {
                if (_currentLP == null && oElement != null)
                {
                    _currentLP = LocationUtils.GetLocationPointPoint(oElement);
                }

                return _currentLP;
            }

            set
            {
                _currentLP = value;
            }
        }

        /// <summary>
        /// Identity of this pair, shared with the CuttingElement and HostElement wrappers. Each
        /// place that builds a new HostElement wrapper copies it again.
        /// </summary>
        public string PairGuid;

        public HostElement HostElement;

        [XmlIgnore]
        public double EntireDepth
        {
            get
            {
                double entireDepth = 0;
                if (oElement != null)
                {
                    entireDepth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Depth));
                    Parameter depthOffsetParameter = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_DepthOffset);
                    entireDepth += ParameterUtils.GetParameterValueAsDoubleNotNullable(depthOffsetParameter);
                }

                return entireDepth;
            }
        }

        #endregion

        #region CuttingElement

        private List<CuttingElement> _cuttingElements;

        /// <summary>
        /// Joined and damper pairs can hold more than one cutting element.
        /// CheckIfDamperIsConnectedToSameMEPCurves matches connected curves by GUID against this
        /// whole list.
        /// </summary>
        public List<CuttingElement> CuttingElements
        {
            get
            {
                if (_cuttingElements == null)
                {
                    _cuttingElements = new List<CuttingElement>();
                }

                return _cuttingElements;
            }

            set
            {
                _cuttingElements = value;
            }
        }

        [XmlIgnore]
        public CuttingElement CuttingElement
        {
            get
            {
                if (CollectionUtils.IsNullOrEmptyIList(_cuttingElements))
                {
                    return null;
                }

                return _cuttingElements[0];
            }

            set
            {
                _cuttingElements = new List<CuttingElement>() { value };
            }
        }
        #endregion


        private Element _oElement;
        [XmlIgnore]
        public Element oElement
        {
            get
            {
                try
                {
                    if (_oElement != null)
                    {
                        var resIntId = _oElement.Id;
                    }
                }
                catch
                {
                    _oElement = null;
                }

                return _oElement;
            }
            set
            {
                _oElement = value;
            }
        }

        [XmlAttribute]
        public string FamilyAndType { get; set; }

        [XmlIgnore]
        public bool UpdateRequiredForOpening
        {
            get
            {
                return PairStateType == ElementChangeType.ChangeCutOffset
                    || PairStateType == ElementChangeType.ChangeDimension
                    || PairStateType == ElementChangeType.ChangedType
                    || PairStateType == ElementChangeType.ChangeForm
                    || PairStateType == ElementChangeType.ChangeHost
                    || PairStateType == ElementChangeType.ChangeInsulationThickness
                    || PairStateType == ElementChangeType.ChangePosition
                    || PairStateType == ElementChangeType.ChangePositionSize
                    || PairStateType == ElementChangeType.ChangePositionType
                    || PairStateType == ElementChangeType.ChangedOpeningType
                    || PairStateType == ElementChangeType.ChangedSystemClassification
                    || PairStateType == ElementChangeType.ChangedSystemName
                    || PairStateType == ElementChangeType.ChangedSystemType;
            }
        }

        [XmlIgnore]
        public bool changedInSession;

        private List<ElementPair> _subPairs;
        /// <summary>
        /// Member pairs that were merged into one joined opening. It stays null for a single pair,
        /// and IsJoined tests exactly this.
        /// </summary>
        public List<ElementPair> SubElementPairs
        {
            get
            {
                return _subPairs;
            }

            set
            {
                _subPairs = value;
            }
        }

        public bool IsJoined
        {
            get
            {
                return !CollectionUtils.IsNullOrEmptyIList(SubElementPairs);
            }
        }

        [XmlIgnore]
        public ParameterInfoBase MarkingParameter;

        [XmlIgnore]
        public ParameterInfoBase ElevationParameter;

        [XmlIgnore]
        public ParameterInfoBase ShapeParameter;

        [XmlIgnore]
        public ElementChangeType PairStateType
        {
            get
            {
                if (CollectionUtils.IsNullOrEmptyIList(_changeTypes))
                {
                    _changeTypes = new List<ElementChangeType>() { ElementChangeType.Add };
                }

                return _changeTypes[0];
            }
            set
            {
                _changeTypes = new List<ElementChangeType>() { value };
            }
        }

        [XmlIgnore]
        public string ElevationCalculationCode
        {
            get
            {
                return ElevationSystemString + ElevationPositionString;
            }
        }

        [XmlIgnore]
        public string ElevationSystemString
        {
            get
            {
                // LevelAbove gets its own two-letter code. Every other system uses the first
                // letter of its enum name, upper-cased.
                if (ElevationSystem == CalculationSystem.LevelAbove)
                    return "LA";
                else
                    return Enum.GetName(typeof(CalculationSystem), ElevationSystem).Substring(0, 1).ToUpper();
            }
        }

        [XmlIgnore]
        public string ElevationPositionString
        {
            get
            {
                // Depends on enum member names, so renaming a CalculationType member changes the
                // code sent to the elevation calculation.
                return Enum.GetName(typeof(CalculationType), ElevationPosition).Substring(0, 1).ToUpper();
            }
        }

        [XmlIgnore]
        public double Depth;

        /// <summary>
        /// Point computed just before the instance is created. For linked hosts it is stored in
        /// host-document coordinates, because the link transform is applied only to the local copy
        /// that is passed to creation.
        /// </summary>
        private XYZPoint _calculatedInsertPoint;
        [XmlIgnore]
        public XYZPoint CalculatedInsertPoint
        {
            get
            {
                return _calculatedInsertPoint;
            }
            set
            {
                _calculatedInsertPoint = value;
            }
        }

        [XmlIgnore]
        public JoineryData JoinerySettings;

        [XmlIgnore]
        public Outline OpeningOutlineForJoin;

        [XmlIgnore]
        public Outline BBoxOutline
        {
            get
            {
                try
                {
                    if (oElement != null)
                    {
                        return BoundingBoxUtils.GetOutline(BoundingBoxUtils.GetBoundingBox(oElement));
                    }
                }
                catch
                {
                }

                return null;
            }
        }

        private ExcludeCategory _excludeCategory = ExcludeCategory.None;

        private string _cuttingElementCategoryName = "";
        [XmlIgnore]
        public string CuttingElementCategoryName
        {
            get
            {
                if (CuttingElement != null && CuttingElement.ElementCategory != ElementCategory.None)
                {
                    return TranslationUtilities.GetMultilanguageString(CuttingElement.ElementCategory);
                }

                if (!string.IsNullOrWhiteSpace(_cuttingElementCategoryName))
                {
                    return _cuttingElementCategoryName;
                }

                return TranslationUtilities.GetMultilanguageString(ElementCategory.None);
            }
            set
            {
                _cuttingElementCategoryName = value;
            }
        }

        [XmlIgnore]
        public bool IsNotExcluded
        {
            get
            {
                // Included only without an exclude category and without an exclude reason.
                return _excludeCategory == ExcludeCategory.None && (_excludeReason == ExcludeReason.NotExcluded);
            }
        }

        [XmlIgnore]
        public ExcludeCategory ExcludeCategory
        {
            get
            {
                return _excludeCategory;
            }
            set
            {
                _excludeCategory = value;
            }
        }

        private ExcludeReason _excludeReason = ExcludeReason.NotExcluded;
        [XmlIgnore]
        public ExcludeReason ExcludeReason
        {
            get
            {
                return _excludeReason;
            }

            set
            {
                _excludeReason = value;
            }
        }

        [XmlIgnore]
        public string ExcludeReasonMui
        {
            get
            {
                return TranslationUtilities.GetMultilanguageString(ExcludeReason);
            }
        }

        private string _htmlCutElementReportString = "";
        [XmlIgnore]
        public string HtmlCutElementReportString
        {
            get
            {
                return _htmlCutElementReportString;
            }
            set
            {
                _htmlCutElementReportString = value;
            }
        }

        private string _htmlHostElementReportString = "";
        [XmlIgnore]
        public string HtmlHostElementReportString
        {
            get
            {
                return _htmlHostElementReportString;
            }

            set
            {
                _htmlHostElementReportString = value;
            }
        }

        [XmlIgnore]
        public string CuttingElementSize
        {
            get
            {
                if (CuttingElement != null && CuttingElement.oElement != null)
                {
                    return ParameterUtils.GetParameterValueString(CuttingElement.oElement, BuiltInParameter.RBS_CALCULATED_SIZE);
                }

                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        [XmlIgnore]
        public string ExcludeErrorMessage { get; set; }

        [XmlIgnore]
        public string InsulationThicnessValue
        {
            get
            {
                if (CuttingElement != null && CuttingElement.oElement != null)
                {
                    return MyUnit.ConvertFromApiToVisibleStringValue(CuttingElement.InsulationThickness, CuttingElement.oElement.Document, UnitType.UT_Length, true);
                }

                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        [XmlIgnore]
        public string CuttingElementId
        {
            get
            {
                if (CuttingElement != null)
                {
                    if (CuttingElement.oElement != null)
                    {
                        return CuttingElement.oElement.Id.IntegerValue.ToString();
                    }

                    return CuttingElement.Id.ToString();
                }

                return ElementId.InvalidElementId.ToString();
            }
        }

        [XmlIgnore]
        public string CuttingElementFamilyAndType
        {
            get
            {
                if (CuttingElement != null && CuttingElement.oElement != null)
                {
                    string family = ElementInfoUtils.GetFamilyName(CuttingElement.oElement);
                    if (!string.IsNullOrWhiteSpace(family))
                    {
                        family = family + " : " + CuttingElement.oElement.Name;
                    }
                    else
                    {
                        family = CuttingElement.oElement.Name;
                    }

                    return family;
                }

                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        [XmlIgnore]
        public string HostElementId
        {
            get
            {
                if (HostElement != null)
                {
                    if (HostElement.oElement != null)
                    {
                        return HostElement.oElement.Id.IntegerValue.ToString();
                    }

                    return HostElement.Id.ToString();
                }

                return ElementId.InvalidElementId.ToString();
            }
        }

        [XmlIgnore]
        public string HostFamilyName
        {
            get
            {
                if (HostElement != null && HostElement.oElement != null)
                {
                    return ElementInfoUtils.GetFamilyName(HostElement.oElement);
                }

                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        [XmlIgnore]
        public string HostTypeName
        {
            get
            {
                if (HostElement != null && HostElement.oElement != null)
                {
                    return HostElement.oElement.Name;
                }

                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        [XmlIgnore]
        public string HostCategoryName
        {
            get
            {
                if (HostElement != null && HostElement.oElement != null)
                {
                    return HostElement.oElement.Category.Name;
                }

                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        [XmlIgnore]
        public string LevelName;

        [XmlIgnore]
        public double LevelElementElevetion;
        #endregion

        #region public methods

        /// <summary>
        /// Builds a plane through origin from the height and width vectors, with height passed
        /// first to PlaneUtils.NewPlane. Returns null when origin or either vector is missing, or
        /// when plane creation throws.
        /// </summary>
        public Plane GetHostPlane(XYZ origin, bool inverted = true)
        {
            try
            {
                if (origin != null && WidthVector != null && HeightVector != null)
                {
                    return PlaneUtils.NewPlane(HeightVector.GetXYZ(), WidthVector.GetXYZ(), origin);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Detaches the pair from its opening without deleting the element. The next FindChanges
        /// then sees oElement as null and marks the pair Add.
        /// </summary>
        public void ResetOpening()
        {
            oElement = null;
            GUID = "";
            Id = -1;
        }

        /// <summary>
        /// Inserts, deletes or updates the opening according to the pair state
        /// </summary>
        /// <param name="cutDocumentManager"></param>
        /// <param name="undo"></param>
        /// <param name="changeResult"></param>
        /// <param name="showMessage"></param>
        /// <returns></returns>
        public bool InsertUpdatePair(CutDocumentManager cutDocumentManager, bool undo, ref ElementChangeTypeResult changeResult, bool showMessage)
        {
            // Without a manager, or when the state is already None, nothing happens: the method
            // returns false and changeResult keeps its value.
            if (cutDocumentManager != null && PairStateType != ElementChangeType.None)
            {
                switch (PairStateType)
                {
                    // These states make no change to the model and return false. For Unjoin,
                    // DefineIfUnjoinOrDeleteForJoinedOpening has already marked each member pair
                    // Add or Delete.
                    case ElementChangeType.Unjoin:
                    case ElementChangeType.INVALID:
                    case ElementChangeType.None:
                        {
                            break;
                        }
                    case ElementChangeType.Add:
                        {
                            // AddOpening chooses the routine for the host type and sets oElement
                            // only when placement works. A null oElement afterwards means failure,
                            // so false is returned and the state stays Add.
                            AddOpening(cutDocumentManager.UiApp);
                            if (oElement != null)
                            {
                                AssignOpeningInfoAfterInsertion(cutDocumentManager);
                                changeResult = ElementChangeTypeResult.Inserted;
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    // Deleting the opening is reported as Updated, and PairStateType stays Delete.
                    case ElementChangeType.Delete:
                        {
                            if (oElement != null)
                            {
                                DocumentUtils.DeleteElement(oElement);
                            }

                            changeResult = ElementChangeTypeResult.Updated;
                            return true;
                        }
                    default:
                        {
                            // Every other state goes through UpdatePair, which sets the state to
                            // None only at its very end. An early return or a swallowed exception
                            // leaves the state as it was, and false is returned.
                            UpdatePair(cutDocumentManager, undo, showMessage);

                            if (PairStateType == ElementChangeType.None)
                            {
                                changeResult = ElementChangeTypeResult.Updated;
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                }
            }

            return false;
        }

        /// <summary>
        /// Function that assigns opening info after opening insertion
        /// </summary>
        /// <param name="cutDocumentManager"></param>
        public void AssignOpeningInfoAfterInsertion(CutDocumentManager cutDocumentManager)
        {
            // Requires non-null oElement and CuttingElement. The state, location, unique id,
            // FamilyAndType snapshot and Id are stored first, so later change detection compares
            // against the instance just placed; after that the offset and text parameters are
            // written onto it.
            PairStateType = ElementChangeType.None;
            OpeningStatus = OpeningType.Added;
            InsertedPoint = new XYZPoint(LocationUtils.GetLocationPointPoint(oElement));
            GUID = oElement.UniqueId;
            FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(oElement, true);
            Id = oElement.Id.IntegerValue;
            // Writes CutOffset, the additional offsets and DepthOffset from the pair's fields into
            // the new instance.
            SetOffsets();


            AssignMarkingValue(cutDocumentManager.UiApp);
            AssignShapeValue(cutDocumentManager.UiApp);
            AssignDateCreated(cutDocumentManager.UiApp);
            AssignConfigName(cutDocumentManager.UiApp);
            AssignUserName(cutDocumentManager.UiApp);
            AssignHostSharedParameter();
            AssignMepSystemDataParameters();

            // Copies the host's values in the PG_DATA parameter group onto the opening, so
            // HostElement.oElement must be loaded here.
            CopyHostParameters();

            // Sets the schedule-level built-in parameter from the level that
            // ElementPairLevelProvider resolves for this pair.
            SetScheduleLevelForOpening(cutDocumentManager.UiApp);

            if (!CollectionUtils.IsNullOrEmptyIList(CuttingElement.ExportParameters))
            {
                // Only export parameters that are approval parameters by name, or that are the
                // ScheduleLevelParameter built-in, are applied again. For example, five exported
                // parameters with two approval names and the level parameter leave three to
                // assign.
                List<ParameterInfo> exportParamsApproval = CuttingElement.ExportParameters.FindAll(x => ExportedOpeningApproval.ApprovalParameterNames.Any(ap => ap == x.Name) || (x.IsBuiltinParameter && x.ParameterId == (int)ScheduleLevelParameter));
                if (!CollectionUtils.IsNullOrEmptyIList(exportParamsApproval))
                {
                    ExportedOpeningApproval.AssignApprovalParameters(oElement, exportParamsApproval, "##");
                }
            }

            // ParametersForCopy, filled by CollectApprovalParameters from an earlier opening, is
            // written after the export subset, so its values are the ones set last.
            if (!CollectionUtils.IsNullOrEmptyIList(CuttingElement.ParametersForCopy))
            {
                ExportedOpeningApproval.AssignApprovalParameters(oElement, CuttingElement.ParametersForCopy, "##");
            }
        }

        public void SetScheduleLevelForOpening(UIApplication uiApp)
        {
            // Applies only to instances that CommonOpening recognises as openings and that have
            // the built-in parameter. A level that cannot be resolved leaves the parameter
            // unchanged.
            if (CommonOpening.IsOpening(oElement))
            {
                Parameter scheduleLevel = ParameterUtils.GetParameter(oElement, ScheduleLevelParameter);
                if (scheduleLevel != null)
                {
                    Level level = ElementPairLevelProvider.GetLevelByElementInfoCS(this, null);
                    if (level != null)
                    {
                        ParameterUtils.SetParameterValue(scheduleLevel, level.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Needs both the host element and the opening loaded; it copies the host's PG_DATA values
        /// using the "#" argument.
        /// </summary>
        public void CopyHostParameters()
        {
            ParameterUtils.CopyParameterValues(HostElement.oElement, oElement, BuiltInParameterGroup.PG_DATA, "#");
        }

        private void AddOpening(UIApplication uiApp)
        {
            // Walls are found by class. Floors and ceilings are found by the CeilingAndFloor or
            // Floor class, while roofs, ceilings, beams and columns are found by category.
            if (HostElement.oElement is Wall)
            {
                AddOpeningInWall(uiApp);
            }
            else if (HostElement.oElement is CeilingAndFloor || HostElement.oElement is Floor)
            {
                AddOpeningInFloorCeilingRoof(uiApp);
            }
            else
            {
                // If it will be roof or ceiling
                int categoryIntId = HostElement.oElement.Category.Id.IntegerValue;
                // Roofs and ceilings use the same face-based routine as floors.
                if (categoryIntId == (int)BuiltInCategory.OST_Roofs || categoryIntId == (int)BuiltInCategory.OST_Ceilings)
                {
                    AddOpeningInFloorCeilingRoof(uiApp);
                }
                else if (categoryIntId == (int)BuiltInCategory.OST_StructuralFraming || categoryIntId == (int)BuiltInCategory.OST_StructuralColumns)
                {
                    AddOpeningInStructuralFraming(uiApp);
                }
                else
                {
                    // Any other host type returns without setting oElement, so InsertUpdatePair
                    // reports failure.
                    return;
                }
            }
        }

        public void SetInsertedDimmensions()
        {
            // Restores the opening's size parameters from InsertedDimentions, which is how undo
            // puts the size back. For a rectangle, h gets ActualDim1 and b gets Dim2, and the
            // method stops after h if b is missing; a round opening sets D from ActualDim1.
            if (CurrentElementForm == OpeningShape.Rectangle)
            {
                Parameter tmpB = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.b_ParameterName);
                Parameter tmpH = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.h_ParameterName);
                tmpH?.Set(InsertedDimentions.ActualDim1);
                if (tmpB == null)
                {
                    return;
                }

                tmpB.Set(InsertedDimentions.Dim2);
            }
            else if (CurrentElementForm == OpeningShape.Round)
            {
                Parameter tmpD = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.D_ParameterName);

                tmpD?.Set(InsertedDimentions.ActualDim1);
            }
        }

        public void SetOffsets()
        {
            // Cut offsets are written only in ByOffset mode and only on recognised openings. The
            // depth offset is always attempted, but SetDepthOffset itself applies it only for
            // structural framing cutting elements.
            if (CommonOpening.IsOpening(oElement) && OpeningDimensionsType != OpeningSizeType.DefinedSize)
            {
                SetCutOffset();
                SetAdditionalTopCutOffset();
                SetAdditionalBottomCutOffser();

            }

            SetDepthOffset();
        }

        public void SetCutOffset()
        {
            if (CommonOpening.IsOpening(oElement) && OpeningDimensionsType != OpeningSizeType.DefinedSize)
            {
                Parameter cutOffsetParameter = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_CutOffset);
                if (cutOffsetParameter != null && cutOffsetParameter.StorageType == StorageType.Double)
                {
                    double newOffsetValue = CutOffset;
                    // When a rectangular cut gets a round opening, the offset is scaled by the
                    // square root of two to the diagonal of an offset square: 0.1 becomes
                    // sqrt(0.01 + 0.01) ≈ 0.1414. The scaled value is stored back in CutOffset, so
                    // CheckForCutOffset later compares the parameter with the scaled value.
                    if (ElementForm == OpeningShape.Rectangle && CurrentElementForm == OpeningShape.Round)
                    {
                        newOffsetValue = Math.Sqrt(Math.Pow(newOffsetValue, 2) + Math.Pow(newOffsetValue, 2));
                        CutOffset = newOffsetValue;
                    }

                    cutOffsetParameter.Set(newOffsetValue);
                }
            }
        }

        public void SetDepthOffset()
        {
            try
            {
                // The cutting element's category id is compared as an integer with the framing
                // category. Any exception, such as a missing category, is swallowed and nothing is
                // set.
                if (CommonOpening.IsOpening(oElement) && CuttingElement.Category.Id == (int)BuiltInCategory.OST_StructuralFraming)
                {
                    Parameter depthOffsetParameter = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_DepthOffset);
                    if (depthOffsetParameter != null && depthOffsetParameter.StorageType == StorageType.Double)
                    {
                        depthOffsetParameter.Set(DepthOffset);
                    }
                }
            }
            catch
            {
            }
        }

        public void SetAdditionalTopCutOffset()
        {
            // Same ByOffset guard as SetCutOffset, but the value is written as it is, without
            // shape scaling.
            if (CommonOpening.IsOpening(oElement) && OpeningDimensionsType != OpeningSizeType.DefinedSize)
            {
                Parameter cutOffsetParameter = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);
                if (cutOffsetParameter != null && cutOffsetParameter.StorageType == StorageType.Double)
                {
                    cutOffsetParameter.Set(AdditionalTopCutOffset);
                }
            }
        }

        public void SetAdditionalBottomCutOffser()
        {
            // Bottom counterpart of SetAdditionalTopCutOffset, with the same guards.
            if (CommonOpening.IsOpening(oElement) && OpeningDimensionsType != OpeningSizeType.DefinedSize)
            {
                Parameter cutOffsetParameter = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);
                if (cutOffsetParameter != null && cutOffsetParameter.StorageType == StorageType.Double)
                {
                    cutOffsetParameter.Set(AdditionalBottomCutOffset);
                }
            }
        }

        public void AssignHostSharedParameter()
        {
            // Writes the host's Element.Name into the opening's host shared parameter. UpdatePair
            // calls it again after a host change.
            if (CommonOpening.IsOpening(oElement))
            {
                AssignStringSharedParameter(GlobalParametersOpenings.ParameterName_Host, HostElement.oElement.Name);
            }
        }

        public void AssignMepSystemDataParameters()
        {
            // Copies the cutting element's stored system classification, name and type name.
            // CheckForMepSystemChange calls it after refreshing those strings.
            if (CommonOpening.IsOpening(oElement))
            {
                AssignStringSharedParameter(GlobalParametersOpenings.ParameterName_SystemClassification, CuttingElement.SystemClassification);
                AssignStringSharedParameter(GlobalParametersOpenings.ParameterName_SystemName, CuttingElement.SystemName);
                AssignStringSharedParameter(GlobalParametersOpenings.ParameterName_SystemType, CuttingElement.SystemTypeName);
            }
        }

        public void AssignStringSharedParameter(string parameterName, string value)
        {
            // Only string-typed shared parameters are set; a missing parameter or one of another
            // storage type is ignored. Despite the variable name, it is used for every string
            // parameter passed in.
            Parameter systemClassificationParam = ParameterUtils.GetMultiLanguageSharedParameter(oElement, parameterName);

            if (systemClassificationParam != null && systemClassificationParam.StorageType == StorageType.String)
            {
                systemClassificationParam.Set(value);
            }
        }

        public void AssignMarkingValue(UIApplication uiApp)
        {
            if (CommonOpening.IsOpening(oElement))
            {
                // Writes MarkingValue without checking the storage type and leaves any conversion
                // to ParameterUtils.SetParameterValue.
                Parameter markingParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_OpeningMark);
                if (markingParam != null)
                {
                    ParameterUtils.SetParameterValue(markingParam, MarkingValue);
                }
            }
        }

        public void AssignShapeValue(UIApplication uiApp)
        {
            if (CommonOpening.IsOpening(oElement))
            {
                Parameter shapeParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_OpeningShape);
                if (shapeParam != null)
                {
                    // Stores the description text of CurrentElementForm, so the parameter shows
                    // the shape placed rather than the shape of the cut.
                    ParameterUtils.SetParameterValue(shapeParam, EnumHelper.GetDescription(CurrentElementForm));
                }
            }
        }

        public double CalculateElevation(UIApplication uiApp)
        {
            string levelName = "";
            // Overload that discards the level name.
            return CalculateElevation(uiApp, out levelName);
        }

        public double CalculateElevation(UIApplication uiApp, out string levelName)
        {
            // Returns 0 for non-openings and when the elevation parameter is missing. The level is
            // looked up only if an elevation or level parameter exists; the elevation calculation
            // then writes the parameter by name, and finally the level name goes into the level
            // parameter.
            double elevation = 0;
            levelName = string.Empty;
            if (CommonOpening.IsOpening(oElement))
            {
                Parameter elevParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_OpeningElevation);
              
                Parameter scheduleLevel = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_OpeningLevel);
                Level newLevel = null;
                if (elevParam != null || scheduleLevel != null)
                {
                    // Resolves the level from the pair's elevation settings in the active
                    // document; a null result leaves levelName null and skips the level parameter.
                    newLevel = ElementPairLevelProvider.GetOpeningLevelByElevationConfig(this, uiApp.ActiveUIDocument.Document);
                }

                levelName = newLevel != null ? newLevel.Name : null;

                if (elevParam != null)
                {
                    // Writes the elevation through the document using ElevationCalculationCode for
                    // the single opening, passing the resolved level.
                    CalculateElevations.CalculateElevationss(ElevationCalculationCode, new List<Element>() { oElement }, elevParam.Definition.Name, uiApp, false, newLevel, false, false, null);
                    // Fetched again after the calculation, instead of reusing the earlier
                    // Parameter object, before the new value is read.
                    elevParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_OpeningElevation);

                    if (elevParam != null)
                    {
                        elevation = ParameterUtils.GetParameterValueAsDoubleNotNullable(elevParam);
                    }
                }

                if (scheduleLevel != null && newLevel != null)
                {
                    ParameterUtils.SetParameterValue(scheduleLevel, newLevel.Name);
                }

            }

            return elevation;
        }

        public void AssignDateCreated(UIApplication uiApp)
        {
            if (CommonOpening.IsOpening(oElement))
            {
                Parameter dateParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_DateCreated);
                if (dateParam != null && dateParam.StorageType == StorageType.String)
                {
                    // Today's date as text in the current culture's short date format. Parameters
                    // that are not strings are skipped.
                    string date = RegionUtils.GetDateInCurrentShortDateFormate(DateTime.Now);
                    dateParam.Set(date);
                }
            }
        }

        public void AssignConfigName(UIApplication uiApp)
        {
            if (CommonOpening.IsOpening(oElement))
            {
                Parameter confParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_ConfigurationName);
                if (confParam != null && confParam.StorageType == StorageType.String)
                {
                    confParam.Set(ProcessedByConfigName);
                }
            }
        }

        public void AssignUserName(UIApplication uiApp)
        {
            // The whole stamp is wrapped so that a failure while reading the Revit user name does
            // not break insertion.
            try
            {
                if (CommonOpening.IsOpening(oElement))
                {
                    Parameter confParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_InsertedBy);
              
                    if (confParam != null && confParam.StorageType == StorageType.String)
                    {
                        confParam.Set(uiApp.Application.Username);
                    }
                }
            }
            catch
            {
            }
        }

        public void ResetAprovalParameters(UIApplication uiApp)
        {
        }

        private Parameter GetOrCreateSharedParameter(UIApplication uiApp, ParameterInfoBase prameterInfo)
        {
            // Looks up the parameter described by the info. If it is missing, it creates a shared
            // parameter definition, binds it to the opening's category in the active document and
            // looks it up again. Returns null for non-openings or when no definition could be
            // created.
            if (CommonOpening.IsOpening(oElement) )
            {
                Parameter parameter = ParameterInfoBase.GetParameter(oElement, prameterInfo);
                if (parameter == null)
                {
                    Definition markingParamDef = prameterInfo.CreateSharedParameterDefinition(uiApp, true);
                    if (markingParamDef != null)
                    {
                        SharedParameters.CreateSharedParameter(uiApp.ActiveUIDocument.Document, markingParamDef, true, new List<Category>() { oElement.Category });
                        parameter = ParameterInfoBase.GetParameter(oElement, prameterInfo);
                    }
                }

                return parameter;
            }

            return null;
        }

        public void FindIntersectionPointAndFaces(UIApplication uiApp, ref List<Face> intersectingFaces, ref List<XYZ> intersectionPoints)
        {
            // Starts from the cutting element's stored location line and the host's geometry; the
            // intersection search also fills intersectingFaces.
            Line oLine = CuttingElement.LocationLine.GetGeometryLine();
            intersectionPoints = IntersectionUtils.FindIntersectionsMethod(oLine, HostElement.oElement, ref intersectingFaces, uiApp);
            // Null, zero or one hit means no clean entry and exit was found. The line is then
            // lengthened and searched again with the plane-based method.
            if (intersectionPoints == null || (intersectionPoints != null && (intersectionPoints.Count == 0 || intersectionPoints.Count == 1)))
            {
                // Extends each end by twice the host thickness, or by 1 when the thickness is
                // zero; a 0.25 wall extends the line by 0.5 at each end.
                double hostThickness = HostObjectUtilities.GetHostThickness(HostElement.oElement) * 2;
                if (DoubleUtilities.IsDoublesEqual(0, hostThickness))
                {
                    hostThickness = 1;
                }
                oLine = LineUtils.LengthenLine(oLine, hostThickness, hostThickness);
                CommonOpening.FindIntersectionDataByPlanes(HostElement.oElement, ref intersectingFaces, oLine,
                    ref intersectionPoints);
            }
        }

        private void CorrectOpeningsPossition(UIApplication uiApp, XYZ transitionVector)
        {
            // Moves the opening by the transition vector, then corrects its rotation, but only for
            // rectangular openings.
            CorrectInsertionPositionByTransitionVector(uiApp, oElement.Id, transitionVector);
            if (CurrentElementForm == OpeningShape.Rectangle)
            {
                ElementPairUtils.CorrectRotationForOpeningIfNeeded(this);
            }
        }

        private void CorrectInsertionPositionByTransitionVector(UIApplication uiApp, ElementId openingId, XYZ transitionVector)
        {
            if (transitionVector != null)
            {
                // Moves only when a vector was computed, but the document is regenerated either
                // way so later geometry reads see the current state.
                ElementTransformUtils.MoveElement(uiApp.ActiveUIDocument.Document, openingId, transitionVector);
            }

            uiApp.ActiveUIDocument.Document.Regenerate();
        }

        public void CollectApprovalParameters()
        {
            // Takes a snapshot of the approval parameter values of the current opening into
            // CuttingElement.ParametersForCopy, so AssignOpeningInfoAfterInsertion can put them
            // onto a replacement. Blank values are skipped, entries are appended on every call,
            // and errors are swallowed.
            try
            {
                List<Parameter> approvalParams = new List<Parameter>();

                foreach (string paramName in ExportedOpeningApproval.ApprovalParameterNames)
                {
                    // Each name is looked up on its own so one failing lookup does not stop the
                    // others.
                    try
                    {
                        Parameter p1 = ParameterUtils.GetParameter(oElement, paramName);
                        if (p1 != null)
                        {
                            approvalParams.Add(p1);
                        }
                    }
                    catch
                    {
                    }
                }

                if (!CollectionUtils.IsNullOrEmptyIList(approvalParams))
                {
                    if (CuttingElement.ParametersForCopy == null)
                    {
                        CuttingElement.ParametersForCopy = new List<ParameterInfo>();
                    }

                    foreach (Parameter p in approvalParams)
                    {
                        ParameterInfo pInfo = new ParameterInfo(p, true);
                        if (!string.IsNullOrWhiteSpace(pInfo?.Value))
                        {
                            CuttingElement.ParametersForCopy.Add(pInfo);
                        }
                    }

                    // Checked only inside the non-empty branch, so an opening without approval
                    // parameters contributes no level either.
                    Parameter pLink = ParameterUtils.GetParameter(oElement, ScheduleLevelParameter);
                    if (pLink != null)
                    {
                        ParameterInfo pLinkInfo = new ParameterInfo(pLink, true);
                        if (!string.IsNullOrWhiteSpace(pLinkInfo?.Value))
                        {
                            CuttingElement.ParametersForCopy.Add(pLinkInfo);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Find damper changes
        /// </summary>
        /// <param name="docManager"></param>
        /// <param name="mappingConfig"></param>
        public void FindDamperChanges(CutDocumentManager docManager, MappingInfo mappingConfig)
        {
            if (docManager != null)
            {
                // A missing damper marks the pair Delete. Otherwise DefineDamperChange fills
                // ChangeTypes; without a manager nothing changes.
                if (oElement == null)
                {
                    PairStateType = ElementChangeType.Delete;
                    return;
                }
                else
                {
                    DefineDamperChange(docManager, mappingConfig);
                }
            }
        }

        public void DefineDamperChange(CutDocumentManager docManager, MappingInfo mappingConfig)
        {
            // Runs four checks in order: connections, type, position and size. Fatal results
            // replace the whole state and stop; other results are appended to ChangeTypes, which
            // may already hold an earlier state such as None. Any exception marks the pair Delete.
            try
            {
                if (oElement != null)
                {
                    List<MEPCurve> secondConnection = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(oElement);
                    // The damper must be connected at its two ends to exactly two MEP curves;
                    // anything else is NotConnected.
                    if (CollectionUtils.IsNullOrEmptyIList(secondConnection) || secondConnection.Count != 2)
                    {
                        PairStateType = ElementChangeType.NotConnected;
                        return;
                    }

                    // A missing host cannot be checked further and is reported as
                    // NotFoundStructuralHost.
                    if (HostElement == null || HostElement.oElement == null)
                    {
                        PairStateType = ElementChangeType.NotFoundStructuralHost;
                        return;
                    }

                    ElementChangeType damperConnectionsChangeType = CheckIfDamperIsConnectedToSameMEPCurves(secondConnection);
                    if (damperConnectionsChangeType != ElementChangeType.None)
                    {
                        // Only these two results stop processing. ChangedConnectedElements is kept
                        // as one of several changes.
                        if (damperConnectionsChangeType == ElementChangeType.InvalidChangeType || damperConnectionsChangeType == ElementChangeType.NotConnected)
                        {
                            PairStateType = damperConnectionsChangeType;
                            return;
                        }
                        else
                        {
                            ChangeTypes.Add(damperConnectionsChangeType);
                        }
                    }

                    FamilySymbol newFamilySymbol = null;
                    // CheckType compares each connected curve's profile shape and mapped symbol
                    // with the damper's current type. UpdateType later runs the same check to get
                    // the target symbol.
                    ElementChangeType damperTypeChange = CheckType(docManager.CurrentProjectDocument, mappingConfig, secondConnection, ref newFamilySymbol);
                    if (damperTypeChange != ElementChangeType.None)
                    {
                        if (damperTypeChange == ElementChangeType.InvalidChangeType || damperTypeChange == ElementChangeType.Delete)
                        {
                            PairStateType = damperTypeChange;
                            return;
                        }
                        else
                        {
                            ChangeTypes.Add(damperTypeChange);
                        }
                    }

                    ElementChangeType damperPositionChange = CheckDamperPosition(docManager);
                    if (damperPositionChange != ElementChangeType.None)
                    {
                        // Only INVALID stops here; ChangePosition is added to the list for
                        // UpdatePosition to apply and remove.
                        if (damperPositionChange == ElementChangeType.INVALID)
                        {
                            PairStateType = damperPositionChange;
                            return;
                        }
                        else
                        {
                            ChangeTypes.Add(damperPositionChange);
                        }
                    }

                    ElementChangeType damperDimentionsChange = CheckForDamperSizeChange(secondConnection);
                    if (damperDimentionsChange != ElementChangeType.None)
                    {
                        // A size check that failed outright (the damper has no connectors, or an
                        // exception occurred) asks for deletion.
                        if (damperDimentionsChange == ElementChangeType.Delete)
                        {
                            PairStateType = ElementChangeType.Delete;
                            return;
                        }
                        else
                        {
                            ChangeTypes.Add(damperDimentionsChange);
                        }
                    }

                    // A Delete that is already in the list from an earlier state still wins over
                    // the collected changes.
                    if (ChangeTypes.Any(x => x == ElementChangeType.Delete))
                    {
                        PairStateType = ElementChangeType.Delete;
                        return;
                    }
                    else
                    {
                        // With several entries, None placeholders are removed first, and if more
                        // than one real change is left they are reordered. For example [None,
                        // ChangeDimension, ChangePosition] becomes [ChangePosition,
                        // ChangeDimension].
                        if (ChangeTypes.Count > 1)
                        {
                            ChangeTypes.RemoveAll(x => x == ElementChangeType.None);
                            if (ChangeTypes.Count > 1)
                            {
                                ReorderChangeTypes();
                            }
                        }
                    }
                }
                else
                {
                    PairStateType = ElementChangeType.Delete;
                }
            }
            catch
            {
                PairStateType = ElementChangeType.Delete;
            }
        }

        private void ReorderChangeTypes()
        {
            // Moves one change to the front: ChangePosition if present, otherwise ChangedType,
            // otherwise ChangeDimension. The rest keep their order; [ChangeDimension, ChangedType]
            // becomes [ChangedType, ChangeDimension]. Only that single winner is promoted.
            List<ElementChangeType> newChangeTypes = new List<ElementChangeType>();
            if (ChangeTypes.Contains(ElementChangeType.ChangePosition))
            {
                newChangeTypes.Add(ElementChangeType.ChangePosition);
                ChangeTypes.RemoveAll(x => x == ElementChangeType.ChangePosition);
            }
            else if (ChangeTypes.Contains(ElementChangeType.ChangedType))
            {
                newChangeTypes.Add(ElementChangeType.ChangedType);
                ChangeTypes.RemoveAll(x => x == ElementChangeType.ChangedType);
            }
            else if (ChangeTypes.Contains(ElementChangeType.ChangeDimension))
            {
                newChangeTypes.Add(ElementChangeType.ChangeDimension);
                ChangeTypes.RemoveAll(x => x == ElementChangeType.ChangeDimension);
            }
            if (ChangeTypes.Count != 0)
            {
                newChangeTypes.AddRange(ChangeTypes);
            }

            ChangeTypes = newChangeTypes;
        }

        public ElementChangeType CheckIfDamperIsConnectedToSameMEPCurves(List<MEPCurve> connectedCurves)
        {
            // Returns ChangedConnectedElements when the UniqueId of either connected curve is not
            // among the stored cutting-element GUIDs. Returns NotConnected for an empty list and
            // INVALID for any other count; exceptions leave None.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(connectedCurves) && connectedCurves.Count == 2)
                {
                    foreach (MEPCurve mepCurve in connectedCurves)
                    {
                        if (!CuttingElements.Any(x => x.GUID == mepCurve.UniqueId))
                        {
                            changeType = ElementChangeType.ChangedConnectedElements;
                        }
                    }
                }
                else
                {
                    if (CollectionUtils.IsNullOrEmptyIList(connectedCurves))
                    {
                        changeType = ElementChangeType.NotConnected;
                    }
                    else
                    {
                        changeType = ElementChangeType.INVALID;
                    }
                }
            }
            catch
            {
            }

            return changeType;
        }

        private ElementChangeType CheckType(Document doc, MappingInfo mappingConfig, List<MEPCurve> connectedElements, ref FamilySymbol newFamilySymbol)
        {
            // For each connected curve the profile shape is read. A shape that differs from the
            // stored one either finds a mapped symbol (ChangedType) or not (InvalidChangeType),
            // and both end the loop. With the same shape, a mapped symbol with a different name or
            // family is ChangedType and no mapping is InvalidChangeType, but the loop goes on, so
            // a later curve can overwrite the result. Exceptions become Delete.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                // Check type
                if (!CollectionUtils.IsNullOrEmptyIList(connectedElements))
                {
                    foreach (Element item in connectedElements)
                    {
                        if (item is MEPCurve)
                        {
                            int currentShape = (int)HangersManager.GetShape(item, false);

                            if (currentShape != CuttingElement.ProfileShape)
                            {
                                // The mapping chooses a symbol from the host element and the new
                                // shape code.
                                FamilySymbol fSymTmp = mappingConfig.GetFamilySymbolByConfig(doc, HostElement.oElement, currentShape);
                                if (fSymTmp != null)
                                {
                                    changeType = ElementChangeType.ChangedType;
                                    newFamilySymbol = fSymTmp;
                                    break;
                                }
                                else
                                {
                                    changeType = ElementChangeType.InvalidChangeType;
                                    break;
                                }
                            }
                            else
                            {
                                FamilySymbol fSymTmp = mappingConfig.GetFamilySymbolByConfig(doc, HostElement.oElement, currentShape);
                                if (fSymTmp != null)
                                {
                                    // The damper is read as a FamilyInstance. An element that is
                                    // not one throws here, and the catch turns the result into
                                    // Delete.
                                    if (fSymTmp.Name != (oElement as FamilyInstance).Symbol.Name || fSymTmp.Family.Name != (oElement as FamilyInstance).Symbol.Family.Name)
                                    {
                                        changeType = ElementChangeType.ChangedType;
                                        newFamilySymbol = fSymTmp;
                                        continue;
                                    }
                                }
                                else if (fSymTmp == null)
                                {
                                    changeType = ElementChangeType.InvalidChangeType;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                changeType = ElementChangeType.Delete;
            }

            return changeType;
        }

        public void UpdateType(MappingInfo mappingInfo)
        {
            // Must run inside an open Revit transaction, because sub-transactions need one.
            // CheckType is run again to get the target symbol, the new type is tried in a
            // sub-transaction that is rolled back, and only then is the type changed for real in
            // another sub-transaction. Any exception rolls back and sets InvalidChangeType.
            SubTransaction subTransaction = null;
            try
            {
                List<MEPCurve> secondConnection = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(oElement);
                // Without exactly two connected curves nothing is done and the state stays as it
                // was.
                if (!CollectionUtils.IsNullOrEmptyIList(secondConnection) && secondConnection.Count == 2)
                {
                    List<MEPCurve> connectedCurves = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(oElement);
                    FamilySymbol newFamilySymbol = null;
                    ElementChangeType damperTypeChange = CheckType(oElement.Document, mappingInfo, secondConnection, ref newFamilySymbol);
                    // A type that would not fit between the same two curves is rejected before the
                    // model is changed.
                    if (damperTypeChange == ElementChangeType.InvalidChangeType || !CheckIfNewTypeDamperWillFitInSamePlace(oElement.Document, newFamilySymbol, oElement, connectedCurves))
                    {
                        PairStateType = ElementChangeType.InvalidChangeType;
                        return;
                    }

                    subTransaction = new SubTransaction(oElement.Document);
                    subTransaction.Start();
                    bool internalError = false;
                    // Passed by ref so the helper can replace _oElement directly. This skips the
                    // validity probe in the oElement getter, and the snapshots below are then read
                    // from the element that was returned.
                    ElementId result = ElementInfoUtils.ChangeTypeId(ref _oElement, newFamilySymbol.Id, ref internalError);

                    if (!internalError && result != null && result != ElementId.InvalidElementId)
                    {
                        if (ChangeTypes.Contains(ElementChangeType.ChangedType))
                        {
                            ChangeTypes.Remove(ElementChangeType.ChangedType);
                        }

                        GUID = oElement.UniqueId;
                        FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(oElement, true);
                        Id = oElement.Id.IntegerValue;
                        // The state goes back to None only when no other damper change is still
                        // waiting in the list.
                        if (CollectionUtils.IsNullOrEmptyIList(ChangeTypes))
                        {
                            PairStateType = ElementChangeType.None;
                        }

                        subTransaction.Commit();
                    }
                    else
                    {
                        PairStateType = ElementChangeType.InvalidChangeType;
                        subTransaction.RollBack();
                    }
                }
            }
            catch
            {
                if (subTransaction != null && subTransaction.GetStatus() == TransactionStatus.Started)
                {
                    subTransaction.RollBack();
                }

                PairStateType = ElementChangeType.InvalidChangeType;
            }
        }

        private ElementChangeType CheckForDamperSizeChange(List<MEPCurve> connectedElements)
        {
            // Compares the largest connector among the connected curves with the damper's
            // connectors. A mismatch gives ChangeDimension; no damper connectors or an exception
            // gives Delete; no curve connector gives None.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                Connector srcCurveConn = ConnectorUtils.GetBiggestConnectorForSizeFromMepCurves(connectedElements);
                if (srcCurveConn != null)
                {
                    List<Connector> damperConnectors = ConnectorUtils.GetConnectors(oElement);
                    if (!CollectionUtils.IsNullOrEmptyIList(damperConnectors))
                    {
                        if (!ConnectorUtils.AreDimentionsEqualByMepCurveConnector(srcCurveConn, damperConnectors))
                        {
                            changeType = ElementChangeType.ChangeDimension;
                        }
                    }
                    else
                    {
                        changeType = ElementChangeType.Delete;
                    }
                }
            }
            catch
            {
                changeType = ElementChangeType.Delete;
            }

            return changeType;
        }

        public void UpdateDamperSize(Document doc)
        {
            // Resizes the damper connectors to match the largest connector among the connected
            // curves, inside a sub-transaction. Any failure, including a null document, sets
            // INVALID and rolls back.
            bool wasResul = false;
            SubTransaction subTransaction = null;
            if (doc != null)
            {
                subTransaction = new SubTransaction(doc);
                subTransaction.Start();
                try
                {
                    List<MEPCurve> connectedCurves = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(oElement);
                    if (!CollectionUtils.IsNullOrEmptyIList(connectedCurves))
                    {
                        List<Connector> damperConnectors = ConnectorUtils.GetConnectors(oElement);
                        if (!CollectionUtils.IsNullOrEmptyIList(damperConnectors))
                        {
                            Connector srcCurveConn = ConnectorUtils.GetBiggestConnectorForSizeFromMepCurves(connectedCurves);
                            if (srcCurveConn != null)
                            {
                                try
                                {
                                    // On success ChangeDimension is removed, and the state later
                                    // returns to None only if the list is then empty.
                                    if (ConnectorUtils.SetDimmensionsByMepCurveConnector(srcCurveConn, damperConnectors))
                                    {
                                        wasResul = true;
                                        if (ChangeTypes.Contains(ElementChangeType.ChangeDimension))
                                        {
                                            ChangeTypes.Remove(ElementChangeType.ChangeDimension);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            if (!wasResul)
            {
                PairStateType = ElementChangeType.INVALID;
                if (subTransaction != null && subTransaction.GetStatus() == TransactionStatus.Started)
                {
                    subTransaction.RollBack();
                }
            }
            else if (subTransaction != null)
            {
                if (CollectionUtils.IsNullOrEmptyIList(ChangeTypes))
                {
                    PairStateType = ElementChangeType.None;
                }

                if (subTransaction != null && subTransaction.GetStatus() == TransactionStatus.Started)
                {
                    subTransaction.Commit();
                }
            }
        }

        public ElementChangeType CheckDamperPosition(CutDocumentManager docManager)
        {
            // A moved location point means ChangePosition. Otherwise the line between the damper's
            // two connectors is extended and intersected with the host; if the mean crossing point
            // is no longer at InsertedPoint, that is also ChangePosition. No connector line or no
            // crossing gives INVALID.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    if (!PointUtils.IsTwoPointsEqual(LocationUtils.GetLocationPointPoint(oElement), InsertedPoint.GetXYZ()))
                    {
                        changeType = ElementChangeType.ChangePosition;
                    }
                    else
                    {
                        Line connectionLineForDamper = ConnectorUtils.GetLineBetweenTwoConnector(oElement);
                        if (connectionLineForDamper != null)
                        {
                            // Extended by 1000 internal units at each end so the crossing is found
                            // even when the damper sits outside the host.
                            Line lengthenedLine = LineUtils.LengthenLine(connectionLineForDamper, 1000, 1000);
                            List<XYZ> intersectionPoints = new List<XYZ>();
                            CommonOpening.FindIntersectionDataByPlanes(docManager.UiApp, HostElement.oElement, lengthenedLine, ref intersectionPoints);
                            XYZ meanPoint = PointUtils.GetMeanPoint(intersectionPoints);
                            if (meanPoint != null)
                            {
                                if (!PointUtils.IsTwoPointsEqual(meanPoint, InsertedPoint.GetXYZ()))
                                {
                                    changeType = ElementChangeType.ChangePosition;
                                }
                            }
                            else
                            {
                                changeType = ElementChangeType.INVALID;
                            }
                        }
                        else
                        {
                            changeType = ElementChangeType.INVALID;
                        }
                    }
                }
            }
            catch
            {
                changeType = ElementChangeType.INVALID;
            }

            return changeType;
        }

        public void UpdatePosition(UIApplication uiApp)
        {
            //Find point => nearest point from inserted location curve to line between two connector of the damper
            bool wasResul = false;
            SubTransaction subTransaction = null;
            try
            {
                subTransaction = new SubTransaction(uiApp.ActiveUIDocument.Document);
                subTransaction.Start();
                if (oElement != null && oElement.Id != ElementId.InvalidElementId)
                {
                    Line connectionLineForDamper = ConnectorUtils.GetLineBetweenTwoConnector(oElement);
                    if (connectionLineForDamper != null)
                    {
                        Line lengthenedLine = LineUtils.LengthenLine(connectionLineForDamper, 1000, 1000);
                        List<XYZ> intersectionPoints = new List<XYZ>();
                        CommonOpening.FindIntersectionDataByPlanes(uiApp, HostElement.oElement, lengthenedLine, ref intersectionPoints);
                        XYZ meanPoint = PointUtils.GetMeanPoint(intersectionPoints);
                        XYZ currentDamperLP = LocationUtils.GetLocationPointPoint(oElement);
                        // meanPoint is null when the line misses the host; DistanceTo then throws,
                        // and the catch reports the update as failed.
                        double distance = meanPoint.DistanceTo(currentDamperLP);
                        if (distance > uiApp.Application.ShortCurveTolerance || DoubleUtilities.IsDoublesEqual(distance, uiApp.Application.ShortCurveTolerance))
                        {
                            List<Connector> damperConnectors = ConnectorUtils.GetConnectors(oElement);
                            if (!CollectionUtils.IsNullOrEmptyIList(damperConnectors))
                            {
                                // The connector nearest the target point decides which side's
                                // curve must give up length for the move.
                                Connector connectorNearest = ConnectorUtils.GetConnectorNearest(damperConnectors, meanPoint);
                                if (connectorNearest != null)
                                {
                                    //Id of the direct or optional pipe connected to the nearest connector
                                    List<Element> connectedElements = DamperUtils.GetMepCurveAndIntermediateFittingForConnector(connectorNearest);
                                    if (!CollectionUtils.IsNullOrEmptyIList(connectedElements))
                                    {
                                        if (connectedElements.Any(x => x is MEPCurve))
                                        {
                                            Element mepCurveElement = connectedElements.Find(x => x is MEPCurve);
                                            if (mepCurveElement != null)
                                            {
                                                Line linePipe = LocationUtils.GetLocationCurveLine(mepCurveElement);
                                                Line linePipeLengthened = LineUtils.LengthenLine(linePipe, 1000, 1000);
                                                // The on-curve test uses the lengthened pipe line,
                                                // so a target slightly past the pipe's end still
                                                // counts; the room check below uses the unextended
                                                // line.
                                                if (linePipe != null && CurveUtils.IsOnCurve(linePipeLengthened, meanPoint, 0.001))
                                                {
                                                    XYZ transitionVector = (meanPoint - currentDamperLP);

                                                    XYZ positionVector = (meanPoint - currentDamperLP).Normalize();

                                                    double fittingLengh = 0;
                                                    // Only when the first connected element is a family
                                                    // instance, that is the intermediate fitting, is its
                                                    // connector-to-connector length added to the
                                                    // required clearance.
                                                    if (connectedElements[0] is FamilyInstance)
                                                    {
                                                        Line tmpLine = ConnectorUtils.GetLineBetweenTwoConnector(connectedElements[0]);
                                                        if (tmpLine != null && tmpLine.IsBound)
                                                        {
                                                            fittingLengh = tmpLine.Length;
                                                        }
                                                    }

                                                    // Half the damper's connector span plus the fitting
                                                    // length. For example, connectors 1.0 apart and a
                                                    // 0.2 fitting need 0.7 of pipe to remain.
                                                    double minCutoffDistance = (damperConnectors[0].Origin.DistanceTo(damperConnectors[1].Origin) / 2) + fittingLengh;

                                                    bool isThereRoomForMoveElement = BraveNo.Revit.Extentions.MEP.DuctAccesories.Utilities.CheckIfPipeWillStillHaveSomeDistanceAfterDamperMove(linePipe, meanPoint, positionVector, minCutoffDistance);
                                                    if (isThereRoomForMoveElement)
                                                    {
                                                        ElementTransformUtils.MoveElement(oElement.Document, oElement.Id, transitionVector);
                                                        if (ChangeTypes.Contains(ElementChangeType.ChangePosition))
                                                        {
                                                            ChangeTypes.Remove(ElementChangeType.ChangePosition);
                                                        }

                                                        wasResul = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The damper is already within tolerance of the crossing, so only the
                            // stored point is updated.
                            InsertedPoint = new XYZPoint(currentDamperLP);
                            if (ChangeTypes.Contains(ElementChangeType.ChangePosition))
                            {
                                ChangeTypes.Remove(ElementChangeType.ChangePosition);
                            }

                            wasResul = true;
                        }
                    }
                }
            }
            catch
            {
                wasResul = false;
            }

            if (!wasResul)
            {
                PairStateType = ElementChangeType.INVALID;
                if (subTransaction != null && subTransaction.GetStatus() == TransactionStatus.Started)
                {
                    subTransaction.RollBack();
                }
            }
            else if (subTransaction != null)
            {
                if (CollectionUtils.IsNullOrEmptyIList(ChangeTypes))
                {
                    PairStateType = ElementChangeType.None;
                }

                if (subTransaction != null && subTransaction.GetStatus() == TransactionStatus.Started)
                {
                    subTransaction.Commit();
                }
            }
        }

        private bool CheckIfNewTypeDamperWillFitInSamePlace(Document doc, FamilySymbol newDamperType, Element damperWithChange, List<MEPCurve> connectedPipes)
        {
            // Trial placement: a damper of the candidate type is created at the old damper's
            // point, aligned, rotated and sized to the curves, and its connectors are checked. The
            // sub-transaction is then rolled back while still started, so the trial leaves no
            // element behind. Any exception counts as not fitting.
            bool result = true;
            SubTransaction fakeTransaction = new SubTransaction(doc);
            fakeTransaction.Start();
            try
            {
                Line connectionLineBetweenPipes = GetLineFromMepCurves(connectedPipes);
                // Width and height vectors of the first connected curve, taken in its positive
                // direction, used to turn the trial damper like the curve.
                MepCurveWHVectors vectors = MepCurveWidthHeightVectors.GetMepCurveWHVectorsByPositiveDirection(connectedPipes[0]);
                XYZ damperWithChangeLP = LocationUtils.GetLocationPointPoint(damperWithChange);
                FamilyInstance newDamper = CreateFamilyInstanceUtils.NewFamilyInstance(doc, damperWithChangeLP, newDamperType, StructuralType.NonStructural);

                doc.Regenerate();

                BraveNo.Revit.Extentions.MEP.DuctAccesories.Utilities.CorrectPosition(doc, newDamper, damperWithChangeLP);

                BraveNo.Revit.Extentions.MEP.DuctAccesories.Utilities.RotateAccesoryByMepCurveVectors(doc, newDamper, damperWithChangeLP, vectors, connectionLineBetweenPipes.Direction);

                ConnectorUtils.SetDimentionsByMepCurveConnector(newDamper, vectors.Connector);

                if (!ChekIfNewDamperWillFitBetweenCurrentPipes(newDamper, connectionLineBetweenPipes))
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }

            if (fakeTransaction != null && fakeTransaction.GetStatus() == TransactionStatus.Started)
            {
                fakeTransaction.RollBack();
            }

            return result;
        }

        private bool ChekIfNewDamperWillFitBetweenCurrentPipes(FamilyInstance damperElement, Line generalLine)
        {
            // Each connector must lie on the line between the outer pipe ends and be at least
            // 0.001 from either end. An exception leaves the result true.
            bool result = true;
            try
            {
                List<Connector> connectors = ConnectorUtils.GetConnectors(damperElement);
                foreach (Connector connector in connectors)
                {
                    if (!CurveUtils.IsOnCurve(generalLine, connector.Origin, 0.001) || ((connector.Origin.DistanceTo(CurveUtils.GetEndPoint(generalLine, 0))) < 0.001) || ((connector.Origin.DistanceTo(CurveUtils.GetEndPoint(generalLine, 1))) < 0.001))
                    {
                        result = false;
                        break;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        private Line GetLineFromMepCurves(List<MEPCurve> connectedPipes)
        {
            // Collects both endpoints of every curve and joins the two points found by two passes:
            // the point farthest from the first endpoint, then the point farthest from that one.
            // For two collinear pipes end to end this gives the span from one outer end to the
            // other. Returns null on failure.
            Line resultLine = null;
            try
            {
                List<XYZ> listEndPoints = new List<XYZ>();
                foreach (MEPCurve mepCurve in connectedPipes)
                {
                    Curve c = LocationUtils.GetLocationCurveCurve(mepCurve);
                    if (c != null)
                    {
                        listEndPoints.Add(CurveUtils.GetEndPoint(c, 0));
                        listEndPoints.Add(CurveUtils.GetEndPoint(c, 1));
                    }
                }

                if (listEndPoints.Count > 0)
                {
                    XYZ maxPoint = PointUtils.GetMostDistantPoint(listEndPoints, listEndPoints[0]);
                    if (maxPoint != null)
                    {
                        XYZ maxMaxPoint = PointUtils.GetMostDistantPoint(listEndPoints, maxPoint);
                        if (maxMaxPoint != null)
                        {
                            resultLine = LineUtils.NewLineBound(maxPoint, maxMaxPoint);
                        }
                    }
                }
            }
            catch
            {
            }

            return resultLine;
        }

        private void UpdatePair(CutDocumentManager cutDocumentManager, bool undo, bool showMessage)
        {
            // Applies the changes in a fixed order: MEP system data, type or shape, position,
            // dimensions, cut offsets, then host. With undo the opening is put back to the stored
            // values; without undo the stored values are updated to match the model. The state
            // becomes None only when the end is reached, and exceptions are swallowed.
            try
            {
                ElementChangeType systemClassificationChange = ElementChangeType.None;
                ElementChangeType systemNameChange = ElementChangeType.None;
                ElementChangeType systemTypeNameChange = ElementChangeType.None;

                // update is !undo. In accept mode the refreshed system strings are written back;
                // in undo mode they are only compared.
                CheckForMepSystemChange(ref systemClassificationChange, ref systemNameChange, ref systemTypeNameChange, !undo);

                // Compares the stored snapshot with the instance's current family and type name.
                ElementChangeType typeChange = FamilyAndType != ElementInfoUtils.GetFamilyAndTypeName(oElement, true) ? ElementChangeType.ChangedType : ElementChangeType.None;

                //Update family symbol
                OpeningShape shape = CurrentElementForm;
                // A shape change (shape parameters missing) and a type change are handled
                // together. Undo restores the previous symbol; accept records the new type and
                // shape.
                if (CheckForm(ref shape) != ElementChangeType.None || typeChange != ElementChangeType.None)
                {
                    if (undo)
                    {
                        FamilySymbol currentOpeningSym = null;
                        if (!string.IsNullOrWhiteSpace(FamilyAndType))
                        {
                            // The snapshot is "Family : Type", so the split gives the family first
                            // and the type second, each trimmed. A name containing ':' gives more
                            // than two parts and the lookup is skipped.
                            string[] typeAndFamily = FamilyAndType.Split(new string[] { ":" }, StringSplitOptions.None);
                            if (typeAndFamily != null && typeAndFamily.Length == 2)
                            {
                                List<Element> availbleSymbols = CollectorUtils.GetFamilySymbolsOfCategory(oElement.Document, BuiltInCategory.OST_GenericModel);
                                if (!CollectionUtils.IsNullOrEmpty(availbleSymbols))
                                {
                                    currentOpeningSym = CollectorUtils.GetFamilySymbolByNameAndFamilyName(typeAndFamily[1].Trim(), typeAndFamily[0].Trim(), availbleSymbols, true);
                                }
                            }
                        }

                        // Fallback: the default opening symbol for the stored shape.
                        if (currentOpeningSym == null)
                        {
                            //Try get type by shape
                            currentOpeningSym = CutDocumentManager.GetOpeningSymbolByOpeningShape(cutDocumentManager.CurrentProjectDocument, CurrentElementForm);
                        }

                        if (currentOpeningSym != null)
                        {
                            oElement.ChangeTypeId(currentOpeningSym.Id);
                        }
                        else
                        {
                            if (showMessage && !string.IsNullOrWhiteSpace(FamilyAndType))
                            {
                                MessageBoxUtilities.ShowMessage1(string.Format(Localization.GetString("messageCouldNotFindPreviousFamilySymbol"), FamilyAndType), MessageBoxIcon.Warning, true, false);
                            }

                            // Leaving here keeps PairStateType unchanged, so InsertUpdatePair
                            // returns false.
                            return;
                        }
                    }
                    else
                    {
                        //Save shape to be able to update
                        FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(oElement, true);
                        ElementForm = shape;
                        CurrentElementForm = shape;
                    }
                }

                //Update position
                XYZ newLocation = new XYZ();
                Curve newCurve = null;
                // The revision flag is true only when the stored state is a position change, which
                // switches on the cutting-element intersection check in CheckPosition.
                ElementChangeType positionChange = CheckPosition(cutDocumentManager, ref newLocation, PairStateType == ElementChangeType.ChangePosition || PairStateType == ElementChangeType.CuttingElementChangedPosition, ref newCurve);
                if (positionChange == ElementChangeType.ChangePosition)
                {
                    // Undo moves the opening back to InsertedPoint. Accept keeps the newly
                    // computed point, applies a zero move, then refreshes InsertedPoint and the
                    // stored cutting-element line.
                    if (undo)
                    {
                        (oElement.Location as LocationPoint).Point = InsertedPoint.GetXYZ();
                    }
                    else
                    {
                        (oElement.Location as LocationPoint).Point = newLocation;
                        ElementTransformUtils.MoveElement(oElement.Document, oElement.Id, XYZ.Zero);

                        InsertedPoint = new XYZPoint((oElement.Location as LocationPoint).Point);
                        CuttingElement.LocationLine = new LinePoints(newCurve);
                    }
                }

                // The opening follows the cutting element only in accept mode; undo leaves it
                // where it is for this case.
                if (!undo && positionChange == ElementChangeType.CuttingElementChangedPosition)
                {
                    (oElement.Location as LocationPoint).Point = newLocation;
                    ElementTransformUtils.MoveElement(oElement.Document, oElement.Id, XYZ.Zero);

                    InsertedPoint = new XYZPoint((oElement.Location as LocationPoint).Point);
                    CuttingElement.LocationLine = new LinePoints(newCurve);
                }

                //Update Dimensions

                double newWidthOrInnerDiameter = 0;
                double newHeightOrOuterDiameter = 0;
                double newInsulationThickness = 0;
                DimensionsInfo newDimInfo = null;
                // Detects changes both to the opening's own size parameters and to the cutting
                // element's insulation or size.
                ElementChangeType dimensionsChange = CheckDimenisons(ref newWidthOrInnerDiameter, ref newHeightOrOuterDiameter, ref newInsulationThickness, ref newDimInfo);
                if (dimensionsChange != ElementChangeType.None)
                {
                    // Undo with ChangeDimension restores the inserted sizes.
                    // CuttingElementChangedDimensions is recomputed from the cutting element in
                    // both modes.
                    if (undo && dimensionsChange == ElementChangeType.ChangeDimension)
                    {
                        SetInsertedDimmensions();
                    }
                    else
                    {
                        // For walls the size is recomputed from where the current cutting line
                        // crosses the wall, which allows for skewed and sloped crossings.
                        if (HostElement.oElement is Wall)
                        {
                            List<Face> intersectingFace = new List<Face>();
                            List<XYZ> intersectingPoints = new List<XYZ>();
                            Curve locationCurveForCuttingElement = cutDocumentManager.GetLocationCurveForCuttingElement(CuttingElement.oElement);
                            CommonOpening.FindIntersectionDataByPlanes(HostElement.oElement, ref intersectingFace,
                                    locationCurveForCuttingElement as Line, ref intersectingPoints);
                            // Needs exactly two crossings and fresh cutting-element sizes;
                            // otherwise the values read in CheckDimenisons are used as they are.
                            if (intersectingPoints?.Count == 2 && newDimInfo != null)
                            {
                                double hostThickness = HostObjectUtilities.GetHostThickness(HostElement.oElement);

                                XYZ channel1 = new XYZ(intersectingPoints[0].X, intersectingPoints[0].Y, 0);
                                XYZ channel2 = new XYZ(intersectingPoints[1].X, intersectingPoints[1].Y, 0);
                                // Plan distance between the two crossings; it equals the wall
                                // thickness when the crossing is perpendicular.
                                double hConnectDistance = channel1.DistanceTo(channel2);

                                XYZ elementChannel1 = new XYZ(0, 0, intersectingPoints[0].Z);
                                channel2 = new XYZ(0, 0, intersectingPoints[1].Z);
                                // Vertical rise between the crossings, non-zero for a sloped
                                // cutting element.
                                double vDistance = elementChannel1.DistanceTo(channel2);

                                // Ovo nesto mnogo komplikovano je za izracunati dobre dimenzije otvora ali zato cu objasniti. 
                                // Pristupio im iz 3 koraka

                                // Najpre nam treba duzina linije koja ne ide okomito na zid(vertikalno na povrsinu zida)
                                double insertOpeningHDistance = 0;
                                // Skew length along the wall face. A plan distance of 0.5 through
                                // a 0.3 wall gives sqrt(0.25 − 0.09) = 0.4; a perpendicular
                                // crossing stays 0.
                                if (hConnectDistance - hostThickness > 0.001)
                                {
                                    // A2 = (B2 - C2) ^ 0.5
                                    // A2 = C1
                                    insertOpeningHDistance = Math.Sqrt(Math.Pow(hConnectDistance, 2) - Math.Pow(hostThickness, 2));
                                }
                                // Nakon dobivene duzine sad ocemo znati dimenzije da bi 
                                double width;
                                double heigth;
                                // Passes half of each cutting dimension (Dim2 as width, Dim1 as
                                // height). The recalculated height is then stored in
                                // newWidthOrInnerDiameter and the width in
                                // newHeightOrOuterDiameter.
                                DimensionsAndShape.GetWHRecalculated(newDimInfo.Dim2 / 2, newDimInfo.Dim1 / 2, insertOpeningHDistance, vDistance, hostThickness, out heigth, out width);
                                newWidthOrInnerDiameter = heigth;
                                newHeightOrOuterDiameter = width;
                            }
                        }

                        // Spreads the accepted size into the constants, the inserted sizes and the
                        // insulation thickness; the height or outer diameter feeds both the
                        // diameter and height constants.
                        OpeningDiameterConst = newHeightOrOuterDiameter;
                        OpeningHeightConst = newHeightOrOuterDiameter;
                        OpeningWidthConst = newWidthOrInnerDiameter;
                        InsertedDimentions.Dim1 = newHeightOrOuterDiameter;
                        InsertedDimentions.Dim2 = newWidthOrInnerDiameter;
                        CuttingElement.InsulationThickness = newInsulationThickness;
                        // Only with a live cutting element and fresh sizes are the stored cut
                        // sizes refreshed, the mode forced back to ByOffset, and the size
                        // parameters and cut offset written again.
                        if (CuttingElement.oElement != null && newDimInfo != null)
                        {
                            Dimentions.Dim1 = newDimInfo.Dim1;
                            Dimentions.Dim2 = newDimInfo.Dim2;
                            Dimentions.DimOD = newDimInfo.DimOD;
                            InsertedDimentions.DimOD = newDimInfo.DimOD;

                            OpeningDimensionsType = OpeningSizeType.ByOffset;
                            SetInsertedDimmensions();
                            SetCutOffset();
                        }
                    }
                }


                //Update cut offset
                double newCutOffset = 0;

                double newCutAdditionalTopOffset = 0;
                double newCutAdditionalBottomOffset = 0;

                double newDepthOffset = 0;

                // Reports the first offset parameter that differs from the stored field.
                ElementChangeType cutOffsetChange = CheckForCutOffset(ref newCutOffset, ref newCutAdditionalTopOffset, ref newCutAdditionalBottomOffset, ref newDepthOffset);
                if (cutOffsetChange != ElementChangeType.None)
                {
                    if (undo)
                    {
                        // In undo with DefinedSize the offsets are zeroed and written by switching
                        // to ByOffset for a moment, because the setters skip DefinedSize; the mode
                        // is restored right after. Other modes write the stored offsets back.
                        if (OpeningDimensionsType == OpeningSizeType.DefinedSize)
                        {
                            CutOffset = 0;
                            AdditionalTopCutOffset = 0;
                            AdditionalBottomCutOffset = 0;
                            OpeningDimensionsType = OpeningSizeType.ByOffset;
                            SetOffsets();
                            OpeningDimensionsType = OpeningSizeType.DefinedSize;
                        }
                        else
                        {
                            SetOffsets();
                        }
                    }
                    else
                    {
                        // Accepting edited offset parameters switches the pair to ByOffset and
                        // takes over the four values read from the opening.
                        OpeningDimensionsType = OpeningSizeType.ByOffset;
                        CutOffset = newCutOffset;
                        AdditionalTopCutOffset = newCutAdditionalTopOffset;
                        AdditionalBottomCutOffset = newCutAdditionalBottomOffset;
                        DepthOffset = newDepthOffset;
                    }
                }

                //Update host
                ElementInfoCS newHostData = null;
                // A changed host gets a new wrapper in the same document context and the host
                // parameter is written again; there is no undo path for a host change.
                if (CheckHost(ref newHostData) != ElementChangeType.None)
                {
                    HostElement = new HostElement(newHostData.HostElement, HostElement.DocInfo);
                    HostElement.PairGuid = PairGuid;
                    AssignHostSharedParameter();
                }

                // Zero-vector move applied before the state is reset.
                Autodesk.Revit.DB.ElementTransformUtils.MoveElement(oElement.Document, oElement.Id, XYZ.Zero);
                PairStateType = ElementChangeType.None;
            }
            catch
            {
            }
        }

        private void CheckForMepSystemChange(ref ElementChangeType systemClassificationChange, ref ElementChangeType systemNameChange, ref ElementChangeType systemTypeNameChange, bool update)
        {
            // Compares stored system classification, name and type name with the live values. For
            // a joined pair each member is checked, and the three ref results hold the last
            // comparison made; a member without a live element keeps the previous values. With
            // update false it returns at the first member that differs.
            if (IsJoined)
            {
                bool systemConataisChanges = false;

                foreach (ElementPair subElementPair in SubElementPairs)
                {

                    if (subElementPair.CuttingElement.oElement != null)
                    {
                        systemClassificationChange = subElementPair.CuttingElement.SystemClassification != MepSystemUtils.GetSystemClassification(subElementPair.CuttingElement.oElement) ? ElementChangeType.ChangedSystemClassification : ElementChangeType.None;

                        systemNameChange = subElementPair.CuttingElement.SystemName != MepSystemUtils.GetSystemName(subElementPair.CuttingElement.oElement) ? ElementChangeType.ChangedSystemName : ElementChangeType.None;

                        systemTypeNameChange = subElementPair.CuttingElement.SystemTypeName != MepSystemUtils.GetSystemTypeName(subElementPair.CuttingElement.oElement) ? ElementChangeType.ChangedSystemType : ElementChangeType.None;
                    }

                    if (!update)
                    {
                        if (systemClassificationChange != ElementChangeType.None || systemNameChange != ElementChangeType.None || systemTypeNameChange != ElementChangeType.None)
                        {
                            return;
                        }
                    }

                    // In update mode each changed member is refreshed. The combined data is then
                    // collected into this pair before the opening parameters are written again.
                    if (update)
                    {
                        if (systemClassificationChange != ElementChangeType.None || systemNameChange != ElementChangeType.None || systemTypeNameChange != ElementChangeType.None)
                        {
                            systemConataisChanges = true;
                            subElementPair.CuttingElement.AssignMepSystemData();
                        }
                    }
                }

                if (systemConataisChanges)
                {
                    ElementPairUtils.CollectMepSystemsData(SubElementPairs, this);
                    AssignMepSystemDataParameters();
                }
            }
            else
            {
                // Single pair: without a live cutting element the three results keep the caller's
                // None values.
                if (CuttingElement.oElement != null)
                {
                    systemClassificationChange = CuttingElement.SystemClassification !=
                                                 MepSystemUtils.GetSystemClassification(CuttingElement.oElement)
                        ? ElementChangeType.ChangedSystemClassification
                        : ElementChangeType.None;

                    systemNameChange = CuttingElement.SystemName !=
                                       MepSystemUtils.GetSystemName(CuttingElement.oElement)
                        ? ElementChangeType.ChangedSystemName
                        : ElementChangeType.None;

                    systemTypeNameChange = CuttingElement.SystemTypeName !=
                                           MepSystemUtils.GetSystemTypeName(CuttingElement.oElement)
                        ? ElementChangeType.ChangedSystemType
                        : ElementChangeType.None;
                }

                if (update)
                {
                    if (systemClassificationChange != ElementChangeType.None || systemNameChange != ElementChangeType.None || systemTypeNameChange != ElementChangeType.None)
                    {
                        CuttingElement.AssignMepSystemData();
                        AssignMepSystemDataParameters();
                    }
                }
            }
        }

        #region Finders

        /// <summary>
        /// Detects all changes of the pair and stores the resulting change in the pair state
        /// </summary>
        /// <param name="docManager"></param>
        /// <param name="revision"></param>
        public void FindChanges(CutDocumentManager docManager, bool revision)
        {
            if (docManager != null)
            {
                // No opening means it still has to be inserted (Add); otherwise DefineChange sets
                // the single chosen state.
                if (oElement == null)
                {
                    PairStateType = ElementChangeType.Add;
                }
                else
                {
                    PairStateType = DefineChange(docManager, revision);
                }
            }
        }

        public ElementChangeType DefineChange(CutDocumentManager docManager, bool revision)
        {
            //Represent all changes about current element
            ElementChangeType changeType = ElementChangeType.None;
            // In revision mode, vanished cutting elements are looked at first: a joined pair may
            // become Delete or Unjoin, and a single pair becomes Delete. Then every check runs and
            // DefineChangeTypeByPriority reduces the results to one. A blank FamilyAndType counts
            // as no type change, form is not checked for joined openings, and an exception returns
            // None.
            try
            {
                if (oElement != null)
                {
                    if (revision)
                    {
                        if (IsJoined)
                        {
                            ElementChangeType result = DefineIfUnjoinOrDeleteForJoinedOpening();
                            if ((result == ElementChangeType.Delete || result == ElementChangeType.Unjoin))
                            {
                                return result;
                            }
                        }
                        else if (CuttingElement.oElement == null)
                        {
                            return ElementChangeType.Delete;
                        }
                    }
                    //Types
                    ElementChangeType typeChange = !string.IsNullOrWhiteSpace(FamilyAndType) && FamilyAndType != ElementInfoUtils.GetFamilyAndTypeName(oElement, true) ? ElementChangeType.ChangedType : ElementChangeType.None;
                    //Mep
                    ElementChangeType systemClassificationChange = ElementChangeType.None;
                    ElementChangeType systemNameChange = ElementChangeType.None;
                    ElementChangeType systemTypeNameChange = ElementChangeType.None;
                    // false means compare only; the stored system strings are left untouched
                    // during detection.
                    CheckForMepSystemChange(ref systemClassificationChange, ref systemNameChange, ref systemTypeNameChange, false);

                    //Cut offsets
                    double newCutOffset = 0;

                    double newCutAdditionalTopOffset = 0;
                    double newCutAdditionalBottomOffset = 0;

                    double newDepthOffset = 0;

                    ElementChangeType cutOffsetChange = CheckForCutOffset(ref newCutOffset, ref newCutAdditionalTopOffset, ref newCutAdditionalBottomOffset, ref newDepthOffset);

                    //Dimenisons
                    double dimensions1 = 0;
                    double dimensions2 = 0;
                    double insulationThickness = 0;
                    DimensionsInfo dimensionsInfo = null;
                    ElementChangeType dimenisonsChange = CheckDimenisons(ref dimensions1, ref dimensions2, ref insulationThickness, ref dimensionsInfo);

                    //Location
                    XYZ newLocationPoint = new XYZ();
                    Curve newLocationCurve = null;
                    // revision also switches on the comparison of the cutting element's old and
                    // new location lines.
                    ElementChangeType positionChange = CheckPosition(docManager, ref newLocationPoint, revision, ref newLocationCurve);

                    //Host
                    ElementInfoCS newHostChangeInfo = null;
                    ElementChangeType hostChange = CheckHost(ref newHostChangeInfo);

                    //Form
                    ElementChangeType formChange = ElementChangeType.None;
                    if (!IsJoined)
                    {
                        OpeningShape openingShape = CurrentElementForm;
                        formChange = CheckForm(ref openingShape);
                    }

                    if (typeChange != ElementChangeType.None || systemClassificationChange != ElementChangeType.None ||
                        systemNameChange != ElementChangeType.None || systemTypeNameChange != ElementChangeType.None ||
                        cutOffsetChange != ElementChangeType.None || dimenisonsChange != ElementChangeType.None || positionChange != ElementChangeType.None ||
                        hostChange != ElementChangeType.None || formChange != ElementChangeType.None)
                    {
                        // Reached only when at least one check reported something.
                        changeType = DefineChangeTypeByPriority(typeChange, systemClassificationChange, systemNameChange, systemTypeNameChange, cutOffsetChange, dimenisonsChange, positionChange, hostChange, formChange);
                    }
                }
                else
                {
                    if (IsJoined)
                    {
                        ElementChangeType result = DefineIfUnjoinOrDeleteForJoinedOpening();
                        if ((result == ElementChangeType.Delete || result == ElementChangeType.Unjoin))
                        {
                            return result;
                        }
                    }
                    else
                    {
                        return ElementChangeType.Delete;
                    }
                }
            }
            catch
            {
            }

            return changeType;
        }

        /// <summary>
        /// Define if joined opening should be deleted, or be unjoined or if somethinhg else should hapen with this opening
        /// </summary>
        /// <returns></returns>
        public ElementChangeType DefineIfUnjoinOrDeleteForJoinedOpening()
        {
            // All member cutting elements gone: delete the joined opening. Some gone: mark missing
            // members Delete and surviving ones Add so each gets its own opening, and report
            // Unjoin. None gone, or not joined: None.
            if (IsJoined)
            {
                if (SubElementPairs.All(x => x.CuttingElement.oElement == null))
                {
                    return ElementChangeType.Delete;
                }
                else if (SubElementPairs.Any(x => x.CuttingElement.oElement == null))
                {
                    foreach (ElementPair item in SubElementPairs)
                    {
                        if (item.CuttingElement.oElement == null)
                        {
                            item.PairStateType = ElementChangeType.Delete;
                        }
                        else
                        {
                            item.PairStateType = ElementChangeType.Add;
                        }
                    }

                    return ElementChangeType.Unjoin;
                }
            }

            return ElementChangeType.None;
        }

        /// <summary>
        /// Defines which of the found changes is the most important one and will be processed
        /// </summary>
        /// <param name="openingSymbolChange"></param>
        /// <param name="systemClassificationChange"></param>
        /// <param name="systemNameChange"></param>
        /// <param name="systemTypeNameChange"></param>
        /// <param name="offsetChange"></param>
        /// <param name="dimmensionChange"></param>
        /// <param name="positionChange"></param>
        /// <param name="hostChange"></param>
        /// <param name="formChange"></param>
        /// <returns></returns>
        public static ElementChangeType DefineChangeTypeByPriority(ElementChangeType openingSymbolChange, ElementChangeType systemClassificationChange, ElementChangeType systemNameChange, ElementChangeType systemTypeNameChange,
                                                                    ElementChangeType offsetChange, ElementChangeType dimmensionChange, ElementChangeType positionChange, ElementChangeType hostChange,
                                                                    ElementChangeType formChange)
        {
            // Returns the first non-None result in this order: opening type; dimension (combined
            // with a position change into ChangePositionSize); position; host; form; cut offset;
            // system type; system name; system classification. For example a dimension change plus
            // an offset change gives the dimension change, and a position change plus a dimension
            // change gives ChangePositionSize.
            ElementChangeType resultChange = ElementChangeType.None;
            //Calculate is opening change by symbol
            if (openingSymbolChange != ElementChangeType.None)
            {
                resultChange = openingSymbolChange;
            }

            if (resultChange == ElementChangeType.None)
            {
                if (dimmensionChange != ElementChangeType.None)
                {
                    if (positionChange != ElementChangeType.None)
                    {
                        resultChange = ElementChangeType.ChangePositionSize;
                    }
                    else
                    {
                        resultChange = dimmensionChange;
                    }
                }

                if (resultChange == ElementChangeType.None)
                {
                    if (positionChange != ElementChangeType.None)
                    {
                        resultChange = positionChange;
                    }

                    if (resultChange == ElementChangeType.None)
                    {
                        if (hostChange != ElementChangeType.None)
                        {
                            resultChange = hostChange;
                        }

                        if (resultChange == ElementChangeType.None)
                        {
                            if (dimmensionChange != ElementChangeType.None)
                            {
                                resultChange = dimmensionChange;
                            }

                            if (resultChange == ElementChangeType.None)
                            {
                                if (formChange != ElementChangeType.None)
                                {
                                    resultChange = formChange;
                                }

                                if (resultChange == ElementChangeType.None)
                                {
                                    if (formChange != ElementChangeType.None)
                                    {
                                        resultChange = formChange;
                                    }

                                    if (resultChange == ElementChangeType.None)
                                    {
                                        if (offsetChange != ElementChangeType.None)
                                        {
                                            resultChange = offsetChange;
                                        }

                                        if (resultChange == ElementChangeType.None)
                                        {
                                            if (systemTypeNameChange != ElementChangeType.None)
                                            {
                                                resultChange = systemTypeNameChange;
                                            }

                                            if (resultChange == ElementChangeType.None)
                                            {
                                                if (systemNameChange != ElementChangeType.None)
                                                {
                                                    resultChange = systemNameChange;
                                                }

                                                if (resultChange == ElementChangeType.None)
                                                {
                                                    if (systemClassificationChange != ElementChangeType.None)
                                                    {
                                                        resultChange = systemClassificationChange;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return resultChange;
        }

        public ElementChangeType CheckForCutOffset(ref double newCutOffset, ref double newCutAdditionalTopOffset, ref double newCutAdditionalBottomOffset, ref double newDepthOffset)
        {
            // Reads the cut, top, bottom and depth offsets from the opening in that order and
            // stops at the first change, so the later out values keep their initial values.
            // ByOffset compares each value with the stored field; DefinedSize flags any non-zero
            // value.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    Parameter offsetParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_CutOffset);
                    if (offsetParam != null && offsetParam.StorageType == StorageType.Double)
                    {
                        newCutOffset = ParameterUtils.GetParameterValueAsDoubleNotNullable(offsetParam);

                        if (!DoubleUtilities.IsDoublesEqual(CutOffset, newCutOffset) && OpeningDimensionsType != OpeningSizeType.DefinedSize)
                        {
                            changeType = ElementChangeType.ChangeCutOffset;
                        }
                        else if (OpeningDimensionsType == OpeningSizeType.DefinedSize && !DoubleUtilities.IsDoublesEqual(0, newCutOffset))
                        {
                            changeType = ElementChangeType.ChangeCutOffset;
                        }
                    }

                    if (changeType == ElementChangeType.None)
                    {
                        offsetParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);
                        if (offsetParam != null && offsetParam.StorageType == StorageType.Double)
                        {
                            newCutAdditionalTopOffset = ParameterUtils.GetParameterValueAsDoubleNotNullable(offsetParam);

                            if (!DoubleUtilities.IsDoublesEqual(AdditionalTopCutOffset, newCutAdditionalTopOffset) && OpeningDimensionsType != OpeningSizeType.DefinedSize)
                            {
                                changeType = ElementChangeType.ChangeCutOffset;
                            }
                            else if (OpeningDimensionsType == OpeningSizeType.DefinedSize && !DoubleUtilities.IsDoublesEqual(0, newCutAdditionalTopOffset))
                            {
                                changeType = ElementChangeType.ChangeCutOffset;
                            }
                        }
                    }

                    if (changeType == ElementChangeType.None)
                    {
                        offsetParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);
                        if (offsetParam != null && offsetParam.StorageType == StorageType.Double)
                        {
                            newCutAdditionalBottomOffset = ParameterUtils.GetParameterValueAsDoubleNotNullable(offsetParam);

                            if (!DoubleUtilities.IsDoublesEqual(AdditionalBottomCutOffset, newCutAdditionalBottomOffset) && OpeningDimensionsType != OpeningSizeType.DefinedSize)
                            {
                                changeType = ElementChangeType.ChangeCutOffset;
                            }
                            else if (OpeningDimensionsType == OpeningSizeType.DefinedSize && !DoubleUtilities.IsDoublesEqual(0, newCutAdditionalBottomOffset))
                            {
                                changeType = ElementChangeType.ChangeCutOffset;
                            }
                        }
                    }

                    if (changeType == ElementChangeType.None)
                    {
                        offsetParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_DepthOffset);
                        if (offsetParam != null && offsetParam.StorageType == StorageType.Double)
                        {
                            newDepthOffset = ParameterUtils.GetParameterValueAsDoubleNotNullable(offsetParam);

                            // The depth offset uses the same two rules as the cut offsets.
                            if (OpeningDimensionsType != OpeningSizeType.DefinedSize && !DoubleUtilities.IsDoublesEqual(DepthOffset, newDepthOffset))
                            {
                                changeType = ElementChangeType.ChangeCutOffset;
                            }
                            else if (OpeningDimensionsType == OpeningSizeType.DefinedSize && !DoubleUtilities.IsDoublesEqual(0, newDepthOffset))
                            {
                                changeType = ElementChangeType.ChangeCutOffset;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return changeType;
        }

        public ElementChangeType CheckDimenisons(ref double newWidthOrInnerDiameter, ref double newHeightOrOuterDiameter, ref double newInsulationThickness, ref DimensionsInfo newDimInfo)
        {
            // Compares the opening's size parameters with InsertedDimentions: b with Dim2, h with
            // Dim1, and D with ActualDim1. A missing parameter keeps the caller's initial value.
            // If nothing differs, the insulation thickness (ChangeDimension) and then the cutting
            // element's sizes (CuttingElementChangedDimensions) are checked.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    if (CurrentElementForm == OpeningShape.Rectangle)
                    {
                        Parameter bParam = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.b_ParameterName);
                        Parameter hParam = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.h_ParameterName);

                        if (bParam != null && bParam.StorageType == StorageType.Double)
                        {
                            newWidthOrInnerDiameter = ParameterUtils.GetParameterValueAsDoubleNotNullable(bParam);
                        }

                        if (hParam != null && hParam.StorageType == StorageType.Double)
                        {
                            newHeightOrOuterDiameter = ParameterUtils.GetParameterValueAsDoubleNotNullable(hParam);
                        }

                        if (!DoubleUtilities.IsDoublesEqual(newWidthOrInnerDiameter, InsertedDimentions.Dim2) || !DoubleUtilities.IsDoublesEqual(newHeightOrOuterDiameter, InsertedDimentions.Dim1))
                        {
                            changeType = ElementChangeType.ChangeDimension;
                        }
                    }
                    else if (CurrentElementForm == OpeningShape.Round)
                    {
                        Parameter dParam = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.D_ParameterName);

                        if (dParam != null && dParam.StorageType == StorageType.Double)
                        {
                            newHeightOrOuterDiameter = ParameterUtils.GetParameterValueAsDoubleNotNullable(dParam);
                        }

                        if (!DoubleUtilities.IsDoublesEqual(newHeightOrOuterDiameter, InsertedDimentions.ActualDim1))
                        {
                            changeType = ElementChangeType.ChangeDimension;
                        }
                    }
                }

                if (changeType == ElementChangeType.None && CuttingElement.oElement != null)
                {
                    newInsulationThickness = MepCurveUtils.GetInsullationThickness(CuttingElement.oElement);
                    if (!DoubleUtilities.IsDoublesEqual(newInsulationThickness, CuttingElement.InsulationThickness))
                    {
                        changeType = ElementChangeType.ChangeDimension;
                    }
                    else
                    {
                        // newDimInfo is filled only on this path, so callers get null after any
                        // earlier detection.
                        newDimInfo = DimensionsInfo.GetDimmensions(CuttingElement);
                        if (!Dimentions.AreEqualBySizes(newDimInfo))
                        {
                            changeType = ElementChangeType.CuttingElementChangedDimensions;
                        }
                    }
                }
            }
            catch
            {
            }

            return changeType;
        }

        public ElementChangeType CheckPosition(CutDocumentManager docManager, ref XYZ newLocationPoint, bool revision, ref Curve newLocationCurve)
        {
            // ChangePosition when the opening's point has moved more than 0.0001 from
            // InsertedPoint. With revision the cutting-element check also runs; its result is used
            // only if the point did not move, but it may still rewrite newLocationPoint and
            // newLocationCurve.
            ElementChangeType changeType = ElementChangeType.None;
            //Location
            try
            {
                if (oElement != null)
                {
                    newLocationPoint = LocationUtils.GetLocationPointPoint(oElement);
                    
                    if (!PointUtils.IsTwoPointsEqualByDoubleComparison(newLocationPoint, InsertedPoint.GetXYZ(), 0.0001))
                    {
                        changeType = ElementChangeType.ChangePosition;
                    }

                    if (revision)
                    {
                        ElementChangeType intersectionChange = CheckMepCurveIntersections(docManager, ref newLocationPoint, ref newLocationCurve);
                        if (changeType == ElementChangeType.None)
                        {
                            changeType = intersectionChange;
                        }
                    }
                }
            }
            catch
            {
            }

            return changeType;
        }

        public ElementChangeType CheckMepCurveIntersections(CutDocumentManager docManager, ref XYZ newLocationPoint, ref Curve newLocationCurve)
        {
            // A joined pair checks each surviving member against its own cutting element and
            // stores the member's state. Any member that moved or vanished unjoins the whole
            // opening, and the ref outputs may hold a member's values.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (IsJoined)
                {
                    foreach (ElementPair subElementPair in SubElementPairs)
                    {
                        if (subElementPair != null && subElementPair.PairStateType != ElementChangeType.Delete)
                        {
                            Curve newLocationCurveTmp1 = null;
                            subElementPair.PairStateType = CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(docManager, subElementPair, ref newLocationPoint, ref newLocationCurveTmp1);
                        }
                    }

                    if (SubElementPairs.Any(x => x.PairStateType == ElementChangeType.ChangePosition || x.PairStateType == ElementChangeType.Delete || x.PairStateType == ElementChangeType.CuttingElementChangedPosition))
                    {
                        return ElementChangeType.Unjoin;
                    }
                }
                else
                {
                    return CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(docManager, this, ref newLocationPoint, ref newLocationCurve);
                }
            }
            catch
            {
            }

            return changeType;
        }

        public ElementChangeType CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(CutDocumentManager docManager, ElementPair elementPair, ref XYZ newLocationPoint, ref Curve newLocationCurve)
        {
            // Compares the stored cutting line with the current one; equal lines within 0.0001 in
            // either direction mean no change. Otherwise both lines are intersected with the host,
            // and if either misses, both are extended by 1000 at each end and tried again.
            // Different mean crossings with the old crossing off the new line give
            // CuttingElementChangedPosition plus the new point and line.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {

                Line OLine = elementPair.CuttingElement.LocationLine.GetGeometryLine();
                Line newLocationLine = docManager.GetLocationCurveForCuttingElement(elementPair.CuttingElement.oElement) as Line;
                if (newLocationLine != null && OLine != null && CurveUtils.IsCurvesEqualAnyDirection(OLine, newLocationLine, 0.0001))
                {
                    return changeType;
                }

                if(newLocationLine!=null && OLine!=null)
                {
                    List<XYZ> oldLocationLineIntersections = new List<XYZ>();
                    
                    CommonOpening.FindIntersectionDataByPlanes(docManager.UiApp, elementPair.HostElement.oElement, OLine, ref oldLocationLineIntersections);


                    List<XYZ> intersections = new List<XYZ>();
                    CommonOpening.FindIntersectionDataByPlanes(docManager.UiApp, elementPair.HostElement.oElement, newLocationLine, ref intersections);

                    // Either line missing the host triggers the extended retry.
                    if (CollectionUtils.IsNullOrEmptyIList(oldLocationLineIntersections) || CollectionUtils.IsNullOrEmptyIList(intersections))
                    {
                        Line extendedLocationLine = LineUtils.LengthenLine(OLine, 1000, 1000);
                        Line extendedCurvedLineForCuttingElement = LineUtils.LengthenLine(newLocationLine, 1000, 1000);

                        oldLocationLineIntersections = new List<XYZ>();
                        CommonOpening.FindIntersectionDataByPlanes(docManager.UiApp, elementPair.HostElement.oElement, extendedLocationLine, ref oldLocationLineIntersections);


                        intersections = new List<XYZ>();
                        CommonOpening.FindIntersectionDataByPlanes(docManager.UiApp, elementPair.HostElement.oElement, extendedCurvedLineForCuttingElement, ref intersections);
                    }

                    if (!CollectionUtils.IsNullOrEmptyIList(oldLocationLineIntersections) && !CollectionUtils.IsNullOrEmptyIList(intersections))
                    {
                        XYZ locPoint = PointUtils.GetMeanPoint(oldLocationLineIntersections);

                        XYZ mean = PointUtils.GetMeanPoint(intersections);

                        if (mean!=null && locPoint!=null)
                        {
                            // The new position is taken over only when the mean crossing moved and
                            // the old crossing does not lie on the new line.
                            if (!PointUtils.EqualsXYZ(mean, locPoint) && !CurveUtils.IsOnCurve(newLocationLine, locPoint, 0.001))

                            {
                                newLocationPoint = mean;
                                newLocationCurve = newLocationLine;
                                changeType = ElementChangeType.CuttingElementChangedPosition;
                            }
                        }
                        else
                        {
                            changeType = (ElementChangeType.Delete);
                        }
                    }
                    else if (!CurveUtils.IsOnCurve(newLocationLine, InsertedPoint.GetXYZ(), 0.001))
                    {
                        changeType = ElementChangeType.Delete;
                    }
                }
                else
                {
                    // No stored line or no current line means the cutting element cannot be
                    // located, so the opening is to be deleted.
                    changeType = ElementChangeType.Delete;
                }
            }
            catch
            {
            }

            return changeType;
        }

        public ElementChangeType CheckHost(ref ElementInfoCS newHostData)
        {
            // Only hosts in the current document are checked; linked hosts always give None. The
            // opening's host is read, and a UniqueId different from the stored GUID is ChangeHost.
            // An opening with no host, while the stored host is also missing, gives
            // NotFoundStructuralHost.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    if (HostElement.DocInfo.LinkDocInst == null)
                    {
                        newHostData = ElementInfoCS.GetHostData(oElement);
                        if (newHostData != null && newHostData.HostElement != null)
                        {
                            if (HostElement != null && HostElement.GUID != newHostData.HostElement.UniqueId)
                            {
                                changeType = ElementChangeType.ChangeHost;
                            }
                        }
                        else if (HostElement == null || HostElement.oElement == null)
                        {
                            changeType = ElementChangeType.NotFoundStructuralHost;
                        }
                    }
                }
            }
            catch
            {
            }

            return changeType;
        }

        public ElementChangeType CheckForm(ref OpeningShape openingShape)
        {
            // Works out the placed shape from which size parameters exist. A rectangle missing b
            // or h is now Round, a round opening missing D is now Rectangle, and the new shape is
            // returned through the ref argument.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    if (CurrentElementForm == OpeningShape.Rectangle)
                    {
                        Parameter bParam = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.b_ParameterName);
                        Parameter hParam = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.h_ParameterName);

                        if (bParam == null || hParam == null)
                        {
                            openingShape = OpeningShape.Round;
                            changeType = ElementChangeType.ChangeForm;
                        }
                    }
                    else if (CurrentElementForm == OpeningShape.Round)
                    {
                        Parameter dParam = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.D_ParameterName);

                        if (dParam == null)
                        {
                            openingShape = OpeningShape.Rectangle;
                            changeType = ElementChangeType.ChangeForm;
                        }
                    }
                }
            }
            catch
            {
            }

            return changeType;
        }
        #endregion
        #endregion

        #region Private methods

        private void AddOpeningInFloorCeilingRoof(UIApplication uiApp)
        {
            try
            {
                List<Face> intersectingFaces = new List<Face>();
                List<XYZ> intersectingPoints = new List<XYZ>();
                FindIntersectionPointAndFaces(uiApp, ref intersectingFaces, ref intersectingPoints);
                // Needs two crossings, or an exported pair that is re-inserted at its stored
                // point. Failures in any step are swallowed and leave oElement unset.
                if ((intersectingPoints != null && intersectingPoints.Count == 2) || OpeningStatus == OpeningType.Exported)
                {
                    PlanarFace nFace = (intersectingFaces[0] as PlanarFace);
                    XYZ faceNormal = new XYZ(0, 0, 0);
                    CylindricalFace cilindricalFace = null;
                    // A non-planar first face is tried as a cylindrical face, with its normal
                    // taken at the UV origin.
                    if (nFace == null)
                    {
                        cilindricalFace = intersectingFaces[0] as CylindricalFace;
                        if (cilindricalFace != null)
                        {
                            faceNormal = cilindricalFace.ComputeNormal(new UV());
                        }
                    }

                    if (nFace != null)
                    {
                        faceNormal = nFace.FaceNormal;
                    }

                    Face insertionFace = intersectingFaces[0];

                    XYZ insertionPoint = null;
                    if (intersectingPoints != null && intersectingPoints.Count == 2)
                    {
                        // Midpoint of entry and exit; crossings at z = 0 and z = 0.8 give z = 0.4.
                        insertionPoint = (intersectingPoints[0] + intersectingPoints[1]) / 2;
                        FullIntersect = RecalculateInsertionPointAndFaceForNotFullIntersection(intersectingFaces, intersectingPoints, ref insertionPoint, ref insertionFace);
                    }
                    else
                    {
                        insertionPoint = InsertedPoint.GetXYZ();
                    }

                    // Projecting keeps the point on the face used for placement.
                    XYZ projectedPoint = ProjectionUtils.GetPointProjected(insertionFace, insertionPoint);
                    if (projectedPoint != null)
                    {
                        insertionPoint = projectedPoint;
                    }

                    // Picks the final face for roofs and floors and may move insertionPoint
                    // through the ref argument.
                    Face neededFace = CommonOpening.GetPointAndFaceForRoofFloor(intersectingFaces, intersectingPoints, ref insertionPoint);

                    if (neededFace != null && neededFace is PlanarFace)
                    {
                        faceNormal = (neededFace as PlanarFace).FaceNormal;
                    }

                    // No opening symbol for the shape means nothing is placed.
                    FamilySymbol oFamilySymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(uiApp.ActiveUIDocument.Document, CurrentElementForm);
                    if (oFamilySymbol == null)
                    {
                        return;
                    }

                    double openingWidth = 0;
                    double openingHeight = 0;
                    // Gets the half-sizes of the cut from the pair's dimensions and shape.
                    DimensionsAndShape.GetWH(this, out openingWidth, out openingHeight);

                    // Exported pairs are placed at their stored point whatever the computed one
                    // is.
                    if (OpeningStatus == OpeningType.Exported)
                    {
                        insertionPoint = InsertedPoint.GetXYZ();
                    }

                    CalculatedInsertPoint = new XYZPoint(insertionPoint);
                    // Up-slope direction on the face, used to turn the instance after placement.
                    XYZ slopeUpVector = VectorUtils.GetSlopeVector(insertionPoint, faceNormal);
                    AddOpeningInFloorCeilingRoof(uiApp, insertionPoint, intersectingPoints, oFamilySymbol, insertionFace, openingWidth, openingHeight, 0, neededFace, slopeUpVector);

                    // Writes the slope and the rotation once the instance exists.
                    SetRotateParameter(this, faceNormal);
                }
            }
            catch
            {
            }
        }

        private void AddOpeningInFloorCeilingRoof(UIApplication uiApp, XYZ point, List<XYZ> intersectingPoints, FamilySymbol oFamilySymbol, Face insertionFace, double object_width, double object_height, double horizontal_delta, Face neededFace = null, XYZ slopeUpVector = null)
        {
            // Creates the face-based instance. A linked host needs a link reference and a point
            // converted to main-document coordinates; a face without a reference uses the face
            // overload; otherwise the chosen face's reference is used. Afterwards the instance is
            // moved back to the requested point if placement shifted it, then sized and corrected
            // for depth.
            XYZ normal_insertVector = new XYZ(0, 0, 0);
            double hostThickness = HostObjectUtilities.GetHostThickness(HostElement.oElement);
            XYZ faceNormalIns = FaceUtils.GetNormal(insertionFace);

            Reference faceUsed = insertionFace.Reference;
            if (neededFace != null)
            {
                faceUsed = neededFace.Reference;
            }

            if (HostElement != null && HostElement.DocInfo != null && HostElement.DocInfo.LinkDocInst != null)
            {
                Reference facerefWithLink = insertionFace.Reference.CreateLinkReference(HostElement.DocInfo.LinkDocInst as RevitLinkInstance);
                point = HostElement.DocInfo.OfPointInMainDocument(point);

                oElement = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, facerefWithLink, point, normal_insertVector, oFamilySymbol);
            }
            else if (faceUsed == null)
            {
                oElement = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, insertionFace, point, normal_insertVector, oFamilySymbol);
            }
            else
            {
                XYZ classicNormal = XYZ.Zero;
                try
                {
                    classicNormal = (neededFace as PlanarFace).FaceNormal;
                }
                catch
                {
                }

                oElement = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, faceUsed, point, normal_insertVector, oFamilySymbol);

                DocumentRefreshUtils.RegenerateDocument(uiApp.ActiveUIDocument.Document);

                try
                {
                    if (neededFace != null && neededFace is PlanarFace && slopeUpVector != null)
                    {

                        DocumentRefreshUtils.RegenerateDocument(uiApp.ActiveUIDocument.Document);
                        Line axis2 = LineUtils.NewLineUnbound(point, classicNormal);
                        // Angle in the face plane, about the face normal, from the current facing
                        // direction to the up-slope vector.
                        double rotateAngle = (oElement as FamilyInstance).FacingOrientation.AngleOnPlaneTo(slopeUpVector, classicNormal);

                        ElementTransformUtils.RotateElement(uiApp.ActiveUIDocument.Document, oElement.Id, axis2, rotateAngle);
                    }
                }
                catch
                {
                }
            }

            BraveNo.ElementUtils.DocumentRefreshUtils.RegenerateDocument(uiApp.ActiveUIDocument.Document);

            if ((oElement as FamilyInstance).Location != null && (oElement as FamilyInstance).Location is LocationPoint)
            {
                XYZ oElementLpoint = ((oElement as FamilyInstance).Location as LocationPoint).Point;
                // Moves the instance back when placement on the face shifted it more than 0.001
                // from the requested point.
                if (oElementLpoint.DistanceTo(point) > 0.001)
                {
                    XYZ subLP = point - oElementLpoint;
                    ElementTransformUtils.MoveElement(uiApp.ActiveUIDocument.Document, oElement.Id, subLP);
                }
            }

            SetOpeningDimmensionsAndParametersInFloorCeilingRoof(object_width, object_height, horizontal_delta, hostThickness);

            CalculateAndSetDepthForNotFullInterference(point, faceNormalIns);
        }

        private void SetOpeningDimmensionsAndParametersInFloorCeilingRoof(double object_width, double object_height, double horizontal_delta, double hostThicness)
        {
            // object_width and object_height are half-sizes, so each side is doubled and
            // horizontal_delta added (the only caller passes 0); a half-width of 0.3 gives b =
            // 0.6. Exported pairs reuse InsertedDimentions. The depth is set to the host
            // thickness.
            Parameter tmp;

            switch (CurrentElementForm)
            {
                case OpeningShape.Rectangle:
                    {
                        // A round cut in a rectangular opening uses a square, so the width takes
                        // the height value.
                        if (ElementForm == OpeningShape.Round)
                        {
                            object_width = object_height;
                        }

                        Parameter b = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.b_ParameterName);
                        // Read-only or non-double b parameters are skipped, and InsertedDimentions
                        // keeps its earlier width.
                        if (b != null && b.StorageType == StorageType.Double && !b.IsReadOnly)
                        {
                            if (OpeningStatus == OpeningType.Exported)
                            {
                                b.Set(InsertedDimentions.Dim2);
                            }
                            else
                            {
                                double wImperial = object_width * 2 + horizontal_delta;
                                b.Set(wImperial);
                                if (InsertedDimentions == null)
                                {
                                    InsertedDimentions = new DimensionsInfo();
                                }

                                InsertedDimentions.Dim2 = wImperial;
                            }
                        }

                        Parameter h = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.h_ParameterName);
                        if (h != null && h.StorageType == StorageType.Double && !h.IsReadOnly)
                        {
                            if (OpeningStatus == OpeningType.Exported)
                            {
                                h.Set(InsertedDimentions.Dim1);
                            }
                            else
                            {
                                double hImperial = object_height * 2 + horizontal_delta;
                                h.Set(hImperial);
                                if (InsertedDimentions == null)
                                {
                                    InsertedDimentions = new DimensionsInfo();
                                }

                                InsertedDimentions.Dim1 = hImperial;
                            }
                        }

                        break;
                    }
                case OpeningShape.Round:
                    {
                        Parameter d = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.D_ParameterName);
                        if (d != null && d.StorageType == StorageType.Double)
                        {
                            if (OpeningStatus == OpeningType.Exported)
                            {
                                d.Set(InsertedDimentions.Dim1);
                            }
                            else
                            {
                                // A round opening for a rectangular cut takes twice the larger
                                // half-size. For a round cut it takes the cut's own first
                                // dimension.
                                double diameterImperial = ElementForm == OpeningShape.Rectangle ? Math.Max(object_width, object_height) * 2 : Dimentions.ActualDim1;
                                d.Set(diameterImperial);
                                if (InsertedDimentions == null)
                                {
                                    InsertedDimentions = new DimensionsInfo();
                                }

                                InsertedDimentions.Dim1 = diameterImperial;
                            }
                        }

                        break;
                    }
            }

            // Depth is set for both shapes, to the host thickness.
            tmp = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Depth);
            if (tmp != null)
            {
                tmp.Set(hostThicness);
            }
        }

        /// <summary>
        /// Function to set parameter Slope
        /// </summary>
        /// <param name="oElementPair"></param>
        /// <param name="faceNormal"></param>
        public static void SetRotateParameter(ElementPair oElementPair, XYZ faceNormal)
        {
            // When the face is sloped (non-zero slope written), the rotate parameter gets the
            // angle between the stored width vector and the instance, or one derived from the MEP
            // curve when no vectors are stored. Flat faces get the general rotation correction
            // instead. The document is regenerated at the end, and all errors are swallowed.
            try
            {
                if (oElementPair != null && oElementPair.oElement != null)
                {
                    try
                    {
                        if (!DoubleUtilities.IsDoublesEqual(SetSlope(oElementPair.oElement, faceNormal), 0))
                        {
                            if (oElementPair.WidthVector != null && oElementPair.HeightVector != null)
                            {
                                try
                                {
                                    double rotateAngle = 0;
                                    rotateAngle = CommonOpening.GetFamilyRotateAngle(oElementPair.WidthVector.GetXYZ(), oElementPair.oElement as FamilyInstance);
                                    ParameterUtils.SetParameterValue(oElementPair.oElement, GlobalParametersOpenings.ParameterName_Rotate, rotateAngle);
                                }
                                catch
                                {
                                }
                            }
                            else if (oElementPair.CuttingElement.oElement != null && oElementPair.CuttingElement.oElement is MEPCurve)
                            {
                                MepCurveWHVectors mepWHV = MepCurveWidthHeightVectors.GetMepCurveWHVectors(oElementPair.CuttingElement.oElement as MEPCurve);
                                if (mepWHV != null)
                                {
                                    double rotateAngle = CommonOpening.GetFamilyRotateAngle(mepWHV, oElementPair.oElement as FamilyInstance);
                                    ParameterUtils.SetParameterValue(oElementPair.oElement, GlobalParametersOpenings.ParameterName_Rotate, rotateAngle);
                                }
                            }
                        }
                        else
                        {
                            ElementPairUtils.CorrectRotationForOpeningIfNeeded(oElementPair);
                        }

                        oElementPair.oElement.Document.Regenerate();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        public static double SetSlope(Element element, XYZ faceNormal)
        {
            // Angle between the face normal and vertical, in radians, reduced modulo pi. A flat
            // face gives 0, a downward normal (angle pi) also gives 0, and a 30-degree tilt gives
            // about 0.5236. The value is written to the slope parameter and also returned.
            double tmp = faceNormal.AngleTo(XYZ.BasisZ);
            tmp = Math.Abs(tmp);
            tmp %= Math.PI;

            ParameterUtils.SetParameterValue(element, GlobalParametersOpenings.ParameterName_Slope, tmp);
            return tmp;
        }

        public void AddOpeningInStructuralFraming(UIApplication uiApp)
        {
            // Cutting lines collinear with the beam are skipped. Otherwise the outer entry and
            // exit on the beam are found; with nothing found, or only one point and one face, the
            // line is lengthened by 33 at each end and searched again. Placement needs exactly two
            // points and two faces.
            try
            {
                Line oLine = CuttingElement.LocationLine.GetGeometryLine();

                bool areIntersectingPointsNotRequired = ElementUtils.BeamUtils.CheckLocationLineColinearityWithBeamLocationLine(oLine, HostElement.oElement);

                if (!areIntersectingPointsNotRequired)
                {
                    //Odredim tacke u kojima moje sjeceni stub presjeca vijezba ( linija mozda mora biti prosirena )
                    List<XYZ> intersectingPoints = new List<XYZ>();
                    List<Tuple<Face, Transform>> intersectingFaces = new List<Tuple<Face, Transform>>();
                    BraveNo.ElementUtils.BeamUtils.GetOuterIntersectionDataFromBeam(uiApp,
                        HostElement.oElement, oLine, ref intersectingPoints, ref intersectingFaces);

                    if ((CollectionUtils.IsNullOrEmptyIList(intersectingPoints) && CollectionUtils.IsNullOrEmptyIList(intersectingFaces)) || (intersectingPoints.Count == 1 && intersectingFaces.Count == 1))
                    {
                        oLine = LineUtils.LengthenLine(oLine, 33, 33);
                        BraveNo.ElementUtils.BeamUtils.GetOuterIntersectionDataFromBeam(uiApp, HostElement.oElement,
                            oLine, ref intersectingPoints, ref intersectingFaces);
                    }

                    //na kraju ako imam sve sto mi treba onda mogu da vrsim insertovanje prisloljnog otvora
                    if (intersectingPoints != null && intersectingPoints.Count == 2 && intersectingFaces != null &&
                        intersectingFaces.Count == 2)
                    {
                        AddOpeningInStructuralFraming(uiApp, intersectingPoints, intersectingFaces, false);
                    }
                }
            }
            catch
            {
            }
        }

        private void AddOpeningInStructuralFraming(UIApplication uiApp, List<XYZ> intersectingPoints, List<Tuple<Face, Transform>> intersectingFaces, bool dummyCalulate = false)
        {
            // dummyCalulate set to true computes sizes without creating a new instance and reuses
            // any existing oElement. Exceptions are swallowed.
            try
            {
                XYZ transitionVector = null;
                double object_width = 0;
                double object_height = 0;
                double hostThickness = 0;
                double horizontal_delta =0;
                double horizontal_d = 0;
                double vertical_d = 0;
                PrecalculateInitialDimmensionsData(uiApp, intersectingPoints, intersectingFaces, ref transitionVector, ref object_width, ref object_height, ref hostThickness, ref horizontal_d, ref vertical_d, ref horizontal_delta);

                // For a round cut with a round opening on a skewed or sloped crossing, the width
                // half-size is reset to half the cut's ActualDim1.
                DefineIfRoundOpeningShouldBeReplacedByRectangular(horizontal_delta, vertical_d, ref object_width);
                

                FamilySymbol oFamilySymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(uiApp.ActiveUIDocument.Document, CurrentElementForm);

                if (oFamilySymbol != null)
                {
                    // Placed at the entry point, or at the stored point for exported pairs;
                    // CalculatedInsertPoint records that choice.
                    XYZ insertionPoint = intersectingPoints[0];
                    if (OpeningStatus == OpeningType.Exported)
                    {
                        insertionPoint = InsertedPoint.GetXYZ();
                    }

                    CalculatedInsertPoint = new XYZPoint(insertionPoint);
                    if (!dummyCalulate)
                    {
                        oElement = InsertOpeningFaceBasedOpening(uiApp,
                        intersectingFaces[0].Item1, oFamilySymbol, insertionPoint, transitionVector);
                    }

                    if (oElement != null)
                    {
                        SetOpeningDimmensionsInFraming(object_width, object_height, vertical_d, horizontal_delta, hostThickness);

                        // The instance then moves by the transition vector, from the entry point
                        // toward the projected midpoint of the crossings.
                        CorrectOpeningsPossition(uiApp, transitionVector);
                    }
                }
            }
            catch
            {
            }
        }

        private FamilyInstance InsertOpeningFaceBasedOpening(UIApplication uiApp, Face face, FamilySymbol oFamilySymbol, XYZ insertionPoint, XYZ transitionVector)
        {
            // Chooses the reference the same way as the wall and floor routines. The document is
            // regenerated before returning so callers can read the new instance.
            FamilyInstance result = null;

            XYZ faceNormal = new XYZ(0, 0, 0);
            if (HostElement != null && HostElement.DocInfo != null && HostElement.DocInfo.LinkDocInst != null)
            {
                Reference reference = face.Reference.CreateLinkReference(HostElement.DocInfo.LinkDocInst as RevitLinkInstance);

                insertionPoint = HostElement.DocInfo.OfPointInMainDocument(insertionPoint);
                result = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, reference, insertionPoint, faceNormal, oFamilySymbol);
            }
            else
            {
                Reference reference = face.Reference;
                if (reference == null)
                {
                    result = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, face, insertionPoint, faceNormal, oFamilySymbol);
                }
                else
                {
                    result = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, reference, insertionPoint, faceNormal, oFamilySymbol);
                }
            }

            uiApp.ActiveUIDocument.Document.Regenerate();

            return result;
        }

        /// <summary>
        /// Calculates the initial opening dimensions from the intersection with the beam
        /// </summary>
        /// <param name="uiApp"></param>
        /// <param name="intersectingPoints"></param>
        /// <param name="intersectingFaces"></param>
        /// <param name="transitionVector"></param>
        /// <param name="object_width"></param>
        /// <param name="object_height"></param>
        /// <param name="hostThickness"></param>
        /// <param name="horizontal_d"></param>
        /// <param name="vertical_d"></param>
        /// <param name="horizontal_delta"></param>
        private void PrecalculateInitialDimmensionsData(
            UIApplication uiApp,
            List<XYZ> intersectingPoints, List<Tuple<Face,Transform>> intersectingFaces, ref XYZ transitionVector, ref double object_width,
            ref double object_height, ref double hostThickness, ref double horizontal_d, ref double vertical_d, ref double horizontal_delta)
        {
            // Derives all sizes from the entry and exit points. hostThickness is the distance from
            // the entry point to its projection on bottomFacePlane; the half-sizes come from
            // GetWH, and then the plan spread, vertical spread and skew delta follow. All outputs
            // keep their initial values when a face normal is missing or plane creation fails.
            XYZ spojLine0 = intersectingPoints[0];
            XYZ spojLine1 = intersectingPoints[1];

            XYZ insertionFaceNormal = null;
            XYZ topFaceNormal = null;
            XYZ bottomFaceNormal = null;

            CommonOpening.ExtractTopBottomFacesForPlaneCreation(intersectingFaces, ref insertionFaceNormal, ref topFaceNormal, ref bottomFaceNormal);

            if(topFaceNormal!=null && bottomFaceNormal!=null)
            {
                try
                {
                    Plane topFacePlane = PlaneUtils.NewPlane(bottomFaceNormal, insertionFaceNormal);
                    Plane bottomFacePlane = PlaneUtils.NewPlane(bottomFaceNormal, topFaceNormal);
                    if (bottomFacePlane != null)
                    {
                        // Moramo provjeriti sto je sa linijom koja ne stoji okomito u zid?
                        XYZ spojPoint = ProjectionUtils.PointProjectionOnPlane(bottomFacePlane, intersectingPoints[0]);
                        if (spojPoint != null)
                        {
                            XYZ horizontalSpojPointMiddle = ProjectionUtils.PointProjectionOnPlane(topFacePlane, PointUtils.GetMiddlePoint(spojLine0, spojLine1));
                            // A transition is recorded only when the projected midpoint is more
                            // than 0.001 from the entry point.
                            if (horizontalSpojPointMiddle != null && horizontalSpojPointMiddle.DistanceTo(spojLine0) > 0.001)
                            {
                                transitionVector = horizontalSpojPointMiddle - spojLine0;
                            }

                            hostThickness = spojPoint.DistanceTo(spojLine0);

                            object_height = 0;
                            object_width = 0;
                            DimensionsAndShape.GetWH(this, out object_width, out object_height);

                            // Before the spreads are measured, both points are rotated about the
                            // beam axis by the tilt of the face normal from horizontal.
                            RotatePointsOfIntersectionIfNormalOfPlaneIsRotated(HostElement.oElement, ref spojLine0, ref spojLine1, bottomFaceNormal);

                            //2.) Ako je stvarno zid plošnat ili savinut javit ce mi razlike u x||y osi

                            XYZ hospl0 = new XYZ(spojLine0.X, spojLine0.Y, 0);
                            XYZ hospl1 = new XYZ(spojLine1.X, spojLine1.Y, 0);

                            // Plan distance between entry and exit.
                            horizontal_d = hospl0.DistanceTo(hospl1);

                            hospl0 = new XYZ(0, 0, spojLine0.Z);
                            hospl1 = new XYZ(0, 0, spojLine1.Z);

                            // Vertical rise between entry and exit.
                            vertical_d = hospl0.DistanceTo(hospl1);

                            horizontal_delta = 0;
                            // Skew delta: a plan spread of 0.5 through a thickness of 0.4 gives
                            // sqrt(0.25 − 0.16) = 0.3; anything not beyond the thickness by 0.001
                            // stays 0.
                            if (horizontal_d - hostThickness > 0.001)
                            {
                                horizontal_delta = Math.Sqrt(Math.Pow(horizontal_d, 2) - Math.Pow(hostThickness, 2));
                            }
                        }

                    }
                }
                catch
                {
                }
            }
        }

        private void RotatePointsOfIntersectionIfNormalOfPlaneIsRotated(Element beam, ref XYZ l0, ref XYZ l1, XYZ insertionFaceNormal)
        {
            // The tilt is the angle between the normal and its horizontal part; a normal tilted 10
            // degrees rotates both points 10 degrees about the beam direction through their
            // midpoint. Below 0.0001 radians nothing moves.
            XYZ horizontalNormal = new XYZ(insertionFaceNormal.X, insertionFaceNormal.Y, 0);
            double angle = insertionFaceNormal.AngleTo(horizontalNormal);
            if (angle > 0.0001)
            {
                XYZ middlePoint = PointUtils.GetMiddlePoint(l0, l1);
                XYZ beamVector = BraveNo.ElementUtils.BeamUtils.GetBeamLocationLineVector(beam);
                l0 = TransformUtils.GetPointRotated(l0, middlePoint, beamVector, angle);
                l1 = TransformUtils.GetPointRotated(l1, middlePoint, beamVector, angle);
            }
        }

        private void DefineIfRoundOpeningShouldBeReplacedByRectangular(double horizontal_delta, double vertical_d, ref double object_width)
        {
            if ((horizontal_delta > 0.001 || vertical_d > 0.001))
            {
                if (ElementForm == OpeningShape.Round && CurrentElementForm == OpeningShape.Round)
                {
                    object_width = (Dimentions.ActualDim1 / 2);
                }
            }
        }

        private void SetOpeningDimmensionsInFraming(double object_width, double object_height, double vertical_d, double horizontal_delta, double hostThickness)
        {
            // Rectangle: each half-size is stretched for the skew, with w = half × delta /
            // thickness and stretched = sqrt(half² + w²), and the side is twice that plus the
            // delta. Example: half-width 0.2, delta 0.3, thickness 0.4 give w = 0.15, stretched
            // 0.25, b = 0.8. Height uses the vertical spread the same way when it is above 0.001.
            // Without an instance only InsertedDimentions is filled.
            switch (CurrentElementForm)
            {
                case OpeningShape.Rectangle:
                    {
                        if (ElementForm == OpeningShape.Round)
                        {
                            // A round cut in a rectangular opening uses a square, so the width
                            // takes the height value.
                            object_width = object_height;
                        }

                        double w = object_width * horizontal_delta / hostThickness;
                        double wImpprecise = Math.Sqrt(Math.Pow(object_width, 2) + Math.Pow(w, 2));
                        double hImprecise = 0;
                        double hh = object_height * vertical_d / hostThickness;
                        if (vertical_d > 0.001)
                        {
                            hImprecise = Math.Sqrt(Math.Pow(object_height, 2) + Math.Pow(hh, 2));
                        }
                        else
                        {
                            hImprecise = object_height;
                        }

                        if (oElement != null)
                        {
                            Parameter b = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.b_ParameterName);
                            if (b != null && b.StorageType == StorageType.Double)
                            {
                                if (OpeningStatus == OpeningType.Exported)
                                {
                                    b.Set(InsertedDimentions.Dim2);
                                }
                                else
                                {
                                    double bNew = 0;
                                    bNew = (wImpprecise * 2 + horizontal_delta);

                                    b.Set(bNew);
                                    if (InsertedDimentions == null)
                                    {
                                        InsertedDimentions = new DimensionsInfo();
                                    }

                                    InsertedDimentions.Dim2 = bNew;
                                }
                            }
                        }
                        else
                        {
                            double w1 = 0;
                            w1 = (wImpprecise * 2 + horizontal_delta);


                            if (InsertedDimentions == null)
                            {
                                InsertedDimentions = new DimensionsInfo();
                            }

                            InsertedDimentions.Dim2 = w1;
                        }

                        if (oElement != null)
                        {
                            Parameter h1 =
                                ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.h_ParameterName);
                            if (h1 != null && h1.StorageType == StorageType.Double)
                            {
                                if (OpeningStatus == OpeningType.Exported)
                                {
                                    h1.Set(InsertedDimentions.Dim1);
                                }
                                else
                                {
                                    double hNew = 0;
                                    hNew =
                                        (hImprecise * 2 +
                                                vertical_d);

                                    h1.Set(hNew);
                                    if (InsertedDimentions == null)
                                    {
                                        InsertedDimentions = new DimensionsInfo();
                                    }

                                    InsertedDimentions.Dim1 = hNew;
                                }
                            }
                        }
                        else
                        {
                            double hNew = 0;
                            hNew = (hImprecise * 2 +
                                    vertical_d);


                            if (InsertedDimentions == null)
                            {
                                InsertedDimentions = new DimensionsInfo();
                            }

                            InsertedDimentions.Dim1 = hNew;
                        }

                        break;
                    }
                case OpeningShape.Round:
                    {
                        double w;
                        double h1;
                        // GetWHRecalculated gives the skew-adjusted sizes, and the diameter is the
                        // larger of the two.
                        CommonOpening.GetWHRecalculated(object_width, object_height, horizontal_delta, vertical_d,
                            hostThickness, out h1, out w);
                        if (oElement != null)
                        {
                            Parameter d =
                                ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.D_ParameterName);
                            if (d != null && d.StorageType == StorageType.Double)
                            {
                                if (ElementForm == OpeningShape.Rectangle)
                                {
                                    if (OpeningStatus == OpeningType.Exported)
                                    {
                                        d.Set(InsertedDimentions.Dim1);
                                    }
                                    else
                                    {
                                        double diameter = Math.Max(h1, w);

                                        d.Set(diameter);
                                        if (InsertedDimentions == null)
                                        {
                                            InsertedDimentions = new DimensionsInfo();
                                        }

                                        InsertedDimentions.Dim1 = diameter;
                                    }
                                }
                                else
                                {
                                    double diameter = Math.Max(h1, w);

                                    if (OpeningStatus == OpeningType.Exported)
                                    {
                                        // Exported round cuts keep the larger of the stored
                                        // inserted sizes.
                                        diameter = Math.Max(InsertedDimentions.Dim1, InsertedDimentions.Dim2);
                                    }

                                    d.Set(diameter);
                                    if (InsertedDimentions == null)
                                    {
                                        InsertedDimentions = new DimensionsInfo();
                                    }

                                    InsertedDimentions.Dim1 = diameter;
                                }
                            }
                        }
                        else
                        {
                            // Without an instance, a round cut uses Dimentions.Dim1 directly.
                            double diameter = ElementForm == OpeningShape.Rectangle
                                ? Math.Max(h1, w)
                                : Dimentions.Dim1;

                            if (InsertedDimentions == null)
                            {
                                InsertedDimentions = new DimensionsInfo();
                            }

                            InsertedDimentions.Dim1 = diameter;
                        }

                        break;
                    }
            }

            // Depth is set to the thickness measured across the beam.
            if (oElement != null)
            {
                Parameter depth = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Depth);
                if (depth != null)
                {
                    depth.Set(hostThickness);
                }
            }
        }

        private void AddOpeningInWall(UIApplication uiApp)
        {
            // Uses the same crossing search as floors. Places the opening at the crossings'
            // midpoint, at a single on-line crossing, or at the stored point for exported pairs.
            // It then sizes the opening for the skew and slope of the cut and corrects the depth
            // for partial crossings; a creation failure leaves oElement null.
            List<Face> intersectingFaces = new List<Face>();
            List<XYZ> intersectingPoints = new List<XYZ>();
            FindIntersectionPointAndFaces(uiApp, ref intersectingFaces, ref intersectingPoints);

            if ((intersectingPoints != null && intersectingPoints.Count == 2) || OpeningStatus == OpeningType.Exported)
            {
                double hostThickness = HostObjectUtilities.GetHostThickness(HostElement.oElement);

                XYZ insertionPoint = null;
                // Reads the first face even for exported pairs, so at least one face must have
                // been found.
                Face insertionFace = intersectingFaces[0];
                if (OpeningStatus == OpeningType.Exported)
                {
                    insertionPoint = InsertedPoint.GetXYZ();
                }
                else
                {
                    insertionPoint = (intersectingPoints[0] + intersectingPoints[1]) / 2;
                    FullIntersect = RecalculateInsertionPointAndFaceForNotFullIntersection(intersectingFaces, intersectingPoints, ref insertionPoint, ref insertionFace);
                }

                // The wall sizing reads both intersection points. An exported pair with fewer
                // than two hits is sized as a straight crossing at its stored point.
                if (intersectingPoints == null || intersectingPoints.Count != 2)
                {
                    intersectingPoints = new List<XYZ> { insertionPoint, insertionPoint };
                }
                // Plan distance between entry and exit, equal to the wall thickness for a
                // perpendicular crossing.
                XYZ channel1 = new XYZ(intersectingPoints[0].X, intersectingPoints[0].Y, 0);
                XYZ channel2 = new XYZ(intersectingPoints[1].X, intersectingPoints[1].Y, 0);
                double hConnectDistance = channel1.DistanceTo(channel2);

                // Ovo nesto mnogo komplikovano je za izracunati dobre dimenzije otvora ali zato cu objasniti. 
                // Pristupio im iz 3 koraka

                // Najpre nam treba duzina linije koja ne ide okomito na zid(vertikalno na povrsinu zida)
                double insertOpeningHDistance = 0;
                // A plan distance of 0.5 through a 0.3 wall gives a skew length of 0.4; a
                // perpendicular crossing keeps 0.
                if (hConnectDistance - hostThickness > 0.001)
                {
                    // A2 = (B2 - C2) ^ 0.5
                    // A2 = C1
                    insertOpeningHDistance = Math.Sqrt(Math.Pow(hConnectDistance, 2) - Math.Pow(hostThickness, 2));
                }
                

                XYZ elementChannel1 = new XYZ(0, 0, intersectingPoints[0].Z);
                channel2 = new XYZ(0, 0, intersectingPoints[1].Z);

                // Vertical rise between entry and exit, 0 for a horizontal cut.
                double vDistance = elementChannel1.DistanceTo(channel2);

                // Nakon dobivene duzine sad ocemo znati dimenzije da bi 
                double object_width = 0;
                double object_height = 0;
                DimensionsAndShape.GetWH(this, out object_width, out object_height);


                FamilySymbol oFamilySymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(uiApp.ActiveUIDocument.Document, CurrentElementForm);

                if (oFamilySymbol == null)
                {
                    return;
                }

                CalculatedInsertPoint = new XYZPoint(insertionPoint);
                XYZ normal_insertVector = new XYZ(0, 0, 0);
                // Normal of the insertion face, kept for the depth correction after placement.
                XYZ faceNormalIns = FaceUtils.GetNormal(insertionFace);
                // otvaranje otvora
                try
                {
                    // Linked hosts need a link reference and a point in main-document coordinates.
                    if (HostElement != null && HostElement.DocInfo != null && HostElement.DocInfo.LinkDocInst != null)
                    {
                        Reference facerefWithLink = insertionFace.Reference.CreateLinkReference(HostElement.DocInfo.LinkDocInst as RevitLinkInstance);

                        insertionPoint = HostElement.DocInfo.OfPointInMainDocument(insertionPoint);
                        oElement = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, facerefWithLink, insertionPoint, normal_insertVector, oFamilySymbol);
                    }
                    else
                    {
                        oElement = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, insertionFace, insertionPoint, normal_insertVector, oFamilySymbol);
                    }
                }
                catch
                {
                    oElement = null;
                }

                if (oElement != null)
                {
                    DocumentRefreshUtils.RegenerateDocument(uiApp);

                    SetOpeningDimmensionsAndParametersInWall(oElement as FamilyInstance, object_width,
                        object_height, insertOpeningHDistance, vDistance, hostThickness);
                    CalculateAndSetDepthForNotFullInterference(insertionPoint, faceNormalIns);
                }
            }
        }

        private void CalculateAndSetDepthForNotFullInterference(XYZ insertionPoint, XYZ insertionFaceNormal)
        {
            // Applies only to partial crossings by beam cutting elements with known vectors. Nine
            // cross-section points (centre, edge midpoints, corners) are built where the cutting
            // line is nearest the insertion point. Points in front of the insertion face plane are
            // dropped, and the depth becomes the largest distance from that plane; a deepest
            // corner 0.35 behind the face gives a depth of 0.35.
            if (!FullIntersect && CuttingElement.ElementCategory == ElementCategory.Beams && HeightVector != null && WidthVector != null)
            {
                XYZ baseOnCurve = PointUtils.GetNearestPoint(CuttingElement.LocationLine.GetGeometryLine(), insertionPoint);
                if (baseOnCurve != null)
                {
                    XYZ b = PointUtils.OffsetPoint(baseOnCurve, Dimentions.Dim1 / 2, HeightVector.GetXYZ());
                    XYZ c = PointUtils.OffsetPoint(baseOnCurve, Dimentions.Dim1 / 2, HeightVector.GetXYZ().Negate());
                    XYZ v1 = PointUtils.OffsetPoint(baseOnCurve, Dimentions.Dim2 / 2, WidthVector.GetXYZ());
                    XYZ v2 = PointUtils.OffsetPoint(baseOnCurve, Dimentions.Dim2 / 2, WidthVector.GetXYZ().Negate());
                    XYZ v3 = PointUtils.OffsetPoint(b, Dimentions.Dim2 / 2, WidthVector.GetXYZ());
                    XYZ v4 = PointUtils.OffsetPoint(b, Dimentions.Dim2 / 2, WidthVector.GetXYZ().Negate());
                    XYZ v5 = PointUtils.OffsetPoint(c, Dimentions.Dim2 / 2, WidthVector.GetXYZ());
                    XYZ v6 = PointUtils.OffsetPoint(c, Dimentions.Dim2 / 2, WidthVector.GetXYZ().Negate());
                    List<XYZ> allPoints = new List<XYZ>() { baseOnCurve, b, c, v1, v2, v3, v4, v5, v6 };

                    Plane plane = PlaneUtils.NewPlane(insertionFaceNormal, insertionPoint);
                    // Tolerance of 0.017 so points lying on the face are also dropped.
                    allPoints.RemoveAll(x => PlaneUtils.IsPointInFrontOfPlaneByNormal(x, plane, true, 0.017));
                    if (!CollectionUtils.IsNullOrEmptyIList(allPoints))
                    {
                        double maxD = double.MinValue;
                        foreach (XYZ point in allPoints)
                        {
                            double distance = point.DistanceTo(ProjectionUtils.PointProjectionOnPlane(plane, point));
                            if (DoubleUtilities.IsMoreOrEqual(distance, maxD))
                            {
                                maxD = distance;
                            }
                        }

                        // A zero distance leaves the depth from sizing unchanged.
                        if (maxD > 0)
                        {

                            Parameter depthParam = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Depth);
                            if (depthParam != null)
                            {
                                depthParam.Set(maxD);
                            }
                        }

                    }
                }
            }
        }

        //Find Faces and Points
        private bool RecalculateInsertionPointAndFaceForNotFullIntersection(List<Face> intersectingFaces, List<XYZ> intersectingPoints, ref XYZ insertionPoint, ref Face insertionFace)
        {
            // If some but not all crossings lie on the cutting line, the cut is treated as a
            // partial crossing. The on-line crossing becomes the insertion point, the face
            // containing it becomes the insertion face, and false is returned. With all or none on
            // the line, the inputs stay and true is returned.
            Line oLine = CuttingElement.LocationLine.GetGeometryLine();
            if (!intersectingPoints.All(p => CurveUtils.IsOnCurve(oLine, p, 0.001)) &&
                intersectingPoints.Any(p => CurveUtils.IsOnCurve(oLine, p, 0.001)))
            {
                XYZ insertionPointTmp = CurveUtils.IsOnCurve(oLine, intersectingPoints[0], 0.001)
                    ? intersectingPoints[0]
                    : intersectingPoints[1];
                // Find may return null when no face plane contains the point.
                Face insertFaceTmp =intersectingFaces.Find(x => PlaneUtils.IsPointOnPlane(insertionPointTmp, PlaneUtils.GetPlane(x)));
                insertionPoint = insertionPointTmp;
                insertionFace = insertFaceTmp;
                return false;
            }

            return true;
        }

        public void SetOpeningDimmensionsAndParametersInWall(FamilyInstance oFamilyInstance, double object_width, double object_height, double horizontal_delta, double vertical_d, double hostThickness)
        {
            // Same stretching rule as in framing: side = 2 × sqrt(half² + (half × skew /
            // thickness)²) + skew. Example: half-width 0.25, skew 0.4, thickness 0.3 give 0.4167
            // and b ≈ 1.233. Height uses the vertical rise when it is above 0.01, or for exported
            // pairs. Round takes the larger recalculated size. Depth is set to the wall thickness,
            // and errors are swallowed.
            try
            {
                switch (CurrentElementForm)
                {
                    case OpeningShape.Rectangle:
                        {
                            // A round cut in a rectangular opening uses a square, so the width
                            // takes the height value.
                            if (ElementForm == OpeningShape.Round)
                            {
                                object_width = object_height;
                            }

                            double w = object_width * horizontal_delta / hostThickness;
                            double wImpprecise = Math.Sqrt(Math.Pow(object_width, 2) + Math.Pow(w, 2));
                            double hImprecise = 0;
                            double hh = object_height * vertical_d / hostThickness;
                            if (vertical_d > 0.01 || OpeningStatus == OpeningType.Exported)
                            {
                                hImprecise = Math.Sqrt(Math.Pow(object_height, 2) + Math.Pow(hh, 2));
                            }
                            else
                            {
                                hImprecise = object_height;
                            }

                            Parameter b = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.b_ParameterName);
                            if (b != null && b.StorageType == StorageType.Double)
                            {
                                if (OpeningStatus == OpeningType.Exported)
                                {
                                    b.Set(InsertedDimentions.Dim2);
                                }
                                else
                                {
                                    double bDouble = 0;
                                    bDouble = (wImpprecise * 2 + horizontal_delta);

                                    b.Set(bDouble);
                                    if (InsertedDimentions == null)
                                    {
                                        InsertedDimentions = new DimensionsInfo();
                                    }

                                    InsertedDimentions.Dim2 = bDouble;
                                }
                            }

                            Parameter h = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.h_ParameterName);
                            if (h != null)
                            {
                                if (OpeningStatus == OpeningType.Exported)
                                {
                                    h.Set(InsertedDimentions.Dim1);
                                }
                                else if (h.StorageType == StorageType.Double)
                                {
                                    double hDouble2 = 0;
                                    hDouble2 =
                                    (hImprecise * 2 +
                                            vertical_d);

                                    h.Set(hDouble2);
                                    if (InsertedDimentions == null)
                                    {
                                        InsertedDimentions = new DimensionsInfo();
                                    }

                                    InsertedDimentions.Dim1 = hDouble2;
                                }
                            }
                            break;
                        }
                    case OpeningShape.Round:
                        {
                            Parameter D = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.D_ParameterName);
                            if (D != null && D.StorageType == StorageType.Double)
                            {
                                if (OpeningStatus == OpeningType.Exported)
                                {
                                    D.Set(InsertedDimentions.Dim1);
                                }
                                else
                                {
                                    double DDouble = 0;
                                    double widthRecalculated;
                                    double heightRecalculated;
                                    // Recalculated height and width for the skewed and sloped
                                    // crossing; the larger becomes the diameter.
                                    DimensionsAndShape.GetWHRecalculated(object_width, object_height,  horizontal_delta, vertical_d, hostThickness, out heightRecalculated, out widthRecalculated);
                                    DDouble = Math.Max(heightRecalculated, widthRecalculated);

                                    D.Set(DDouble);
                                    if (InsertedDimentions == null)
                                    {
                                        InsertedDimentions = new DimensionsInfo();
                                    }

                                    InsertedDimentions.Dim1 = DDouble;
                                }
                            }

                            break;
                        }
                }

                Parameter depth = ParameterUtils.GetMultiLanguageParameter(oFamilyInstance, GlobalParametersOpenings.ParameterName_Depth);
                if (depth != null)
                {
                    depth.Set(hostThickness);
                }
            }
            catch
            {
            }
        }

        public static bool IsWindowDoor(ElementInfoCS elementInfo)
        {
            // Null-safe wrapper; any exception returns false.
            try
            {
                if (elementInfo != null && elementInfo.Element != null)
                {
                    return IsWindowDoor(elementInfo.Element);
                }
            }
            catch
            {
            }

            return false;
        }

        //Measuring
        public static bool IsWindowDoor(Element element)
        {
            try
            {
                if (element != null && element.Category != null && GlobalParametersOpenings.StructuralOpeningCategories.Contains(element.Category.Id.IntegerValue))
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

		public void FindStructuralChanges(CutDocumentManager docManager)
        {
            // Add, Delete and DeletedLinkedFileInstance are kept; any other state is replaced by a
            // fresh structural check.
            if (docManager != null && PairStateType != ElementChangeType.Add && PairStateType != ElementChangeType.Delete && PairStateType != ElementChangeType.DeletedLinkedFileInstance)
            {
                PairStateType = DefineStructuralChange(docManager);
            }
        }

        public ElementChangeType DefineStructuralChange(CutDocumentManager docManager)
        {
            // Joined: all cutting elements gone gives Delete; some gone marks each member and
            // gives Unjoin; all present gives Unjoin on a host, size or location change. Single: a
            // missing link instance or cutting element gives DeletedLinkedFileInstance or
            // DeletedLinkedWindow. Otherwise the size, host and position checks combine into
            // ChangeDimension, ChangeHost, ChangePosition or ChangePositionSize, and a missing
            // host becomes ChangeHost or Delete depending on whether a valid wall exists.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    if (IsJoined)
                    {
                        if (SubElementPairs.All(x => x.CuttingElement.oElement == null))
                        {
                            return ElementChangeType.Delete;
                        }
                        else if (SubElementPairs.Any(x => x.CuttingElement.oElement == null))
                        {
                            foreach (ElementPair pair in SubElementPairs)
                            {
                                Instance cuttingElementDocumentInstance = null;
                                // A member with a link GUID whose link instance is gone is marked
                                // DeletedLinkedFileInstance before the plain Delete test.
                                if (!string.IsNullOrWhiteSpace(pair.CuttingElement.LinkedDocInstancesGUID))
                                {
                                    cuttingElementDocumentInstance =
                                        docManager.GetRVTInstanceForCuttingElement(pair) as Instance;
                                }
                                if (!string.IsNullOrWhiteSpace(pair.CuttingElement.LinkedDocInstancesGUID) && cuttingElementDocumentInstance == null)
                                {
                                    pair.PairStateType = ElementChangeType.DeletedLinkedFileInstance;
                                }
                                else if (pair.CuttingElement.oElement == null)
                                {
                                    pair.PairStateType = ElementChangeType.Delete;
                                }
                                else
                                {
                                    pair.PairStateType = ElementChangeType.Add;
                                }
                            }

                            return ElementChangeType.Unjoin;
                        }
                        else
                        {
                            ElementInfoCS hostData = ElementInfoCS.GetHostData(oElement);
                            // Host UniqueIds are compared lower-cased.
                            if (hostData != null && hostData.HostElement != null && HostElement.oElement != null && hostData.HostElement.UniqueId.ToLower() != HostElement.oElement.UniqueId.ToLower())
                            {
                                return ElementChangeType.Unjoin;
                            }

                            // Member checks run only when the host has a location curve; otherwise
                            // the joined opening is reported unchanged.
                            LocationCurve wOpeningHostLocationCurve = LocationUtils.GetLocationCurve(HostElement.oElement);
                            if (wOpeningHostLocationCurve != null)
                            {
                                foreach (ElementPair pair in SubElementPairs)
                                {
                                    double width = 0;
                                    double heigth = 0;
                                    StructuralOpeningUtils.GetDimensions(pair.CuttingElement.oElement, ref width, ref heigth,
                                        pair.CuttingElement.oElement.Document, true);
                                    // A member whose size differs from its inserted size by more
                                    // than 0.001 unjoins the opening.
                                    if (!DoubleUtilities.IsDoublesEqual(width, pair.InsertedDimentions?.Dim2 ?? 0, 0.001) || !DoubleUtilities.IsDoublesEqual(heigth, pair.InsertedDimentions?.Dim1 ?? 0, 0.001))
                                    {
                                        return ElementChangeType.Unjoin;
                                    }

                                    Instance cuttingElementDocumentInstance = null;
                                    if (!string.IsNullOrWhiteSpace(pair.CuttingElement.LinkedDocInstancesGUID))
                                    {
                                        cuttingElementDocumentInstance = docManager.GetRVTInstanceForCuttingElement(pair) as Instance;
                                    }

                                    XYZ orginalLocation = LocationUtils.GetLocationPointPoint(pair.CuttingElement.oElement);
                                    // Linked cutting elements are converted into the main document
                                    // through the link instance's transform.
                                    XYZ originalLocationLinkedFile = cuttingElementDocumentInstance == null ? orginalLocation : cuttingElementDocumentInstance.GetTransform().OfPoint(orginalLocation);

                                    IntersectionResult ir = wOpeningHostLocationCurve.Curve.Project(originalLocationLinkedFile);
                                    if (ir != null && ir.XYZPoint != null)
                                    {
                                        // A failed projection onto the wall curve, or a location
                                        // that moved from InsertedPoint by more than 0.0001,
                                        // unjoins the opening.
                                        if (!PointUtils.IsTwoPointsEqualByDoubleComparison(originalLocationLinkedFile, pair.InsertedPoint.XYZ, 0.0001))
                                        {
                                            return ElementChangeType.Unjoin;
                                        }
                                    }
                                    else
                                    {
                                        return ElementChangeType.Unjoin;
                                    }
                                }
                            }
                        }

                        return ElementChangeType.None;
                    }
                    else
                    {
                        Instance cuttingElementDocumentInstance = null;
                        if (!string.IsNullOrWhiteSpace(CuttingElement.LinkedDocInstancesGUID))
                        {
                            cuttingElementDocumentInstance = docManager.GetRVTInstanceForCuttingElement(this) as Instance;
                            if (cuttingElementDocumentInstance == null)
                            {
                                return ElementChangeType.DeletedLinkedFileInstance;
                            }
                        }

                        if (CuttingElement.oElement == null)
                        {
                            return ElementChangeType.DeletedLinkedWindow;
                        }
                        else
                        {
						    //compare dimensiont
                            if (!StructuralOpeningUtils.CheckIfExistsGoodOpening(CuttingElement.oElement,
                                    new List<Element> { oElement }))
                            {
                                changeType = ElementChangeType.ChangeDimension;
                            }

                            // With a live host the host and position checks run; without one, a
                            // valid wall found elsewhere means ChangeHost.
                            if (HostElement.oElement != null)
                            {
                                ElementInfoCS hostData = ElementInfoCS.GetHostData(oElement);
                                if (hostData != null && hostData.HostElement != null &&
                                    HostElement.oElement != null && hostData.HostElement.UniqueId.ToLower() != HostElement.oElement.UniqueId.ToLower())
                                {
                                    changeType = ElementChangeType.ChangeHost;
                                }
                                else
                                {
                                    // compare location
                                    XYZ orginalLocation = LocationUtils.GetLocationPointPoint(CuttingElement.oElement);
                                    XYZ originalLocationLinkedFile = cuttingElementDocumentInstance == null ? orginalLocation : cuttingElementDocumentInstance.GetTransform().OfPoint(orginalLocation);
                                    XYZ hostVector;
                                    if (!StructuralOpeningUtils.IsValidPosition(oElement, originalLocationLinkedFile,
                                            HostElement.oElement as Wall, out hostVector))
                                    {
                                        // A size change plus an invalid position combine into
                                        // ChangePositionSize.
                                        if (changeType == ElementChangeType.ChangeDimension)
                                        {
                                            changeType = ElementChangeType.ChangePositionSize;
                                        }
                                        else
                                        {
                                            changeType = ElementChangeType.ChangePosition;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (
                                    !CollectionUtils.IsNullOrEmptyIList(
                                        BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair.ModelDataAnalyzerOld.FindValidWallsForCuttingWindow(docManager.CurrentProjectDocument,
                                            CuttingElement.oElement, cuttingElementDocumentInstance,
                                            null)
                                    ))
                                {
                                    changeType = ElementChangeType.ChangeHost;
                                }
                                else
                                {
                                    changeType = ElementChangeType.Delete;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return changeType;
        }

        /// <summary>
        /// Inserts or updates the structural opening
        /// </summary>
        /// <param name="mda"></param>
        /// <param name="openingFs"></param>
        /// <param name="changeResult"></param>
        /// <returns></returns>
        public bool InsertUpdateStructuralOpening(ModelDataAnalyzerOld mda, FamilySymbol openingFs, ref ElementChangeTypeResult changeResult)
        {
            // Add places a new opening only when the family's category matches the cutting
            // element's category; if that check throws, it is ignored. On success the ids are
            // stored and the state becomes None. Any other state except None and INVALID goes to
            // UpdateStructuralPair and returns true as Updated.
            if (mda != null && mda.DocManager != null && PairStateType != ElementChangeType.None)
            {
                switch (PairStateType)
                {
                    case ElementChangeType.INVALID:
                    case ElementChangeType.None:
                        return false;
                    case ElementChangeType.Add:
                        {
                            try
                            {
                                if (openingFs != null && openingFs.Category.Id.IntegerValue != CuttingElement.Category.Id)
                                {
                                    return false;
                                }
                            }
                            catch
                            {
                            }

                            AddStructuralOpening(mda, openingFs);
                            if (oElement != null)
                            {
                                PairStateType = ElementChangeType.None;
                                changeResult = ElementChangeTypeResult.Inserted;
                                GUID = oElement.UniqueId;
                                FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(oElement, true);
                                Id = oElement.Id.IntegerValue;
                                return true;
                            }

                            // Placement failure returns false with the state still Add.
                            break;
                        }
                    default:
                        {
                            UpdateStructuralPair(mda);
                            changeResult = ElementChangeTypeResult.Updated;
                            return true;
                        }
                }
            }

            return false;
        }

        public void AddStructuralOpening(ModelDataAnalyzerOld mda, FamilySymbol openingFs)
        {
            // Exceptions are swallowed, and oElement keeps the result of InsertStructuralOpening,
            // which may be null.
            try
            {
                if (openingFs != null)
                {
                    string lastSymbol = "";
                    oElement = InsertStructuralOpening(mda, openingFs, ref lastSymbol);
                }
            }
            catch
            {
            }
        }

        public FamilyInstance InsertStructuralOpening(ModelDataAnalyzerOld mda, FamilySymbol openingFs, ref string lastSymbol)
        {
            // Finds walls the cutting element can cut (through its link instance if linked) and
            // keeps only the stored host. For each one it places a symbol sized to the cutting
            // element inside a sub-transaction, sets the size parameters and records InsertedPoint
            // and InsertedDimentions. With several matching walls, the last instance created is
            // returned.
            FamilyInstance newOpening = null;
            if (openingFs != null)
            {
                try
                {
                    Instance cuttingElementDocumentInstance = null;
                    if (!string.IsNullOrWhiteSpace(CuttingElement.LinkedDocInstancesGUID))
                    {
                        cuttingElementDocumentInstance = mda.DocManager.GetRVTInstanceForCuttingElement(this) as Instance;
                        if (cuttingElementDocumentInstance == null)
                        {
                            return null;
                        }
                    }

                    List<PointAndElement> foundHosts = ModelDataAnalyzerOld.FindValidWallsForCuttingWindow(mda.DocManager.CurrentProjectDocument,
                                            CuttingElement.oElement, cuttingElementDocumentInstance,
                                            mda.StructuralOpeningsInsertionConfig.InsertionSettings);
                    // Only walls whose lower-cased UniqueId equals the stored host GUID remain.
                    foundHosts?.RemoveAll(x => x.Element.UniqueId.ToLower() != HostElement.GUID);
                    if (!CollectionUtils.IsNullOrEmptyIList(foundHosts))
                    {
                        foreach (PointAndElement item in foundHosts)
                        {
                            try
                            {
                                // X and Y come from the found point and Z from the point stored in
                                // AdditionalData.
                                XYZ yZ = new XYZ(item.Point.X, item.Point.Y, (item.AdditionalData as XYZ).Z);

                                double width = 1;
                                double heigth = 1;

                                // Chooses or creates a symbol matching the cutting element's size
                                // and returns the width and height through the ref arguments.
                                FamilySymbol famResult = GetOpeningSymbol(mda.DocManager.CurrentProjectDocument, CuttingElement.oElement, openingFs, ref lastSymbol, ref width, ref heigth);
                                if (famResult != null)
                                {
                                    try
                                    {
                                        SubTransaction tmpTrans = new SubTransaction(mda.DocManager.CurrentProjectDocument);
                                        tmpTrans.Start();
                                        try
                                        {
                                            newOpening = CreateFamilyInstanceUtils.NewFamilyInstance(mda.DocManager.CurrentProjectDocument, yZ, famResult, item.Element, LevelUtils.Level(item.Element), StructuralType.NonStructural);

                                            try
                                            {
                                                TransformationUtils.MoveElement(newOpening, XYZ.Zero, true);
                                                (newOpening.Location as LocationPoint).Point = yZ;
                                                tmpTrans.Commit();
                                            }
                                            catch
                                            {
                                                tmpTrans.RollBack();
                                            }
                                        }
                                        catch
                                        {
                                            if (tmpTrans.GetStatus() == TransactionStatus.Started)
                                            {
                                                tmpTrans.RollBack();
                                            }
                                        }

                                        if (newOpening != null)
                                        {
                                            try
                                            {
                                                TransformationUtils.MoveElement(newOpening, XYZ.Zero, true);
                                                mda.DocManager.RegenerateDocument();
                                                // The two flips cancel each other out before
                                                // FlipFacingIfNeeded decides the final facing
                                                // against the wall.
                                                newOpening.flipFacing();
                                                newOpening.flipFacing();
                                                StructuralOpeningUtils.FlipFacingIfNeeded(newOpening, item.Element as Wall);

                                            }
                                            catch
                                            {
                                            }

                                            // Both the nominal and the rough height and width
                                            // parameters get the cutting element's size.
                                            ParameterUtils.SetParameterValue(newOpening, BuiltInParameter.FAMILY_HEIGHT_PARAM, heigth);
                                            ParameterUtils.SetParameterValue(newOpening, BuiltInParameter.FAMILY_WIDTH_PARAM, width);
                                            ParameterUtils.SetParameterValue(newOpening, BuiltInParameter.FAMILY_ROUGH_HEIGHT_PARAM, heigth);
                                            ParameterUtils.SetParameterValue(newOpening, BuiltInParameter.FAMILY_ROUGH_WIDTH_PARAM, width);
                                            // InsertedPoint stores the point from AdditionalData,
                                            // and later position checks compare against it.
                                            InsertedPoint = new XYZPoint(item.AdditionalData as XYZ);
                                            InsertedDimentions = new DimensionsInfo()
                                            {
                                                Dim1 = heigth,
                                                Dim2 = width
                                            };

                                            try
                                            {
                                                TransformationUtils.MoveElement(newOpening, XYZ.Zero, true);
                                            }
                                            catch
                                            {

                                            }


                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                            }
                            catch
                            {
                            }


                        }
                    }

                }
                catch (Exception)
                {

                }
            }

            return newOpening;
        }

        public static FamilySymbol GetOpeningSymbol(Document doc, Element existingOpening, FamilySymbol openingFs, ref string lastSymbol, ref double width, ref double heigth)
        {
            // Reads the existing element's width and height, with 1 as the default. A symbol whose
            // size is not a type parameter is used as it is, as is one that already matches;
            // otherwise a sibling type with these sizes is searched for, and failing that a new
            // type is created.
            width = 1;
            heigth = 1;
            StructuralOpeningUtils.GetDimensions(existingOpening, ref width, ref heigth, existingOpening.Document, true);

            FamilySymbol resultSymbol = null;

            if (!StructuralOpeningUtils.IsDimensionsTypeParam(openingFs))
            {
                resultSymbol = openingFs;
            }
            else if (StructuralOpeningUtils.IsDimensionsEqual(openingFs, existingOpening))
            {
                resultSymbol = openingFs;
            }
            else
            {
                resultSymbol = StructuralOpeningUtils.FindFamilySymbolInFamily(openingFs.Family, width, heigth, doc);
            }

            if (resultSymbol == null)
            {
                resultSymbol = StructuralOpeningUtils.CreateNewType(doc, openingFs, null,
                    ref lastSymbol, existingOpening, width, heigth);
            }

            return resultSymbol;
        }

        public static FamilySymbol GetOpeningSymbol(Document doc, FamilySymbol openingFs, double width, double heigth)
        {
            // Same choice for explicit sizes, using the API-based sibling search and a
            // predefined-size type when nothing fits; it returns whatever creation leaves in
            // resultSymbol.
            FamilySymbol resultSymbol = null;

            if (!StructuralOpeningUtils.IsDimensionsTypeParam(openingFs))
            {
                resultSymbol = openingFs;
            }
            else
            {
                double currentWidth=0;
                double currentHeigth = 0;
                StructuralOpeningUtils.GetDimensionsSymbolDimensions(openingFs, ref currentWidth, ref currentHeigth);
                if (DoubleUtilities.IsDoublesEqual(width, currentWidth) && DoubleUtilities.IsDoublesEqual(heigth,currentHeigth))
                {
                    resultSymbol = openingFs;
                }
                else
                {
                    resultSymbol = StructuralOpeningUtils.FindFamilySymbolInFamilyByApi(openingFs.Family, width, heigth, doc);
                }
            }

            if (resultSymbol == null)
            {
               StructuralOpeningUtils.CreateNewTypeOfPredefinedWH(doc, openingFs, width, heigth, ref resultSymbol);
            }

            return resultSymbol;
        }

        public void CalculateAndSetBottomOffset(Element opening)
        {
            // Sets the opening's "Bottom Offset" to the height of its location point above the
            // wall's base curve, measured at the curve midpoint's Z. A wall base at 0 and an
            // opening at 1.2 give 1.2. Nothing is written when the base is not below the opening.
            if (opening != null)
            {
                XYZ opLocationPoint = LocationUtils.GetLocationPointPoint(opening);
                if (opLocationPoint != null)
                {
                    Parameter paramBottomOffset = ParameterUtils.GetMultiLanguageParameter(opening, "Bottom Offset");
                    if (paramBottomOffset != null)
                    {
                        Curve wallLocationCurve = WallUtilities.GetLocationCurveByBaseOffset(HostElement.oElement as Wall);
                        if (wallLocationCurve != null)
                        {
                            XYZ wallLocationPointAtOpeningLPPosition = CurveUtils.GetMiddlePointOfCurve(wallLocationCurve);
                            if (wallLocationPointAtOpeningLPPosition != null && wallLocationPointAtOpeningLPPosition.Z < opLocationPoint.Z)
                            {
                                wallLocationPointAtOpeningLPPosition = new XYZ(opLocationPoint.X, opLocationPoint.Y, wallLocationPointAtOpeningLPPosition.Z);
                                ParameterUtils.SetParameterValue(paramBottomOffset, wallLocationPointAtOpeningLPPosition.DistanceTo(opLocationPoint));
                            }
                        }
                    }
                }
            }
        }

        private void UpdateStructuralPair(ModelDataAnalyzerOld mda)
        {
            // Deletes the opening when the cutting element is gone or the state asks for deletion,
            // and leaves the state at Delete. Otherwise it repairs the position, size or host.
            if (CuttingElement.oElement == null || PairStateType == ElementChangeType.Delete || PairStateType == ElementChangeType.DeletedLinkedWindow || PairStateType == ElementChangeType.DeletedLinkedFileInstance)
            {
                DocumentUtils.DeleteElement(oElement);
                PairStateType = ElementChangeType.Delete;
            }
            else
            {
                UpdateStructuralOpening(mda);
            }
        }

        private void UpdateStructuralOpening(ModelDataAnalyzerOld mda)
        {
            try
            {
                // The state is not reset here, whatever the branch does.
                ElementChangeType changeType = PairStateType;
                switch (changeType)
                {
                    case ElementChangeType.ChangePosition:
                        FixPosition(mda.DocManager);
                        break;
                    case ElementChangeType.ChangeDimension:
                        FixDimension(oElement, CuttingElement.oElement);
                        break;
                    case ElementChangeType.ChangePositionSize:
                        FixDimension(oElement, CuttingElement.oElement);
                        FixPosition(mda.DocManager);
                        break;
                    case ElementChangeType.ChangeHost:
                        // ChangeHost deletes the opening and places a new one of the same symbol
                        // against the found wall. The ids and host wrapper are then refreshed from
                        // the new instance.
                        FamilySymbol openingFs = (oElement as FamilyInstance).Symbol;
                        if (openingFs != null)
                        {
                            DocumentUtils.DeleteElement(oElement);
                            oElement = null;
                            try
                            {
                                string lastSymbol = "";
                                oElement = InsertStructuralOpening(mda, openingFs, ref lastSymbol);
                                if (oElement != null)
                                {
                                    GUID = oElement.UniqueId;
                                    FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(oElement, true);
                                    Id = oElement.Id.IntegerValue;

                                    ElementInfoCS hostData = ElementInfoCS.GetHostData(oElement);
                                    if (hostData != null && hostData.HostElement != null && HostElement.oElement != null)
                                    {
                                        HostElement = new HostElement(hostData.HostElement, HostElement.DocInfo);
                                        HostElement.PairGuid = PairGuid;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }

                        break;
                }
            }
            catch
            {
            }
        }

        private bool FixPosition(CutDocumentManager cutDocumentManager)
        {
            // Checks whether the opening sits validly over the cutting element's location in the
            // host wall, converting that location through the link transform when linked. If not,
            // the opening is moved by the correction vector. A missing link instance sets
            // DeletedLinkedFileInstance, but the check still runs with the untransformed point.
            bool wasMoved = false;
            try
            {
                Instance cuttingElementDocumentInstance = null;
                if (!string.IsNullOrWhiteSpace(CuttingElement.LinkedDocInstancesGUID))
                {
                    cuttingElementDocumentInstance = cutDocumentManager.GetRVTInstanceForCuttingElement(this) as Instance;
                    if (cuttingElementDocumentInstance == null)
                    {
                        PairStateType = ElementChangeType.DeletedLinkedFileInstance;
                    }
                }

                XYZ orginalLocation = LocationUtils.GetLocationPointPoint(CuttingElement.oElement);
                XYZ originalLocationLinkedFile = cuttingElementDocumentInstance == null ? orginalLocation : cuttingElementDocumentInstance.GetTransform().OfPoint(orginalLocation);
                XYZ hostVector;
                if (!StructuralOpeningUtils.IsValidPosition(oElement, originalLocationLinkedFile, HostElement.oElement as Wall, out hostVector))
                {
                    if (TransformationUtils.MoveElement(oElement, hostVector, true))
                    {
                        wasMoved = true;
                    }
                }
            }
            catch
            {
            }

            return wasMoved;
        }

        private bool FixDimension(Element opening, Element window)
        {
            // Reads the cutting element's size and the opening's size, both in the opening's
            // document.
            double wW = 0;
            double wH = 0;
            StructuralOpeningUtils.GetDimensions(window, ref wW, ref wH, opening.Document, true);

            double oW = 0;
            double oH = 0;
            StructuralOpeningUtils.GetDimensions(opening, ref oW, ref oH, opening.Document, true);

            FamilySymbol openingFs = null;

            // When the size is an instance parameter, the cutting element's height and width are
            // written into the nominal and rough parameters. Success means at least one height
            // write and at least one width write took effect.
            if (!StructuralOpeningUtils.IsDimensionsTypeParam((opening as FamilyInstance).Symbol))
            {
                openingFs = (opening as FamilyInstance).Symbol;

                bool used1 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.FAMILY_HEIGHT_PARAM, wH);
                bool used2 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.FAMILY_WIDTH_PARAM, wW);

                bool used3 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.FAMILY_ROUGH_HEIGHT_PARAM, wH);
                bool used4 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.FAMILY_ROUGH_WIDTH_PARAM, wW);

                bool used5 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.FAMILY_HEIGHT_PARAM, wH);
                bool used6 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.FAMILY_WIDTH_PARAM, wW);

                return (used1 | used3 | used5) && (used2 | used4 | used6);
            }

            // Equal sizes need no new type.
            if (DoubleUtilities.IsDoublesEqual(wW, oW) && DoubleUtilities.IsDoublesEqual(wH, oH))
            {
                return true;
            }

            // Otherwise a type of matching size is searched for in the same family and created if
            // none exists, then assigned; false is returned if no type was found or the change
            // threw.
            openingFs = StructuralOpeningUtils.FindFamilySymbolInFamily((opening as FamilyInstance).Symbol.Family, wW,
                wH, opening.Document);
            if (openingFs == null)
            {
                string lastSymbol = "";
                openingFs = StructuralOpeningUtils.CreateNewType(opening.Document, (opening as FamilyInstance)?.Symbol,
                    null, ref lastSymbol, window, wW, wH);
            }

            if (openingFs != null)
            {
                try
                {
                    opening.Document.Regenerate();
                    opening.ChangeTypeId(openingFs.Id);
                    return true;
                }
                catch
                {

                }
            }

            return false;
        }
        #endregion
    }
}
