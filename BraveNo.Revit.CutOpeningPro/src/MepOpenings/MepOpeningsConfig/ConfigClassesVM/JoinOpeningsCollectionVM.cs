/*
 * Keeps an editable, XML-serialized list of JoinOpeningsVM range rules together with the commands
 * that add, delete, duplicate and reorder them. Every edit copies the list, changes the copy and
 * assigns a new collection through the JoinOpenings setter, which moves the item-change handler
 * onto it. Editing any row's To re-chains all ranges through the shared
 * RangeCollectionItemsManager. GetJoinOpeningSettings picks the rule matching an element pair's
 * dimensions and insulation. In Preview it adds or widens a rule when nothing matches, and it
 * withholds rules that carry the notification mark.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.WPFStyles.Base;
using Autodesk.Revit.DB;
using System.Windows.Input;
using BraveNo.Revit.WPFStyles.ObservableCollections;
using BraveNo.CollectionExtensions.RangedCollection;
using BraveNo.Global;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    [XmlType("JoinOpenings")]
    public class JoinOpeningsCollectionVM : BindableBase
    {
        private bool _showNotificationCircle;
        [XmlIgnore]
        private ICommand _new;
        [XmlIgnore]
        private ICommand _duplicate;
        [XmlIgnore]
        private ICommand _delete;
        [XmlIgnore]
        private ICommand _moveDown;
        [XmlIgnore]
        private ICommand _moveUp;

        /// <summary>
        /// The field initializer bypasses the property setter, so the constructor subscribes this
        /// first collection itself.
        /// </summary>
        private ObservableCollectionWithItemChangeEvent<JoinOpeningsVM> _joinOpenings = [];
        /// <summary>
        /// One manager instance serves every edit in this class that re-chains From/To ranges.
        /// </summary>
        [XmlIgnore]
        private RangeCollectionItemsManager<JoinOpeningsVM> _rangeCollectionItemsManager = new();

        [XmlIgnore]
        public bool ShowNotificationCircle
        {
            get => _showNotificationCircle;
            set => SetProperty(ref _showNotificationCircle, value);
        }
        public ObservableCollectionWithItemChangeEvent<JoinOpeningsVM> JoinOpenings
        {
            get => _joinOpenings;
            set
            {
                // The handler goes on the new collection because edits assign a fresh one; without
                // it, later To edits would no longer re-chain the ranges. The replaced collection
                // is unsubscribed first.
                if (_joinOpenings != null)
                    _joinOpenings.ItemPropertyChanged -= JoinOpenings_ItemPropertyChanged;
                SetProperty(ref _joinOpenings, value);
                _joinOpenings.ItemPropertyChanged += JoinOpenings_ItemPropertyChanged;
            }
        }

        /// <summary>
        /// Only a change to a row's To triggers the re-chain. The rows are copied, processed with a
        /// second argument of 0 (as in every other call here) and assigned back as a new
        /// collection.
        /// </summary>
        private void JoinOpenings_ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null && !string.IsNullOrWhiteSpace(e.PropertyName) && e.PropertyName == nameof(JoinOpeningsVM.To))
            {
                // A null list is replaced by an empty one through the setter, and the Count check
                // below then skips processing.
                if (JoinOpenings == null)
                    JoinOpenings = [];
                if (JoinOpenings.Count > 0)
                {
                    List<JoinOpeningsVM> l = _rangeCollectionItemsManager.ProcessToFromRanges(JoinOpenings.ToList(), 0);
                    JoinOpenings = new ObservableCollectionWithItemChangeEvent<JoinOpeningsVM>(l);
                }
            }
        }

        /// <summary>
        /// Subscribes the initial collection, which was created without going through the setter.
        /// </summary>
        public JoinOpeningsCollectionVM()
        {
            _joinOpenings.ItemPropertyChanged += JoinOpenings_ItemPropertyChanged;
        }
        /// <summary>
        /// Created on first read and cached. The parameter is cast with as, so any other type
        /// arrives as null, and AddNewItem then does nothing. No CanExecute predicate is given.
        /// </summary>
        [XmlIgnore]
        public ICommand New
        {
            get
            {
                if (_new == null)
                {
                    _new = new RelayCommandWithRS(param => AddNewItem(param as DoubleOpeningShapeDocument));
                }

                return _new;
            }
            set
            {
                _new = value;
            }
        }

        /// <summary>
        /// Enabled only while at least one row has IsSelected set. The same predicate guards
        /// Duplicate and both move commands.
        /// </summary>
        [XmlIgnore]
        public ICommand Delete
        {
            get
            {
                if (_delete == null)
                {
                    _delete = new RelayCommandWithRS(
                        param => RemoveItem(),
                        param => IsAnySelected(null)
                    );
                }

                return _delete;
            }
            set
            {
                _delete = value;
            }
        }

        [XmlIgnore]
        public ICommand Duplicate
        {
            get
            {
                if (_duplicate == null)
                {
                    _duplicate = new RelayCommandWithRS(
                        param => DuplicateItem(),
                        param => IsAnySelected(null)
                    );
                }

                return _duplicate;
            }
            set
            {
                _duplicate = value;
            }
        }

        [XmlIgnore]
        public ICommand MoveDown
        {
            get
            {
                if (_moveDown == null)
                {
                    _moveDown = new RelayCommandWithRS(
                        param => MoveItemDown(),
                        param => IsAnySelected(null)
                    );
                }

                return _moveDown;
            }
            set
            {
                _moveDown = value;
            }
        }

        [XmlIgnore]
        public ICommand MoveUp
        {
            get
            {
                if (_moveUp == null)
                {
                    _moveUp = new RelayCommandWithRS(
                        param => MoveItemUp(),
                        param => IsAnySelected(null)
                    );
                }

                return _moveUp;
            }
            set
            {
                _moveUp = value;
            }
        }

        /// <summary>
        /// The new rectangle row starts where the last row ends, or at 0 for an empty list. It
        /// spans one fixed addition chosen by the document's display units. Example: last To 2.0 in
        /// a metric document gives From 2.0 and To 2.0 + AdditionToOffsetM. A null parameter or
        /// document, or any exception, leaves the list unchanged.
        /// </summary>
        public void AddNewItem(DoubleOpeningShapeDocument doubleOpeningShape)
        {
            try
            {
                if (doubleOpeningShape != null && doubleOpeningShape.Doc != null)
                {
                    DisplayUnit displayUnitSystem = doubleOpeningShape.Doc.DisplayUnitSystem;
                    if (JoinOpenings == null)
                        JoinOpenings = new ObservableCollectionWithItemChangeEvent<JoinOpeningsVM>();
                    List<JoinOpeningsVM> l = JoinOpenings.ToList();
                    JoinOpeningsVM item = new(OpeningShape.Rectangle)
                    {
                        From = l.Count == 0 ? 0 : l.Last().To
                    };

                    // To is set while the item is still outside the collection, so the To-change
                    // handler does not run for it. The ranges are also not re-chained after
                    // adding.
                    item.To = item.From + (displayUnitSystem == DisplayUnit.METRIC ?
                        GlobalParametersOpenings.AdditionToOffsetM :
                        GlobalParametersOpenings.AdditionToOffsetI);
                    item.Insulation = doubleOpeningShape.Insulation;
                    l.Add(item);
                    JoinOpenings = new ObservableCollectionWithItemChangeEvent<JoinOpeningsVM>(l);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes every selected row, not just the first. The remaining rows are re-chained. When
        /// none remain, an empty collection is assigned.
        /// </summary>
        public void RemoveItem()
        {
            try
            {
                if (JoinOpenings != null && JoinOpenings.Count > 0)
                {
                    List<JoinOpeningsVM> l = JoinOpenings.ToList();
                    l.RemoveAll(x => x.IsSelected);

                    if (l.Count > 0)
                    {
                        l = _rangeCollectionItemsManager.ProcessToFromRanges(l, 0);
                    }

                    JoinOpenings = new ObservableCollectionWithItemChangeEvent<JoinOpeningsVM>(l);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the first selected row with its From, To, shape, insulation, AutoJoin and
        /// IntersectionOffsetFeet. The copy goes directly after the original. The ranges are not
        /// re-chained, so the copy repeats the original's interval. A null list throws inside the
        /// try and is ignored.
        /// </summary>
        private void DuplicateItem()
        {
            try
            {
                List<JoinOpeningsVM> l = JoinOpenings.ToList();
                var itemToDublicate = l.FirstOrDefault(x => x.IsSelected);
                if (itemToDublicate != null)
                {
                    int currIndex = l.IndexOf(itemToDublicate);
                    JoinOpeningsVM item = new(
                        itemToDublicate.From, itemToDublicate.To,
                        itemToDublicate.Shape, itemToDublicate.Insulation,
                        itemToDublicate.AutoJoin, itemToDublicate.IntersectionOffsetFeet);
                    // Appending at the end and inserting at currIndex + 1 place the copy at the
                    // same position.
                    if (currIndex + 1 == l.Count)
                    {
                        l.Add(item);
                    }
                    else
                    {
                        currIndex++;
                        l.Insert(currIndex, item);
                    }

                    JoinOpenings = new ObservableCollectionWithItemChangeEvent<JoinOpeningsVM>(l);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Swaps the first selected row with the next one. The rows keep their own From and To, and
        /// no re-chaining happens. Example: selected index 2 of 3 rows gives newIndex 3, which is
        /// not below Count, so nothing changes.
        /// </summary>
        private void MoveItemDown()
        {
            try
            {
                if (JoinOpenings != null && JoinOpenings.Count > 0)
                {
                    List<JoinOpeningsVM> l = JoinOpenings.ToList();
                    var itemToMove = l.FirstOrDefault(x => x.IsSelected);
                    if (itemToMove != null)
                    {
                        int index = l.IndexOf(itemToMove);
                        int newIndex = index + 1;
                        if (newIndex < l.Count)
                        {
                            var temp = l[newIndex];
                            l[newIndex] = l[index];
                            l[index] = temp;

                            JoinOpenings = new ObservableCollectionWithItemChangeEvent<JoinOpeningsVM>(l);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mirror of MoveItemDown. It swaps the first selected row with the previous one, and a
        /// selection at index 0 stays put.
        /// </summary>
        private void MoveItemUp()
        {
            try
            {
                if (JoinOpenings != null && JoinOpenings.Count > 0)
                {
                    List<JoinOpeningsVM> l = JoinOpenings.ToList();
                    var itemToMove = l.FirstOrDefault(x => x.IsSelected);
                    if (itemToMove != null)
                    {
                        int index = l.IndexOf(itemToMove);
                        int newIndex = index - 1;
                        if (newIndex >= 0)
                        {
                            var temp = l[newIndex];
                            l[newIndex] = l[index];
                            l[index] = temp;

                            JoinOpenings = new ObservableCollectionWithItemChangeEvent<JoinOpeningsVM>(l);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The argument is ignored. A null list throws inside the try and yields false.
        /// </summary>
        public bool IsAnySelected(object command)
        {
            try
            {
                if (JoinOpenings.Any(x => x.IsSelected))
                    return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Bounds are inclusive with a tolerance through IsDoublesEqual, so a rule matches when
        /// From ≤ dimension ≤ To and Insulation ≥ the element's insulation. For rectangles, Both
        /// needs Dim1 and Dim2 inside the range, Height uses Dim1 and Width uses Dim2. Other shapes
        /// use ActualDim1. The first matching rule in list order wins. Example: rules [0,1] and
        /// [1,2] with Dim1 = 1 under Height match both, and [0,1] is returned. A priority not
        /// listed in the switch leaves offset null.
        /// </summary>
        public JoinOpeningsVM GetJoinOpeningSettings(ElementPair cutElement, RecDimmensionPriority rectDimPriority, PerformAction action)
        {
            JoinOpeningsVM offset = null;

            if (cutElement.CurrentElementForm == OpeningShape.Rectangle)
            {
                switch (rectDimPriority)
                {
                    case RecDimmensionPriority.Both:
                        {
                            offset = _joinOpenings.Where(offset => (offset.From < cutElement.Dimentions.Dim1 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim1)) && (offset.From < cutElement.Dimentions.Dim2 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim2))
                                                                                                                                                    &&
                                                                                                                                                    (offset.To > cutElement.Dimentions.Dim1 || offset.To.IsDoublesEqual(cutElement.Dimentions.Dim1)) && (offset.To > cutElement.Dimentions.Dim2 || offset.To.IsDoublesEqual(cutElement.Dimentions.Dim2))
                                                                                                                                                    &&
                                                                                                                                                    (((offset.Insulation - cutElement.CuttingElement.InsulationThickness) > 0d || offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)))).FirstOrDefault();

                            if (offset != null)
                                break;

                            // Fallback when no range contains the element: among rules with From
                            // at or below the dimension(s) and enough insulation, the one with the
                            // largest From is taken. Example: rules [0,1] and [1,2] with a
                            // dimension of 3 give [1,2].
                            offset = _joinOpenings.Where(offset => (offset.From < cutElement.Dimentions.Dim1 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim1)) && (offset.From < cutElement.Dimentions.Dim2 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim2))
                                                                                                                                                    &&
                                                                                                                                                    (((offset.Insulation - cutElement.CuttingElement.InsulationThickness) > 0d || offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)))).OrderBy(offset => offset.From).LastOrDefault();
                            break;
                        }
                    case RecDimmensionPriority.Height:
                        {
                            offset = _joinOpenings.Where(offset => (offset.From < cutElement.Dimentions.Dim1 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim1)) && (offset.To > cutElement.Dimentions.Dim1 || offset.To.IsDoublesEqual(cutElement.Dimentions.Dim1))
                                                                                                                                                    &&
                                                                                                                                                    (((offset.Insulation - cutElement.CuttingElement.InsulationThickness) > 0d || offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)))).FirstOrDefault();

                            if (offset != null)
                                break;

                            // Same fallback as for Both, but it tests Dim1 alone.
                            offset = _joinOpenings.Where(offset => (((offset.Insulation - cutElement.CuttingElement.InsulationThickness) > 0d || offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)) && (offset.From < cutElement.Dimentions.Dim1 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim1))
                                                                                        )).OrderBy(offset => offset.From).LastOrDefault();
                            break;
                        }
                    case RecDimmensionPriority.Width:
                        {
                            offset = _joinOpenings.Where(offset => (offset.From < cutElement.Dimentions.Dim2 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim2)) && (offset.To > cutElement.Dimentions.Dim2 || offset.To.IsDoublesEqual(cutElement.Dimentions.Dim2))
                                                                                                                                                    &&
                                                                                                                                                    (((offset.Insulation - cutElement.CuttingElement.InsulationThickness) > 0d || offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)))).FirstOrDefault();

                            if (offset != null)
                                break;

                            // Same fallback, but it tests Dim2 alone.
                            offset = _joinOpenings.Where(offset => (((offset.Insulation - cutElement.CuttingElement.InsulationThickness) > 0d || offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)) && (offset.From < cutElement.Dimentions.Dim2 || offset.From.IsDoublesEqual(cutElement.Dimentions.Dim2))
                                                                                        )).OrderBy(offset => offset.From).LastOrDefault();
                            break;
                        }
                }
            }
            else
            {
                // The other shape gets the same containment test followed by the largest-From
                // fallback, both on ActualDim1.
                offset = _joinOpenings.Where(joinVM => (joinVM.From < cutElement.Dimentions.ActualDim1 || joinVM.From.IsDoublesEqual(cutElement.Dimentions.ActualDim1)) && (joinVM.To > cutElement.Dimentions.ActualDim1 || joinVM.To.IsDoublesEqual(cutElement.Dimentions.ActualDim1))
                                                                                                                                     &&
                                                                                                                                     ((joinVM.Insulation - cutElement.CuttingElement.InsulationThickness) > 0d || joinVM.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness))).FirstOrDefault();
                if (offset == null)
                    offset = _joinOpenings.Where(offset => (((offset.Insulation - cutElement.CuttingElement.InsulationThickness) > 0d || offset.Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)) && (offset.From < cutElement.Dimentions.ActualDim1 || offset.From.IsDoublesEqual(cutElement.Dimentions.ActualDim1))
                                                                                        )).OrderBy(offset => offset.From).LastOrDefault();
            }
            // In Preview, an unmatched element widens an existing rule or adds a new one so it
            // becomes covered. The changed rule is marked with the notification circle. The new
            // list is assigned through the setter, which subscribes it and raises the change
            // notification.
            if (action == PerformAction.Preview && offset == null)
            {
                // Assigning the field directly is enough here, because the final list is assigned
                // through the setter further down.
                if (_joinOpenings == null)
                    _joinOpenings = new ObservableCollectionWithItemChangeEvent<JoinOpeningsVM>();
                var l = _joinOpenings.ToList();
                // min and max come from Dim1 and Dim2 whatever the element's shape.
                double min = Math.Min(cutElement.Dimentions.Dim1, cutElement.Dimentions.Dim2);
                double max = Math.Max(cutElement.Dimentions.Dim1, cutElement.Dimentions.Dim2);
                // With no rules, one new marked row reaches up to max and takes the element's
                // insulation. Its From is whatever the shape constructor leaves.
                if (l.Count == 0)
                {
                    JoinOpeningsVM item = new(cutElement.ElementForm)
                    {
                        ShowNotificationCircle = true,
                        To = max,
                        Insulation = cutElement.CuttingElement.InsulationThickness,
                    };
                    l.Add(item);
                }
                else
                {
                    // Candidates are rules with a nonzero From at or below min and enough
                    // insulation. Rules starting at 0 are skipped.
                    Dictionary<int, JoinOpeningsVM> dictOffset = [];
                    for (int i = 0; i < l.Count; i++)
                    {
                        if (l[i] != null && !l[i].From.IsDoublesEqual(0))
                        {
                            if ((min - l[i].From) > 0 || (l[i].From - min).IsDoublesEqual(0))
                            {
                                if (((l[i].Insulation - cutElement.CuttingElement.InsulationThickness) > 0d || l[i].Insulation.IsDoublesEqual(cutElement.CuttingElement.InsulationThickness)))
                                    dictOffset.Add(i, l[i]);
                            }
                        }
                    }
                    if (dictOffset.Count > 0)
                    {
                        // Keeps the candidate with the smallest min - From, so the largest From
                        // not above min. On a tie the later row wins. Example: min 1.5 with
                        // candidates From 0.5 and 1.0 gives differences 1.0 and 0.5, so From 1.0
                        // is chosen.
                        var nearestOffset = dictOffset.Aggregate((x, y) => (min - x.Value.From) < (min - y.Value.From) ? x : y);

                        // To becomes max when From plus the addition stays clearly below max, and
                        // From plus the addition otherwise. So the rule reaches at least max.
                        // Example: From 1.0, max 2.5 and 1.0 + addition < 2.5 give To 2.5.
                        l[nearestOffset.Key].To = ((l[nearestOffset.Key].From + GlobalParametersOpenings.AdditionToOffsetM < max) && !(l[nearestOffset.Key].From + GlobalParametersOpenings.AdditionToOffsetM).IsDoublesEqual(max)) ? max : l[nearestOffset.Key].From + GlobalParametersOpenings.AdditionToOffsetM;
                        l[nearestOffset.Key].ShowNotificationCircle = true;
                        l = _rangeCollectionItemsManager.ProcessToFromRanges(l, 0);
                    }
                    else
                    {
                        var from = l.Last().From;
                        var to = l.Last().To;
                        // If the last rule straddles min, it is stretched to max when To is at or
                        // below max. Otherwise its To is kept. Its insulation is raised to the
                        // element's when smaller, and the rule is marked.
                        if (to > min && from < min)
                        {
                            l.Last().To = to < max || (to - max).IsDoublesEqual(0) ? max : to;
                            l.Last().Insulation = Math.Max(l.Last().Insulation, cutElement.CuttingElement.InsulationThickness);
                            l.Last().ShowNotificationCircle = true;
                        }
                        else
                        {
                            // The new rule starts at the last To when that is at or below min, and
                            // at min otherwise. Example: last [0,1] with min 1.5 gives From 1.
                            // Last [2,3] with min 1.5 gives From 1.5. To then follows the same
                            // rule as for a widened candidate.
                            JoinOpeningsVM item = new(cutElement.ElementForm)
                            {
                                ShowNotificationCircle = true,
                                From = to < min || (to - min).IsDoublesEqual(0) ? l.Last().To : min,
                            };
                            item.To = ((item.From + GlobalParametersOpenings.AdditionToOffsetM < max) && !(item.From + GlobalParametersOpenings.AdditionToOffsetM).IsDoublesEqual(max)) ? max : item.From + GlobalParametersOpenings.AdditionToOffsetM;
                            item.Insulation = cutElement.CuttingElement.InsulationThickness;
                            l.Add(item);
                        }
                        l = _rangeCollectionItemsManager.ProcessToFromRanges(l, 0);
                    }
                }
                JoinOpenings = new ObservableCollectionWithItemChangeEvent<JoinOpeningsVM>(l);
            }

            // Only a matched rule without the notification mark is returned. In Preview a newly
            // added or widened rule is never handed back, and a matching rule still marked from an
            // earlier Preview also gives null.
            if (offset != null && !offset.ShowNotificationCircle)
                return offset;
            return null;
        }
    }
}
