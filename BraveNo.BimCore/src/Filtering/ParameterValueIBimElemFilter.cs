/*
 * Matches elements by comparing a parameter value against a criterion converted to the API form.
 */
using System;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.ValueConverter.Implementations;
using BraveNo.Common.ValueConverter.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace BraveNo.BimCore.Filtering {
  public class ParameterValueIBimElemFilter : IFilter<IBimElement> {

    public string Name { get; set; }
    public string Guid { get; set; }

    public object Criteria { get; set; }
    public IValueGeterAndSetter<Element, Parameter, object> ValueProvider { get; set; }
    public ICriteriaComparer<Element, Parameter, object> CriteriaComparer { get; set; }
    public IValueConverter<object, object> CriteriaValueConverterToApi { get; set; }


    /// <summary>
    /// With no comparer set, the null-conditional call skips its arguments entirely, so the
    /// element, provider and converter are never touched and every item matches. Otherwise the
    /// criterion is converted on each call.
    /// </summary>
    public bool Belongs(IBimElement item) {
      return
        CriteriaComparer?.MeetsCriteria(item.E, ValueProvider, CriteriaValueConverterToApi.Convert(Criteria))
        ?? true;
    }

    /// <inheritdoc />
    public void Reset() { }
  }
}
