/*
 * Returns the elements of a schedule view, ordered by the schedule's sort fields where possible.
 * The elements come from a provider that ViewElementsProviderFactory builds for the view.
 * ParamInfosByElementsProvider lists their parameters, and those whose id matches a sort field are
 * put in sort-field order and paired with a direction. SortingKeysProviderByParamInfos turns the
 * pairs into key providers, and SorterByGrouping reorders the elements with them. If any stage
 * yields nothing, the set is returned unsorted.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.BimCore.Services.Parameters;
using BraveNo.BimCore.Services.SortingByGrouping;
using BraveNo.Common.Grouping;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.BimCore.Services.ElementProviders
{
    public class ScheduleElementsProvider : IValueProvider<ViewSchedule, IEnumerable<IBimElement>>
    {
        /// <summary>
        /// Both helpers are created once in the constructor from this container and reused on every
        /// call.
        /// </summary>
        private DocumentContainer _docH;
        private IFactory<IProvider<IEnumerable<IBimElement>>, View> _viewElementsProviderFactory;
        private IValueProvider<IEnumerable<IBimElement>, IEnumerable<ParamInfo>> _parametersProvider;

        public ScheduleElementsProvider(DocumentContainer docH)
        {
            this._docH = docH;
            this._viewElementsProviderFactory = new ViewElementsProviderFactory();
            this._parametersProvider = new ParamInfosByElementsProvider(_docH);
        }

        public IEnumerable<IBimElement> Provide(ViewSchedule viewSchedule)
        {
            //получим набор элементов из которых формируется спецификация
            var setElements = this._viewElementsProviderFactory.Construct(viewSchedule).Provide();

            if (setElements != null && setElements.Any())
            {
                // Each entry pairs a schedule Field with its SortField. Fields and parameters are
                // matched by the integer value of the parameter id.
                var sortFiledsExtended = viewSchedule.GetScheduleSortFiledsExtended();

                if (!sortFiledsExtended.IsNullOrEmptyIList())
                {
                    //получаем максимально возможный набор параметров элементов
                    var allElementsParameters = this._parametersProvider.Provide(setElements);

                    if (allElementsParameters.Any())
                    {
                        //получаем набор параметров для группировки
                        var sortGroupParameters = allElementsParameters.Where(x => sortFiledsExtended.Any(f => f.Field.ParameterId.IntegerValue == x.P.Id.IntegerValue))
                            .Select(x => x)?.ToList();

                        if (!sortGroupParameters.IsNullOrEmptyIList())
                        {
                            // Puts the matched parameters into schedule sort order. For example,
                            // sort fields for parameter ids 7 then 3 place the ParamInfo for 7
                            // first, whatever order the parameter provider returned.
                            sortGroupParameters = sortGroupParameters.OrderBy(d => sortFiledsExtended.
                                FindIndex(x => x.Field.ParameterId.IntegerValue == d.P.Id.IntegerValue)).ToList();

                            // System.Data.SqlClient.SortOrder is used only as an
                            // ascending/descending flag.
                            List<Tuple<ParamInfo, System.Data.SqlClient.SortOrder>> tupleParameters = 
                                new List<Tuple<ParamInfo, System.Data.SqlClient.SortOrder>>();
                            for (int i = 0; i < sortGroupParameters.Count; i++)
                            {
                                // Find takes the first sort field for this parameter.
                                // ScheduleSortOrder.Ascending maps to Ascending, and any other
                                // value maps to Descending.
                                var sortOrder = sortFiledsExtended.Find(x => x.Field.ParameterId.IntegerValue == sortGroupParameters[i].P.Id.IntegerValue).SortField.SortOrder
                                    == ScheduleSortOrder.Ascending ?
                                    System.Data.SqlClient.SortOrder.Ascending :
                                    System.Data.SqlClient.SortOrder.Descending;
                                tupleParameters.Add(Tuple.Create(sortGroupParameters[i], sortOrder));
                            }

                            // SortingKeysProviderByParamInfos reorders its input by display group
                            // and parameter group, so the final key order can differ from the
                            // schedule order built above.
                            var sortKeyProviders = new SortingKeysProviderByParamInfos(new Services.GroupingKeys.KeyValueFormatterProvider()).Provide(tupleParameters)?.ToList();

                            if (sortKeyProviders != null && sortKeyProviders.Any())
                            {
                                // The sorted result is materialised so the returned sequence is
                                // not re-sorted on each enumeration.
                                setElements = new SorterByGrouping(sortKeyProviders).Provide(setElements).ToList();
                            }
                        }
                    }
                }                
            }
            // When no sorting applied, this returns the original set, which may be null or empty.
            return setElements;
        }
    }
}
