/*
 * Keeps an ordered, XML-serialisable list of offset rules, each covering a size range From–To, and
 * lets a WPF view add, duplicate, delete and reorder them through commands. Every edit copies the
 * items into a list, changes that list and assigns a new collection through the Offsets setter,
 * which moves the item-change handler onto the new collection. When an item's To changes, or rows
 * are removed, the list is passed through the shared range manager and the collection is rebuilt.
 * ProceedCutElement picks the rule that fits an element's size and insulation, and copies its
 * settings onto the element. In Preview, when no rule fits, it stretches or appends a rule and
 * marks it with a notification flag.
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
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    /// <summary>
    /// Serialised under the element name DefaultCutOpeningOffsets. Offsets and
    /// OpeningSizeCalculationBy are public and not XmlIgnore, so they are persisted. The commands
    /// and the notification flag are marked XmlIgnore.
    /// </summary>
    [XmlType("DefaultCutOpeningOffsets")]
    public class OffsetsCollectionVM : BindableBase
    {
        private bool _showNotificationCircle;
        private OpeningSizeType _openingSizeCalculationBy;
        [XmlIgnore]
        private System.Windows.Input.ICommand _new;
        [XmlIgnore]
        private System.Windows.Input.ICommand _duplicate;
        [XmlIgnore]
        private System.Windows.Input.ICommand _delete;
        [XmlIgnore]
        private System.Windows.Input.ICommand _moveDown;
        [XmlIgnore]
        private System.Windows.Input.ICommand _moveUp;

        /// <summary>
        /// Marked XmlIgnore, so the flag is not persisted. The flag read by ProceedCutElement is
        /// the per-item one on OffsetsVM, not this one.
        /// </summary>
        [XmlIgnore]
        public bool ShowNotificationCircle
        {
            get { return _showNotificationCircle; }
            set
            {
                SetProperty(ref _showNotificationCircle, value);
            }
        }
        /// <summary>
        /// Every add, remove, duplicate, move and re-chain assigns a new collection here instead of
        /// editing the current one in place, so bound views are notified through SetProperty. The
        /// setter dereferences the new value, so it must not be given null.
        /// </summary>
        public ObservableCollectionWithItemChangeEvent<OffsetsVM> Offsets
        {
            get { return _offsets; }
            set
            {
                if (_offsets != null)
                    _offsets.ItemPropertyChanged -= Offsets_ItemPropertyChanged;
                SetProperty(ref _offsets, value);
                // A replacement collection is subscribed here, and the replaced one unsubscribed
                // above, so edits to To on its items reach the re-chaining handler once.
                _offsets.ItemPropertyChanged += Offsets_ItemPropertyChanged;
            }
        }
        /// <summary>
        /// Chooses how ProceedCutElement sizes an opening. Only ByOffset copies the rule's offsets
        /// onto the element. Every other value zeroes them.
        /// </summary>
        public OpeningSizeType OpeningSizeCalculationBy
        {
            get => _openingSizeCalculationBy;
            set
            {
                SetProperty(ref _openingSizeCalculationBy, value);
            }
        }
        /// <summary>
        /// Created by the field initializer, which runs before the constructor, so the constructor
        /// can subscribe to it. Collections assigned later through the setter are subscribed there.
        /// </summary>
        private ObservableCollectionWithItemChangeEvent<OffsetsVM> _offsets = new ObservableCollectionWithItemChangeEvent<OffsetsVM>();
        /// <summary>
        /// One manager instance is reused for every re-chaining call in this class: item edits,
        /// removal and preview edits.
        /// </summary>
        [XmlIgnore]
        private RangeCollectionItemsManager<OffsetsVM> _rangeCollectionItemsManager = new RangeCollectionItemsManager<OffsetsVM>();
        public OffsetsCollectionVM()
        {
            _offsets.ItemPropertyChanged += Offsets_ItemPropertyChanged;
        }
        /// <summary>
        /// Reacts to property changes on any item of the current collection. Only changes to To
        /// matter, because To is the value the ranges are chained on. An empty collection is left
        /// as it is.
        /// </summary>
        private void Offsets_ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null) return;
            if (!string.IsNullOrWhiteSpace(e.PropertyName) && e.PropertyName == nameof(OffsetsVM.To))
            {
                if (Offsets == null)
                {
                    Offsets = new ObservableCollectionWithItemChangeEvent<OffsetsVM>();
                }
                if (Offsets.Count > 0)
                {
                    // The list returned by the range manager replaces the collection. Assigning it
                    // through the setter moves the subscription to the new collection.
                    List<OffsetsVM> items = _rangeCollectionItemsManager.ProcessToFromRanges(Offsets.ToList(), 0);
                    Offsets = new ObservableCollectionWithItemChangeEvent<OffsetsVM>(items);
                }
            }
        }
        /// <summary>
        /// Command parameter must be a DoubleOpeningShapeDocument. Any other object becomes null
        /// through the as cast, and AddNewItem then returns without adding. Unlike the other
        /// commands, it has no CanExecute check.
        /// </summary>
        [XmlIgnore]
        public System.Windows.Input.ICommand New
        {
            get
            {
                if (_new == null)
                {
                    _new = new RelayCommandWithRS((param) => { AddNewItem(param as DoubleOpeningShapeDocument); });
                }
                return _new;
            }
            set
            {
                _new = value;
            }
        }
        /// <summary>
        /// Delete, Duplicate, MoveDown and MoveUp are created lazily on first read. Each is enabled
        /// only while IsAnySelected returns true. The setters replace the cached command.
        /// </summary>
        [XmlIgnore]
        public System.Windows.Input.ICommand Delete
        {
            get
            {
                if (_delete == null)
                {
                    _delete = new RelayCommandWithRS((param) => { RemoveItem(); }, (param) => IsAnySelected(param));
                }
                return _delete;
            }
            set
            {
                _delete = value;
            }
        }
        [XmlIgnore]
        public System.Windows.Input.ICommand Duplicate
        {
            get
            {
                if (_duplicate == null)
                {
                    _duplicate = new RelayCommandWithRS((param) => { DuplicateItem(); }, (param) => IsAnySelected(param));
                }
                return _duplicate;
            }
            set
            {
                _duplicate = value;
            }
        }
        [XmlIgnore]
        public System.Windows.Input.ICommand MoveDown
        {
            get
            {
                if (_moveDown == null)
                {
                    _moveDown = new RelayCommandWithRS((param) => { MoveItemDown(); }, (param) => IsAnySelected(param));
                }
                return _moveDown;
            }
            set
            {
                _moveDown = value;
            }
        }
        [XmlIgnore]
        public System.Windows.Input.ICommand MoveUp
        {
            get
            {
                if (_moveUp == null)
                {
                    _moveUp = new RelayCommandWithRS((param) => { MoveItemUp(); }, (param) => IsAnySelected(param));
                }
                return _moveUp;
            }
            set
            {
                _moveUp = value;
            }
        }
        /// <summary>
        /// Appends one rule that starts where the last rule ends. For example, if the last rule
        /// ends at 300, the new one spans 300 to 300 plus the addition constant. Any failure is
        /// swallowed and the list is left unchanged.
        /// </summary>
        public void AddNewItem(DoubleOpeningShapeDocument doubleOpeningShape)
        {
            try
            {
                // A document is required because its display unit system picks the imperial or
                // metric addition constant.
                if (doubleOpeningShape == null || doubleOpeningShape.Doc == null) return;
                DisplayUnit un = doubleOpeningShape.Doc.DisplayUnitSystem;
                if (Offsets == null)
                {
                    Offsets = new ObservableCollectionWithItemChangeEvent<OffsetsVM>();
                }
                List<OffsetsVM> items = Offsets.ToList();
                // On an empty list, From is 0 and To is just the addition. Insulation and
                // CutOffset both start at the shape's insulation. To is set before the item joins
                // the collection, so no re-chaining is triggered by this assignment.
                OffsetsVM item = new OffsetsVM(doubleOpeningShape.OpeningShape)
                {
                    From = items.Count == 0 ? 0 : items.Last().To,
                    To = (items.Count == 0 ? 0 : items.Last().To) + (un == DisplayUnit.IMPERIAL ? GlobalParametersOpenings.AdditionToOffsetI : GlobalParametersOpenings.AdditionToOffsetM),
                    Insulation = doubleOpeningShape.Insulation,
                    CutOffset = doubleOpeningShape.Insulation
                };
                items.Add(item);
                Offsets = new ObservableCollectionWithItemChangeEvent<OffsetsVM>(items);
            }
            catch
            { }
        }
        /// <summary>
        /// Removes every selected item, not only the first one. The remaining ranges are passed to
        /// the range manager unless none are left. In that case an empty collection is assigned.
        /// </summary>
        public void RemoveItem()
        {
            try
            {
                if (Offsets != null && Offsets.Count > 0)
                {
                    List<OffsetsVM> items = Offsets.ToList();
                    items.RemoveAll(x => x.IsSelected);
                    if (items.Count > 0)
                    {
                        items = _rangeCollectionItemsManager.ProcessToFromRanges(items, 0);
                    }
                    Offsets = new ObservableCollectionWithItemChangeEvent<OffsetsVM>(items);
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Copies only the first selected item and inserts the copy directly after it. Ranges are
        /// not re-chained here, so the copy repeats the original's From and To.
        /// </summary>
        private void DuplicateItem()
        {
            try
            {
                List<OffsetsVM> items = Offsets.ToList();
                OffsetsVM selectedItem = items.FirstOrDefault(x => x.IsSelected);
                if (selectedItem != null)
                {
                    int index = items.IndexOf(selectedItem);
                    // The copy is built from the shape, the range and three offsets. Other
                    // settings of the selected item, such as Insulation and the constant opening
                    // sizes, are not passed to the constructor.
                    OffsetsVM item = new OffsetsVM(selectedItem.Shape, selectedItem.From, selectedItem.To, selectedItem.CutOffset, selectedItem.AdditionalBottomCutOffset, selectedItem.AdditionalTopCutOffset);
                    // Appending at the end and inserting at index + 1 put the copy in the same
                    // place. When the item is last, index + 1 equals Count.
                    if (index + 1 == items.Count)
                    {
                        items.Add(item);
                    }
                    else
                    {
                        index = index + 1;
                        items.Insert(index, item);
                    }
                    Offsets = new ObservableCollectionWithItemChangeEvent<OffsetsVM>(items);
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Swaps the first selected item with the one after it. Nothing happens if the item is
        /// already last. From and To stay with their items; only the list order changes.
        /// </summary>
        private void MoveItemDown()
        {
            try
            {
                if (Offsets != null && Offsets.Count > 0)
                {
                    List<OffsetsVM> items = Offsets.ToList();
                    OffsetsVM selectedItem = items.FirstOrDefault(x => x.IsSelected);
                    if (selectedItem != null)
                    {
                        int index = items.IndexOf(selectedItem);
                        int nexIndex = index + 1;
                        if (nexIndex < items.Count)
                        {
                            OffsetsVM item = items[nexIndex];
                            items[nexIndex] = items[index];
                            items[index] = item;
                            Offsets = new ObservableCollectionWithItemChangeEvent<OffsetsVM>(items);
                        }
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Mirror of MoveItemDown: swaps the first selected item with the one before it, and does
        /// nothing if the item is first.
        /// </summary>
        private void MoveItemUp()
        {
            try
            {
                if (Offsets != null && Offsets.Count > 0)
                {
                    List<OffsetsVM> items = Offsets.ToList();
                    OffsetsVM selectedItem = items.FirstOrDefault(x => x.IsSelected);
                    if (selectedItem != null)
                    {
                        int index = items.IndexOf(selectedItem);
                        int nexIndex = index - 1;
                        if (nexIndex >= 0)
                        {
                            OffsetsVM item = items[nexIndex];
                            items[nexIndex] = items[index];
                            items[index] = item;
                            Offsets = new ObservableCollectionWithItemChangeEvent<OffsetsVM>(items);
                        }
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// The command parameter is ignored. Returns false when no item is selected. It also
        /// returns false when Offsets is null, because the resulting exception is caught.
        /// </summary>
        public bool IsAnySelected(object command)
        {
            try
            {
                if (Offsets.Any(x => x.IsSelected))
                {
                    return true;
                }
            }
            catch
            { }
            return false;
        }
        /// <summary>
        /// Finds the rule for one cut element and writes its shape, offsets and constant sizes onto
        /// the element. Every bound check is inclusive: a value equal within
        /// DoubleUtilities.IsDoublesEqual counts as inside. A rule is only usable if its Insulation
        /// is at least the element's insulation thickness. With a null or empty list and an action
        /// other than Preview, nothing is changed and excludeReason is left as passed in.
        /// </summary>
        public void ProceedCutElement(ElementPair cutElement, RecDimmensionPriority rectDimPriority, ref ExcludeReason excludeReason, PerformAction action)
        {
            OffsetsVM foundOffset = null;
            if (_offsets != null && _offsets.Count > 0)
            {
                // Rectangular elements are matched by Dim1, Dim2 or both, depending on the
                // priority. Every other shape is matched by ActualDim1 alone.
                if (cutElement.ElementForm == OpeningShape.Rectangle)
                {
                    switch (rectDimPriority)
                    {
                        // First pass: the first rule in list order whose range holds both
                        // dimensions. For example, rules 0–100 and 100–200 and an element of 150 ×
                        // 180 give the second rule.
                        case RecDimmensionPriority.Both:
                            foundOffset = _offsets.Where(offset =>
                            {
                                if (offset.From < cutElement.Dimentions.Dim1 || DoubleUtilities.IsDoublesEqual(offset.From, cutElement.Dimentions.Dim1))
                                {
                                    if (offset.From < cutElement.Dimentions.Dim2 || DoubleUtilities.IsDoublesEqual(offset.From, cutElement.Dimentions.Dim2))
                                    {
                                        if (offset.To > cutElement.Dimentions.Dim1 || DoubleUtilities.IsDoublesEqual(offset.To, cutElement.Dimentions.Dim1))
                                        {
                                            if (offset.To > cutElement.Dimentions.Dim2 || DoubleUtilities.IsDoublesEqual(offset.To, cutElement.Dimentions.Dim2))
                                            {
                                                return offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || DoubleUtilities.IsDoublesEqual(offset.Insulation, cutElement.CuttingElement.InsulationThickness);
                                            }
                                        }
                                    }
                                }
                                return false;
                            }).FirstOrDefault();
                            if (foundOffset != null) break;


                            // Fallback when no range holds both dimensions: among the rules
                            // starting at or below both of them, the one with the largest From.
                            // For a 150 × 250 element with the rules above, the 100–200 rule is
                            // chosen. OrderBy keeps list order for equal From values, so the later
                            // of two such rules wins.
                            foundOffset = _offsets.Where(offset =>
                            {

                                if (offset.From < cutElement.Dimentions.Dim1 || DoubleUtilities.IsDoublesEqual(offset.From, cutElement.Dimentions.Dim1))
                                {
                                    if (offset.From < cutElement.Dimentions.Dim2 || DoubleUtilities.IsDoublesEqual(offset.From, cutElement.Dimentions.Dim2))
                                    {
                                        return offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || DoubleUtilities.IsDoublesEqual(offset.Insulation, cutElement.CuttingElement.InsulationThickness);
                                    }
                                }
                                return false;
                            }).OrderBy(offset => offset.From).LastOrDefault();

                            break;
                        // Same two passes as Both, but only Dim1 is checked: first a rule whose
                        // range holds Dim1, then the usable rule with the largest From not above
                        // Dim1.
                        case RecDimmensionPriority.Height:
                            foundOffset = _offsets.Where(offset =>
                            {
                                if (offset.From < cutElement.Dimentions.Dim1 || DoubleUtilities.IsDoublesEqual(offset.From, cutElement.Dimentions.Dim1))
                                {
                                    if (offset.To > cutElement.Dimentions.Dim1 || DoubleUtilities.IsDoublesEqual(offset.To, cutElement.Dimentions.Dim1))
                                    {

                                        return offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || DoubleUtilities.IsDoublesEqual(offset.Insulation, cutElement.CuttingElement.InsulationThickness);

                                    }
                                }
                                return false;
                            }).FirstOrDefault();
                            if (foundOffset != null) break;

                            foundOffset = _offsets.Where(offset => (offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || DoubleUtilities.IsDoublesEqual(offset.Insulation, cutElement.CuttingElement.InsulationThickness))
                            && (offset.From < cutElement.Dimentions.Dim1 || DoubleUtilities.IsDoublesEqual(offset.From, cutElement.Dimentions.Dim1))).OrderBy(offset => offset.From).LastOrDefault();

                            break;
                        // As for Height, but using Dim2.
                        case RecDimmensionPriority.Width:
                            foundOffset = _offsets.Where(offset =>
                            {
                                if (offset.From < cutElement.Dimentions.Dim2 || DoubleUtilities.IsDoublesEqual(offset.From, cutElement.Dimentions.Dim2))
                                {
                                    if (offset.To > cutElement.Dimentions.Dim2 || DoubleUtilities.IsDoublesEqual(offset.To, cutElement.Dimentions.Dim2))
                                    {
                                        return offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || DoubleUtilities.IsDoublesEqual(offset.Insulation, cutElement.CuttingElement.InsulationThickness);
                                    }
                                }
                                return false;
                            }).FirstOrDefault();
                            if (foundOffset != null) break;

                            foundOffset = _offsets.Where(offset => (offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || DoubleUtilities.IsDoublesEqual(offset.Insulation, cutElement.CuttingElement.InsulationThickness))
                            && (offset.From < cutElement.Dimentions.Dim2 || DoubleUtilities.IsDoublesEqual(offset.From, cutElement.Dimentions.Dim2))).OrderBy(offset => offset.From).LastOrDefault();
                            break;
                    }
                }
                else
                {
                    // Non-rectangular elements use the same first-holding-range, then largest-From
                    // fallback, applied to ActualDim1.
                    foundOffset = _offsets.Where(offset =>
                    {
                        if (offset.From < cutElement.Dimentions.ActualDim1 || DoubleUtilities.IsDoublesEqual(offset.From, cutElement.Dimentions.ActualDim1))
                        {
                            if (offset.To > cutElement.Dimentions.ActualDim1 || DoubleUtilities.IsDoublesEqual(offset.To, cutElement.Dimentions.ActualDim1))
                            {
                                return offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || DoubleUtilities.IsDoublesEqual(offset.Insulation, cutElement.CuttingElement.InsulationThickness);
                            }
                        }
                        return false;
                    }).FirstOrDefault();
                    if (foundOffset == null)
                    {
                        foundOffset = _offsets.Where(offset => (offset.Insulation - cutElement.CuttingElement.InsulationThickness > 0 || DoubleUtilities.IsDoublesEqual(offset.Insulation, cutElement.CuttingElement.InsulationThickness))
                        && (offset.From < cutElement.Dimentions.ActualDim1 || DoubleUtilities.IsDoublesEqual(offset.From, cutElement.Dimentions.ActualDim1))).OrderBy(offset => offset.From).LastOrDefault();
                    }
                }

                if (foundOffset != null)
                {
                    cutElement.CurrentElementForm = foundOffset.Shape;
                    // Only ByOffset mode uses the rule's offsets. Other modes zero them and rely on
                    // the constant opening sizes copied below.
                    if (OpeningSizeCalculationBy == OpeningSizeType.ByOffset)
                    {
                        // The cut offset becomes the rule's CutOffset plus the cutting element's
                        // insulation thickness. For example, a rule offset of 20 and insulation of
                        // 30 give 50.
                        cutElement.AdditionalTopCutOffset = foundOffset.AdditionalTopCutOffset;
                        cutElement.AdditionalBottomCutOffset = foundOffset.AdditionalBottomCutOffset;

                        if (cutElement.CuttingElement != null && !DoubleUtilities.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness, 0))
                        {
                            cutElement.CutOffset = foundOffset.CutOffset + cutElement.CuttingElement.InsulationThickness;
                        }
                        else
                        {
                            cutElement.CutOffset = foundOffset.CutOffset + cutElement.CuttingElement.InsulationThickness;
                        }
                    }
                    else
                    {
                        cutElement.CutOffset = 0.0;
                        cutElement.AdditionalTopCutOffset = 0.0;
                        cutElement.AdditionalBottomCutOffset = 0.0;
                    }
                    // The mode and the constant diameter, width, height and size-by values are
                    // copied whatever the mode is.
                    cutElement.OpeningDimensionsType = OpeningSizeCalculationBy;
                    cutElement.OpeningDiameterConst = foundOffset.OpeningDiameterConst;
                    cutElement.OpeningWidthConst = foundOffset.OpeningWidthConst;
                    cutElement.OpeningHeightConst = foundOffset.OpeningHeightConst;
                    cutElement.Dimentions.SizeBy = foundOffset.OpeningSizeBy;
                }
                // A rule still flagged with ShowNotificationCircle is treated like a missing one,
                // so the element is reported as excluded until the flag is cleared.
                if (foundOffset == null || foundOffset.ShowNotificationCircle)
                {
                    excludeReason = ExcludeReason.CutElementOffsetConfigNotFound;
                }
            }
            // Only Preview edits the rule list, and only when no rule matched. This also runs when
            // the list was empty or null, because the matching block above is then skipped.
            if (action == PerformAction.Preview)
            {
                if (foundOffset == null)
                {
                    if (_offsets == null)
                    {
                        _offsets = new ObservableCollectionWithItemChangeEvent<OffsetsVM>();
                    }
                    List<OffsetsVM> offsets = _offsets.ToList();
                    // The smaller and larger of Dim1 and Dim2 are used for every shape here,
                    // including non-rectangular ones.
                    double minDim = Math.Min(cutElement.Dimentions.Dim1, cutElement.Dimentions.Dim2);
                    double maxDim = Math.Max(cutElement.Dimentions.Dim1, cutElement.Dimentions.Dim2);
                    // With no rules at all, a single flagged rule is created whose To is the
                    // larger dimension, and the element's cut offset is set to the insulation
                    // thickness.
                    if (offsets.Count == 0)
                    {
                        OffsetsVM os = new OffsetsVM(cutElement.ElementForm)
                        {
                            ShowNotificationCircle = true,
                            To = maxDim,
                            Insulation = cutElement.CuttingElement.InsulationThickness,
                            CutOffset = cutElement.CuttingElement.InsulationThickness
                        };
                        cutElement.CutOffset = os.CutOffset;
                        offsets.Add(os);
                    }
                    else
                    {
                        // Candidates are kept with their list index: rules whose From is not 0, is
                        // at most minDim, and whose Insulation covers the element's insulation
                        // thickness.
                        Dictionary<int, OffsetsVM> dictin = new Dictionary<int, OffsetsVM>();
                        for (int i = 0; i < offsets.Count; i++)
                        {
                            if (offsets[i] != null)
                            {
                                if (!DoubleUtilities.IsDoublesEqual(offsets[i].From, 0))
                                {
                                    if (minDim - offsets[i].From > 0 || DoubleUtilities.IsDoublesEqual(offsets[i].From - minDim, 0))
                                    {
                                        if (offsets[i].Insulation - cutElement.CuttingElement.InsulationThickness > 0 || DoubleUtilities.IsDoublesEqual(offsets[i].Insulation, cutElement.CuttingElement.InsulationThickness))
                                        {
                                            dictin.Add(i, offsets[i]);
                                        }
                                    }
                                }
                            }
                        }
                        if (dictin.Count > 0)
                        {
                            // Picks the candidate with the smallest gap minDim − From, which is
                            // the one with the largest From. For equal gaps the later entry in the
                            // dictionary is kept.
                            int minIndex = dictin.Aggregate((x, y) => minDim - x.Value.From < minDim - y.Value.From ? x : y).Key;
                            // To becomes the larger of From plus the metric addition and maxDim.
                            // With From 100 and an addition of 50, maxDim 200 gives To 200, while
                            // maxDim 120 gives To 150.
                            offsets[minIndex].To = offsets[minIndex].From + GlobalParametersOpenings.AdditionToOffsetM < maxDim && !DoubleUtilities.IsDoublesEqual(offsets[minIndex].From + GlobalParametersOpenings.AdditionToOffsetM, maxDim) ? maxDim : offsets[minIndex].From + GlobalParametersOpenings.AdditionToOffsetM;
                            offsets[minIndex].ShowNotificationCircle = true;
                            cutElement.CutOffset = offsets[minIndex].CutOffset;
                            offsets = _rangeCollectionItemsManager.ProcessToFromRanges(offsets, 0);
                        }
                        else
                        {
                            // With no candidate, the last rule decides. If minDim lies strictly
                            // inside the last range, that rule is stretched. Otherwise a new rule
                            // is appended after it.
                            double lastFrom = offsets.Last().From;
                            double lastTo = offsets.Last().To;
                            if (lastTo > minDim && lastFrom < minDim)
                            {
                                // Stretches the last rule so that To is at least maxDim, and
                                // raises its Insulation to cover the element.
                                offsets.Last().To = lastTo < maxDim || DoubleUtilities.IsDoublesEqual(lastTo - maxDim, 0) ? maxDim : lastTo;
                                offsets.Last().Insulation = Math.Max(offsets.Last().Insulation, cutElement.CuttingElement.InsulationThickness);
                                offsets.Last().ShowNotificationCircle = true;
                            }
                            else
                            {
                                // The new rule starts at the last To when that is at or below
                                // minDim, and otherwise at minDim. Its To is the larger of start
                                // plus the metric addition and maxDim. For example, last To 80
                                // with minDim 100 starts the rule at 80. The constant sizes come
                                // from the element and are also written back onto it.
                                OffsetsVM os = new OffsetsVM(cutElement.ElementForm)
                                {
                                    ShowNotificationCircle = true,
                                    From = lastTo < minDim || DoubleUtilities.IsDoublesEqual(lastTo - minDim, 0) ? offsets.Last().To : minDim,
                                    To = (lastTo < minDim || DoubleUtilities.IsDoublesEqual(lastTo - minDim, 0) ? offsets.Last().To : minDim) + GlobalParametersOpenings.AdditionToOffsetM < maxDim && !DoubleUtilities.IsDoublesEqual((lastTo < minDim || DoubleUtilities.IsDoublesEqual(lastTo - minDim, 0) ? offsets.Last().To : minDim) + GlobalParametersOpenings.AdditionToOffsetM, maxDim) ? maxDim : (lastTo < minDim || DoubleUtilities.IsDoublesEqual(lastTo - minDim, 0) ? offsets.Last().To : minDim) + GlobalParametersOpenings.AdditionToOffsetM,
                                    Insulation = cutElement.CuttingElement.InsulationThickness,
                                    CutOffset = cutElement.CuttingElement.InsulationThickness,
                                    OpeningDiameterConst = cutElement.Dimentions.ActualDim1,
                                    OpeningWidthConst = cutElement.Dimentions.Dim2,
                                    OpeningHeightConst = cutElement.Dimentions.ActualDim1
                                };
                                cutElement.OpeningDiameterConst = os.OpeningDiameterConst;
                                cutElement.OpeningWidthConst = os.OpeningWidthConst;
                                cutElement.OpeningHeightConst = os.OpeningHeightConst;
                                cutElement.CutOffset = os.CutOffset;
                                offsets.Add(os);
                            }
                            // The appended or stretched list is re-chained before it is assigned
                            // back to the collection.
                            offsets = _rangeCollectionItemsManager.ProcessToFromRanges(offsets, 0);
                        }
                    }
                    // Preview without a matching rule always reports the element as excluded, even
                    // though a rule was just created or stretched for it.
                    excludeReason = ExcludeReason.CutElementOffsetConfigNotFound;
                    // Assigning through the Offsets setter raises the change notification and
                    // attaches the item handler to this collection.
                    Offsets = new ObservableCollectionWithItemChangeEvent<OffsetsVM>(offsets);
                }
            }
        }
    }
}
