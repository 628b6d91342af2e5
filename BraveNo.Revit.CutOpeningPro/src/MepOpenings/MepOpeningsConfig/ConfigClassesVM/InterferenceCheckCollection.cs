/*
 * Holds the ordered list of size-range rows (From, To, Insulation) that decides which row applies
 * to a crossing element, and edits that list from the UI. Every edit copies the rows into a List,
 * changes the copy, and assigns a new collection through the Interferences setter, which moves the
 * ItemPropertyChanged subscription to the new collection. A changed To on any row re-runs
 * ProcessToFromRanges over the whole list. CheckForFullInterference matches an element's
 * dimensions and insulation against the rows and, in Preview, adds or stretches flagged rows when
 * nothing fits. LookupForFrom and LookupForTo return the largest From or To among rows that fit
 * one side of the element's size.
 */
using BraveNo.CollectionExtensions.RangedCollection;
using BraveNo.Global;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Revit.WPFStyles.ObservableCollections;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    /// <summary>
    /// XmlSerializer writes this type under the name InterferenceChecks. Only members without
    /// XmlIgnore, such as Interferences, go into the XML.
    /// </summary>
    [XmlType("InterferenceChecks")]
    public class InterferenceCheckCollection : BindableBase
    {
        #region fields

        private bool _showNotificationCircle = false;

        #endregion fields

        #region Props
        /// <summary>
        /// Kept out of the XML, so the value is false on every freshly loaded instance.
        /// </summary>
        [XmlIgnore]
        public bool ShowNotificationCircle
        {
            get { return _showNotificationCircle; }
            set { SetProperty(ref _showNotificationCircle, value); }
        }

        /// <summary>
        /// The field initializer bypasses the setter, so the constructor has to subscribe this
        /// first collection itself.
        /// </summary>
        private ObservableCollectionWithItemChangeEvent<InterferenceVM> _interferences = new ObservableCollectionWithItemChangeEvent<InterferenceVM>();

        /// <summary>
        /// Written to XML in list order. Order matters because CheckForFullInterference takes the
        /// first matching row and AddNewItem continues from the last row's To.
        /// </summary>
        public ObservableCollectionWithItemChangeEvent<InterferenceVM> Interferences
        {
            get { return _interferences; }
            set
            {
                // Edits elsewhere always build a new collection and assign it here, so this setter
                // is the single place where change events get re-attached. The replaced
                // collection is unsubscribed first.
                if (_interferences != null)
                    _interferences.ItemPropertyChanged -= Interferences_ItemPropertyChanged;
                SetProperty(ref _interferences, value);
                // Subscribes the new collection, so row edits in it reach
                // Interferences_ItemPropertyChanged.
                _interferences.ItemPropertyChanged += Interferences_ItemPropertyChanged;

            }
        }

        /// <summary>
        /// Reacts only when a row's To changes; changes to From, Insulation or selection do not
        /// trigger it. The whole list is passed to ProcessToFromRanges with 0, and the result is
        /// installed as a new collection.
        /// </summary>
        private void Interferences_ItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e!=null && !string.IsNullOrWhiteSpace(e.PropertyName) && e.PropertyName == "To")
            {
                if (Interferences == null)
                {
                    Interferences = new ObservableCollectionWithItemChangeEvent<InterferenceVM>();
                }
                if (Interferences.Count > 0)
                {
                    // ToList copies the row references into a separate list, so the range manager
                    // does not work on the collection that raised this event.
                    var processedList = _rangeCollectionItemsManager.ProcessToFromRanges(Interferences.ToList(), 0);
                    // Assigning through the setter unsubscribes the collection that raised this
                    // event and subscribes the new one.
                    Interferences = new ObservableCollectionWithItemChangeEvent<InterferenceVM>(processedList);

                }

            }
        }

        /// <summary>
        /// One manager instance serves every range recomputation in this class.
        /// </summary>
        [XmlIgnore]
        private RangeCollectionItemsManager<InterferenceVM> _rangeCollectionItemsManager = new RangeCollectionItemsManager<InterferenceVM>();

        #endregion Props
        #region CTORs
        /// <summary>
        /// Later collections are subscribed by the Interferences setter; this covers only the one
        /// created by the field initializer.
        /// </summary>
        public InterferenceCheckCollection()
        {
            _interferences.ItemPropertyChanged += Interferences_ItemPropertyChanged;
        }

        #endregion CTORs

        /// <summary>
        /// Created on first read and cached in _new. The command parameter is cast with as, so any
        /// value that is not a DoubleOpeningShapeDocument becomes null and AddNewItem then does
        /// nothing.
        /// </summary>
        [XmlIgnore]
        public ICommand New
        {
            get
            {
                if (_new == null)
                {
                    _new = new RelayCommandWithRS(
                        param => AddNewItem(param as DoubleOpeningShapeDocument));
                }

                return _new;
            }
            // Replaces the cached command; the getter only builds one while the field is null.
            set
            {
                _new = value;
            }
        }
        /// <summary>
        /// Commands are kept out of the serialized XML.
        /// </summary>
        [XmlIgnore]
        [NonSerialized]
        private ICommand _new;

        /// <summary>
        /// Built lazily like New. Its second delegate calls IsAnySelected, which checks whether any
        /// row is currently selected.
        /// </summary>
        [XmlIgnore]
        public ICommand Delete
        {
            get
            {
                if (_delete == null)
                {
                    _delete = new RelayCommandWithRS(param => RemoveItem(),
                        param => IsAnySelected(param));
                }

                return _delete;
            }
            set
            {
                _delete = value;
            }
        }
        [XmlIgnore]
        [NonSerialized]
        private ICommand _delete;

        /// <summary>
        /// Same lazy pattern as Delete, paired with IsAnySelected.
        /// </summary>
        [XmlIgnore]
        public ICommand Duplicate
        {
            get
            {
                if (_duplicate == null)
                {
                    _duplicate = new RelayCommandWithRS(param => DuplicateItem(),
                        param => IsAnySelected(param));
                }

                return _duplicate;
            }
            set
            {
                _duplicate = value;
            }
        }
        [XmlIgnore]
        [NonSerialized]
        private ICommand _duplicate;

        /// <summary>
        /// Same lazy pattern as Delete, paired with IsAnySelected.
        /// </summary>
        [XmlIgnore]
        public ICommand MoveDown
        {
            get
            {
                if (_moveDown == null)
                {
                    _moveDown = new RelayCommandWithRS(param => MoveItemDown(),
                        param => IsAnySelected(param));
                }

                return _moveDown;
            }
            set
            {
                _moveDown = value;
            }
        }
        [XmlIgnore]
        [NonSerialized]
        private ICommand _moveDown;

        /// <summary>
        /// Same lazy pattern as Delete, paired with IsAnySelected.
        /// </summary>
        [XmlIgnore]
        public ICommand MoveUp
        {
            get
            {
                if (_moveUp == null)
                {
                    _moveUp = new RelayCommandWithRS(param => MoveItemUp(),
                        param => IsAnySelected(param));
                }

                return _moveUp;
            }
            set
            {
                _moveUp = value;
            }
        }
        [XmlIgnore]
        [NonSerialized]
        private ICommand _moveUp;

        #region Methods

        /// <summary>
        /// Appends one row that starts where the last row ends, so ranges stay contiguous without
        /// calling ProcessToFromRanges. Does nothing when the parameter or its Doc is null, and any
        /// exception is swallowed.
        /// </summary>
        public void AddNewItem(DoubleOpeningShapeDocument doubleOpeningShape)
        {
            try
            {
                if(doubleOpeningShape != null && doubleOpeningShape.Doc != null)
                {
                    Document doc = doubleOpeningShape.Doc;
                    // The display unit system chooses which default range width is added to From
                    // below.
                    DisplayUnit displayUnit = doc.DisplayUnitSystem;

                    if (Interferences == null)
                    {
                        Interferences = new ObservableCollectionWithItemChangeEvent<InterferenceVM>();
                    }
                    var currentInterferences = Interferences.ToList();
                    InterferenceVM interferenceVM = new InterferenceVM(doubleOpeningShape.OpeningShape);
                    // Continues from the last row. For example, a last row of 200–300 gives a new
                    // row starting at 300, while an empty list starts the new row at 0.
                    interferenceVM.From = currentInterferences.Count == 0 ? 0 : currentInterferences.Last().To;
                    // The range width is AdditionToOffsetI when the document displays imperial
                    // units and AdditionToOffsetM otherwise.
                    interferenceVM.To = interferenceVM.From + (displayUnit == DisplayUnit.IMPERIAL ? GlobalParametersOpenings.AdditionToOffsetI : GlobalParametersOpenings.AdditionToOffsetM);
                    interferenceVM.Insulation = doubleOpeningShape.Insulation;

                    currentInterferences.Add(interferenceVM);
                    // Goes through the setter so the UI is notified and the subscription moves to
                    // the new collection.
                    Interferences = new ObservableCollectionWithItemChangeEvent<InterferenceVM>(currentInterferences);

                }

               
            }
            catch { }
        }
        /// <summary>
        /// Removes every selected row, not only the first, then re-runs ProcessToFromRanges on the
        /// rows that remain.
        /// </summary>
        public void RemoveItem()
        {
            try
            {
                if (Interferences != null && Interferences.Count > 0)
                {
                    List<InterferenceVM> currentInterferences = Interferences.ToList();
                    currentInterferences.RemoveAll(x => x.IsSelected);
                    // ProcessToFromRanges is skipped when the list is empty. The setter still
                    // receives an empty collection, so the subscription moves to it.
                    if (currentInterferences.Count > 0)
                    {
                        currentInterferences = _rangeCollectionItemsManager.ProcessToFromRanges(currentInterferences, 0);
                    }
                    Interferences = new ObservableCollectionWithItemChangeEvent<InterferenceVM>(currentInterferences);
                }
            }
            catch { }
        }

        /// <summary>
        /// Copies only the first selected row and inserts the copy directly after it with identical
        /// From and To. Ranges are not re-run, so both rows share one range until a To change or a
        /// removal triggers ProcessToFromRanges. If Interferences is null, ToList throws and the
        /// catch leaves everything unchanged.
        /// </summary>
        private void DuplicateItem()
        {
            try
            {
                var currInterferencies = Interferences.ToList();
                InterferenceVM selected = currInterferencies.FirstOrDefault(x => x.IsSelected);
                if (selected != null)
                {
                    var index = currInterferencies.IndexOf(selected);
                    // Only From, To, Shape, Insulation and FullInterference are passed to the new
                    // row; the selection and notification flag are not passed.
                    InterferenceVM interferenceVM = new InterferenceVM(selected.From, selected.To, selected.Shape, selected.Insulation, selected.FullInterference);
                    // Both branches place the copy at index + 1. Add is used when the source is
                    // the last row.
                    if (index + 1 == currInterferencies.Count)
                    {
                        currInterferencies.Add(interferenceVM);

                    }
                    else
                    {
                        index++;
                        currInterferencies.Insert(index, interferenceVM);
                    }

                    Interferences = new ObservableCollectionWithItemChangeEvent<InterferenceVM>(currInterferencies);

                }
            }
            catch { }
        }

        /// <summary>
        /// Swaps the first selected row with the row after it. Row values travel with the row and
        /// ranges are not recomputed, so From/To values may no longer ascend after a move.
        /// </summary>
        private void MoveItemDown()
        {
            try
            {
                if (Interferences != null && Interferences.Count > 0)
                {
                    var currInterferencies = Interferences.ToList();
                    InterferenceVM selected = currInterferencies.FirstOrDefault(x => x.IsSelected);
                    if (selected != null)
                    {
                        var index = currInterferencies.IndexOf(selected);
                        var nextIndex = index + 1;
                        // If the selected row is already last, nothing changes and no new
                        // collection is assigned.
                        if (nextIndex < currInterferencies.Count)
                        {
                            var item = currInterferencies[nextIndex];
                            currInterferencies[nextIndex] = currInterferencies[index];
                            currInterferencies[index] = item;
                            Interferences = new ObservableCollectionWithItemChangeEvent<InterferenceVM>(currInterferencies);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Swaps the first selected row with the row before it, with the same rules as
        /// MoveItemDown.
        /// </summary>
        private void MoveItemUp()
        {
            try
            {
                if (Interferences != null && Interferences.Count > 0)
                {
                    var currInterferencies = Interferences.ToList();
                    InterferenceVM selected = currInterferencies.FirstOrDefault(x => x.IsSelected);
                    if (selected != null)
                    {
                        var index = currInterferencies.IndexOf(selected);
                        var nextIndex = index - 1;
                        // If the selected row is already first, nothing changes.
                        if (nextIndex >= 0)
                        {
                            var item = currInterferencies[nextIndex];
                            currInterferencies[nextIndex] = currInterferencies[index];
                            currInterferencies[index] = item;
                            Interferences = new ObservableCollectionWithItemChangeEvent<InterferenceVM>(currInterferencies);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns false when the collection is null, because Any throws on a null source and the
        /// catch falls through to false. The command parameter is not read.
        /// </summary>
        public bool IsAnySelected(object command)
        {
            try
            {
                if (Interferences.Any(x => x.IsSelected))
                {
                    return true;
                }
            }
            catch { }

            return false;
        }



        /// <summary>
        /// Looks up the range row for a crossing element and writes it to interferenceInfo. Returns
        /// false when no row fits, when the row is still flagged for review, or when the row
        /// requires full interference but the element does not fully intersect. With
        /// PerformAction.Preview and no match, it also creates or stretches default ranges.
        /// </summary>
        internal bool CheckForFullInterference(ElementPair cutElement, RecDimmensionPriority rectDimPriority, PerformAction action, ref InterferenceVM interferenceInfo)
        {
            // result starts true and is only cleared by the check that follows the lookup.
            var result = true;

            // With no rows, interferenceInfo keeps whatever value the caller passed by ref, and
            // that value alone decides the outcome below.
            if (_interferences != null && _interferences.Count > 0)
            {
                // Rectangles are matched on Dim1 and/or Dim2 according to the priority; every
                // other shape is matched on ActualDim1.
                if (cutElement.ElementForm == OpeningShape.Rectangle)
                {
                    // There is no default case, so a priority other than the three listed leaves
                    // interferenceInfo as passed in.
                    switch (rectDimPriority)
                    {
                        case RecDimmensionPriority.Both:
                            // Takes the first row in list order whose range contains both
                            // dimensions and whose Insulation is at least the element's insulation
                            // thickness. The IsDoublesEqual terms also accept bound values that
                            // this helper treats as equal.
                            interferenceInfo = _interferences
                                                        .Where(offset =>
                                                             (offset.From <= cutElement.Dimentions.Dim1 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim1)) &&
                                                             (offset.From <= cutElement.Dimentions.Dim2 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim2)) &&
                                                             (offset.To >= cutElement.Dimentions.Dim1 || offset.To.IsDoublesEqual(cutElement.Dimentions.Dim1)) &&
                                                             (offset.To >= cutElement.Dimentions.Dim2 || offset.To.IsDoublesEqual(cutElement.Dimentions.Dim2)) &&
                                                             (offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                                         ).FirstOrDefault();


                            // The fallback ignores To and takes the row with the highest From not
                            // above either dimension. For example, rows 0–100 and 100–200 and an
                            // element of 250 by 220: no row contains both, so the 100–200 row is
                            // chosen.
                            if (interferenceInfo == null)
                            {
                                //if nothing has been found
                                interferenceInfo = _interferences
                                                       .Where(offset =>
                                                            (offset.From <= cutElement.Dimentions.Dim1 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim1)) &&
                                                            (offset.From <= cutElement.Dimentions.Dim2 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim2)) &&
                                                            (offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                                        ).OrderBy(offset => offset.From).LastOrDefault();
                            }
                            break;
                        // Height compares only Dim1 against the row bounds.
                        case RecDimmensionPriority.Height:
                            interferenceInfo = _interferences
                                                        .Where(offset =>
                                                             (offset.From <= cutElement.Dimentions.Dim1 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim1)) &&
                                                             (offset.To >= cutElement.Dimentions.Dim1 || offset.To.IsDoublesEqual(cutElement.Dimentions.Dim1)) &&
                                                             (offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                                        ).FirstOrDefault();

                            // Height fallback: the highest From at or below Dim1 among rows with
                            // enough insulation.
                            if (interferenceInfo == null)
                            {
                                //if nothing has been found
                                interferenceInfo = _interferences
                                                        .Where(offset =>
                                                            (offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 ||
                                                            offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)) &&
                                                            (offset.From <= cutElement.Dimentions.Dim1 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim1)))
                                                        .OrderBy(offset => offset.From).LastOrDefault();
                            }
                            break;
                        // Width compares only Dim2 against the row bounds.
                        case RecDimmensionPriority.Width:
                            interferenceInfo = _interferences
                                                        .Where(offset =>
                                                             (offset.From <= cutElement.Dimentions.Dim2 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim2)) &&
                                                             (offset.To >= cutElement.Dimentions.Dim2 || offset.To.IsDoublesEqual(cutElement.Dimentions.Dim2)) &&
                                                             (offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                                        ).FirstOrDefault();
                            // Width fallback: the highest From at or below Dim2 among rows with
                            // enough insulation.
                            if (interferenceInfo == null)
                            {
                                //if nothing has been found
                                interferenceInfo = _interferences
                                                        .Where(offset =>
                                                            (offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 ||
                                                            offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)) &&
                                                            (offset.From <= cutElement.Dimentions.Dim2 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim2)))
                                                        .OrderBy(offset => offset.From).LastOrDefault();
                            }
                            break;
                    }

                }
                else
                {
                    // Non-rectangular elements are matched on ActualDim1, whereas LookupForFrom
                    // and LookupForTo use Dim1 for them.
                    interferenceInfo = _interferences
                                               .Where(interference =>
                                                    (interference.From <= cutElement.Dimentions.ActualDim1 || interference.From.IsDoublesEqual(cutElement.Dimentions.ActualDim1)) &&
                                                    (interference.To >= cutElement.Dimentions.ActualDim1 || interference.To.IsDoublesEqual(cutElement.Dimentions.ActualDim1)) &&
                                                    (interference.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || interference.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                                ).FirstOrDefault();

                    // Same fallback rule as the rectangle cases, applied to ActualDim1.
                    if (interferenceInfo == null)
                    {
                        //if nothing has been found
                        interferenceInfo = _interferences
                                               .Where(offset =>
                                                    (offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 ||
                                                    offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)) &&
                                                    (offset.From <= cutElement.Dimentions.ActualDim1 || offset.From.IsDoublesEqual(cutElement.Dimentions.ActualDim1)))
                                               .OrderBy(offset => offset.From).LastOrDefault();
                    }
                }
            }

            // Returns false in three cases: no match, a row still flagged by
            // ShowNotificationCircle (Preview sets this flag on rows it creates or stretches), or
            // a FullInterference row when the element pair is not FullIntersect. A fallback row
            // whose To falls short of the element still passes.
            if (interferenceInfo == null || (interferenceInfo != null && (interferenceInfo.ShowNotificationCircle || (interferenceInfo.FullInterference && !cutElement.FullIntersect))))
            {
                result = false;
            }

            // Defaults are only generated for the Preview action, and only when no row matched at
            // all, including the fallback.
            if (action == PerformAction.Preview && interferenceInfo == null)
            {
                //creating new default one, that means it is a first time

                if (_interferences == null)
                {
                    // Set on the field directly, without subscribing. The final assignment through
                    // Interferences subscribes the resulting collection.
                    _interferences = new ObservableCollectionWithItemChangeEvent<InterferenceVM>();
                }

                // ToList copies references, so setting To, Insulation or the flag on rows in list
                // changes the same row objects the current collection holds.
                var list = Interferences.ToList();


                // maxValue is the smaller dimension and maxChecker the larger. For example, Dim1
                // 300 and Dim2 200 give maxValue 200 and maxChecker 300. Both come from Dim1 and
                // Dim2 whatever the priority.
                var maxValue = Math.Min(cutElement.Dimentions.Dim1, cutElement.Dimentions.Dim2);
                var maxChecker = Math.Max(cutElement.Dimentions.Dim1, cutElement.Dimentions.Dim2);

                if (cutElement.ElementForm == OpeningShape.Round)
                {
                    // For round elements, ActualDim1 can raise maxChecker above both dimensions.
                    maxChecker = Math.Max(maxChecker, cutElement.Dimentions.ActualDim1);
                }

                // The first row ever keeps the constructor's From, reaches maxChecker and takes
                // the element's insulation. It is flagged, so later checks that land on it return
                // false, and it is not passed through ProcessToFromRanges.
                if (list.Count == 0)
                {
                    //If only one first default setup
                    var newInterferenceVM = new InterferenceVM(cutElement.ElementForm)
                    {
                        ShowNotificationCircle = true,
                        To = maxChecker,
                        Insulation = cutElement.CuttingElement.InsulationThickness
                    };
                    list.Add(newInterferenceVM);
                }
                else
                {
                    // Candidates are keyed by their list index so the chosen row can be edited in
                    // place.
                    Dictionary<int, InterferenceVM> InterferenceVMsToPerform = new Dictionary<int, InterferenceVM>();

                    for (int i = 0; i < list.Count; i++)
                    {
                        // Candidates are rows with a non-zero From at or below maxValue and with
                        // enough insulation. A row starting at 0 is never a candidate.
                        if (list[i] != null &&
                            !list[i].From.IsDoublesEqual(0) &&
                            (maxValue - list[i].From > 0 || (list[i].From - maxValue).IsDoublesEqual(0)) &&
                            (list[i].Insulation - cutElement.CuttingElement.InsulationThickness > 0 || list[i].Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)))
                        {
                            InterferenceVMsToPerform.Add(i, list[i]);
                        }
                    }

                    // Aggregate keeps the candidate with the smallest gap maxValue - From, i.e.
                    // the largest From. On equal gaps the later row wins because the comparison is
                    // strict.
                    if (InterferenceVMsToPerform.Count > 0)
                    {
                        //getting the closest value of element from to value
                        var theClosestFromElemnt = InterferenceVMsToPerform.Aggregate((x, y) => (maxValue - x.Value.From < maxValue - y.Value.From) ? x : y).Key;
                        // To becomes maxChecker when From + AdditionToOffsetM falls short of it,
                        // and From + AdditionToOffsetM otherwise. For example, with From 100 and
                        // maxChecker 300, an offset sum below 300 gives To 300. The metric
                        // addition is used here whatever the display unit.
                        list[theClosestFromElemnt].To = list[theClosestFromElemnt].From + GlobalParametersOpenings.AdditionToOffsetM < maxChecker && !(list[theClosestFromElemnt].From + GlobalParametersOpenings.AdditionToOffsetM).IsDoublesEqual(maxChecker) ? maxChecker : list[theClosestFromElemnt].From + GlobalParametersOpenings.AdditionToOffsetM;
                        // Flagging the stretched row makes CheckForFullInterference return false
                        // for it until the flag is cleared.
                        list[theClosestFromElemnt].ShowNotificationCircle = true;
                        // Ranges are re-run because the chosen row's To was changed in place.
                        list = _rangeCollectionItemsManager.ProcessToFromRanges(list, 0);
                    }
                    else
                    {
                        // With no candidate, only the last row is examined.
                        var lastItemFrom = list.Last().From;
                        var lastItemTo = list.Last().To;
                        // The last row straddles maxValue. For example, a last row of 150–250 with
                        // maxValue 200 and maxChecker 300 gets To 300; a To already beyond
                        // maxChecker is kept.
                        if (lastItemTo > maxValue && lastItemFrom < maxValue)
                        {
                            //If the last one is overlap
                            list.Last().To = lastItemTo < maxChecker || (lastItemTo - maxChecker).IsDoublesEqual(0) ? maxChecker : lastItemTo;
                            // Insulation is raised to at least the element's thickness so the
                            // stretched row can match this element.
                            list.Last().Insulation = Math.Max(list.Last().Insulation, cutElement.CuttingElement.InsulationThickness);
                            list.Last().ShowNotificationCircle = true;
                        }
                        else
                        {
                            //adding a new one
                            var newFrom = lastItemTo < maxValue || (lastItemTo - maxValue).IsDoublesEqual(0) ? list.Last().To : maxValue;
                            // newFrom continues from the last To when that To is at or below
                            // maxValue, and starts at maxValue otherwise. For example, a last To
                            // of 120 with maxValue 200 gives 120, while a last row of 220–260
                            // gives 200. To then follows the same rule as for a stretched
                            // candidate.
                            var newInterferenceVM = new InterferenceVM(cutElement.ElementForm)
                            {
                                ShowNotificationCircle = true,
                                From = newFrom,
                                To = newFrom + GlobalParametersOpenings.AdditionToOffsetM < maxChecker && !(newFrom + GlobalParametersOpenings.AdditionToOffsetM).IsDoublesEqual(maxChecker) ? maxChecker : newFrom + GlobalParametersOpenings.AdditionToOffsetM,
                                Insulation = cutElement.CuttingElement.InsulationThickness
                            };
                            list.Add(newInterferenceVM);
                        }
                        // ProcessToFromRanges runs for both the stretched and the appended case.
                        list = _rangeCollectionItemsManager.ProcessToFromRanges(list, 0);

                    }

                }

                // Assigns through the Interferences setter, so a change notification is raised and
                // the ItemPropertyChanged handler is attached here.
                Interferences = new ObservableCollectionWithItemChangeEvent<InterferenceVM>(list);
            }


            // In Preview, result was fixed before any defaults were added, so a call that creates
            // rows returns false and leaves interferenceInfo null.
            return result;
        }

        /// <summary>
        /// Returns the largest From among rows starting at or below the element's relevant
        /// dimension(s) with enough insulation, or null when none fits. To is not checked, and
        /// non-rectangular elements are compared by Dim1.
        /// </summary>
        public double? LookupForFrom(ElementPair cutElement, RecDimmensionPriority rectDimPriority)
        {
            // default for double? is null, which is what every failed path returns, including
            // exceptions swallowed by the catch.
            double? result = default;
            try
            {
                List<InterferenceVM> theMax = null;
                if (cutElement.ElementForm == OpeningShape.Rectangle)
                {
                    switch (rectDimPriority)
                    {
                        case RecDimmensionPriority.Both:
                            // Both: the row's From must be at or below both Dim1 and Dim2.
                            theMax = _interferences
                                                        .Where(interference =>
                                                             (interference.From <= cutElement.Dimentions.Dim1 || interference.From.IsDoublesEqual(cutElement.Dimentions.Dim1)) &&
                                                             (interference.From <= cutElement.Dimentions.Dim2 || interference.From.IsDoublesEqual(cutElement.Dimentions.Dim2)) &&
                                                             (interference.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || interference.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                                        ).ToList();
                            break;
                        case RecDimmensionPriority.Height:
                            theMax = _interferences
                                                .Where(interference =>
                                                        (interference.From <= cutElement.Dimentions.Dim1 || interference.From.IsDoublesEqual(cutElement.Dimentions.Dim1)) &&
                                                        (interference.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || interference.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                                ).ToList();
                            break;
                        case RecDimmensionPriority.Width:
                            theMax = _interferences
                                               .Where(interference =>
                                                    (interference.From <= cutElement.Dimentions.Dim2 || interference.From.IsDoublesEqual(cutElement.Dimentions.Dim2)) &&
                                                    (interference.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || interference.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                               ).ToList();
                            break;
                    }
                }
                else
                {
                    theMax = _interferences
                                    .Where(interference =>
                                         (interference.From <= cutElement.Dimentions.Dim1 || interference.From.IsDoublesEqual(cutElement.Dimentions.Dim1)) &&
                                         (interference.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || interference.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                     ).ToList();
                }

                // theMax stays null for a priority outside the three cases. Max is only taken once
                // at least one row matched.
                if (!CollectionUtils.IsNullOrEmpty(theMax))
                {
                    // For example, rows starting at 0, 100 and 200 with enough insulation and a
                    // round element with Dim1 150: rows 0 and 100 qualify, giving 100.
                    result = theMax.Max(x => x.From);
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Mirrors LookupForFrom on the upper bound: returns the largest To among rows whose To
        /// reaches the relevant dimension(s) with enough insulation, or null when none fits.
        /// </summary>
        public double? LookupForTo(ElementPair cutElement, RecDimmensionPriority rectDimPriority)
        {
            double? result = default;
            try
            {
                List<InterferenceVM> theMax = null;
                if (cutElement.ElementForm == OpeningShape.Rectangle)
                {
                    switch (rectDimPriority)
                    {
                        case RecDimmensionPriority.Both:
                            // Both: the row's To must reach both Dim1 and Dim2.
                            theMax = _interferences
                                                        .Where(interference =>
                                                             (interference.To >= cutElement.Dimentions.Dim1 || interference.To.IsDoublesEqual(cutElement.Dimentions.Dim1)) &&
                                                             (interference.To >= cutElement.Dimentions.Dim2 || interference.To.IsDoublesEqual(cutElement.Dimentions.Dim2)) &&
                                                             (interference.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || interference.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                                        ).ToList();
                            break;
                        case RecDimmensionPriority.Height:
                            theMax = _interferences
                                                        .Where(interference =>
                                                             (interference.To >= cutElement.Dimentions.Dim1 || interference.To.IsDoublesEqual(cutElement.Dimentions.Dim1)) &&
                                                             (interference.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || interference.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                                        ).ToList();
                            break;
                        case RecDimmensionPriority.Width:

                            theMax = _interferences
                                                        .Where(interference =>
                                                             (interference.To >= cutElement.Dimentions.Dim2 || interference.To.IsDoublesEqual(cutElement.Dimentions.Dim2)) &&
                                                             (interference.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || interference.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                                        ).ToList();
                            break;
                    }
                }
                else
                {
                    theMax = _interferences
                                    .Where(interference =>
                                         (interference.To >= cutElement.Dimentions.Dim1 || interference.To.IsDoublesEqual(cutElement.Dimentions.Dim1)) &&
                                         (interference.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || interference.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))
                                     ).ToList();
                }

                // As in LookupForFrom, null is returned unless at least one row matched.
                if (!CollectionUtils.IsNullOrEmpty(theMax))
                {
                    // This is the largest qualifying To, not the nearest. For example, rows ending
                    // at 100, 200 and 300 with Dim1 150 give 300.
                    result = theMax.Max(x => x.To);
                }
            }
            catch { }

            return result;
        }
        #endregion methods
    }

}
