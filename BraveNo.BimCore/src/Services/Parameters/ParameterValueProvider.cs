using System;

using Autodesk.Revit.DB;

using BraveNo.BimCore.Enums;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Repository.Data.Factory.Interfaces;

namespace BraveNo.BimCore.Services.Parameters
{
    /// <summary>
    /// Reads and writes the value of the parameter that ParameterProvider finds on an element
    /// (a double, int, string or ElementId by storage type); null without a parameter.
    /// </summary>
    public class ParameterValueProvider : IValueGeterAndSetter<Element, Parameter, object>
    {
        public ParameterValueProvider(ParameterSource source)
        {
            Source = source;
        }

        /// <summary>
        /// Where the parameter comes from (the element, its type or family).
        /// </summary>
        public ParameterSource Source { get; }

        public IValueProvider<Element, Parameter> ParameterProvider { get; set; }

        public object Provide(Element item) => ParameterProvider?.Provide(item).GetParameterValue();

        /// <summary>
        /// Writes the value when the parameter is writable and the value fits its storage type.
        /// </summary>
        public virtual void SetValue(Element item, object value)
        {
            var parameter = ParameterProvider?.Provide(item);
            if (parameter == null || parameter.IsReadOnly)
            {
                return;
            }
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    parameter.Set(Convert.ToDouble(value));
                    break;
                case StorageType.Integer:
                    parameter.Set(Convert.ToInt32(value));
                    break;
                case StorageType.ElementId:
                    if (value is ElementId id)
                    {
                        parameter.Set(id);
                    }
                    break;
                default:
                    parameter.Set(value?.ToString());
                    break;
            }
        }
    }

    /// <summary>
    /// Makes the value reader of a parameter, its source told by the element that holds the
    /// parameter; the caller gives the reader its lookup.
    /// </summary>
    public class ParameterValueProviderFactory : IFactory<IValueGeterAndSetter<Element, Parameter, object>, Parameter>
    {
        public IValueGeterAndSetter<Element, Parameter, object> Construct(Parameter p) =>
            new ParameterValueProvider((p.Element is ElementType ? ParameterSource.Type : p.Element is Family ? ParameterSource.Family : ParameterSource.Instance) + (p.IsShared ? 1 : 0));
    }

    /// <summary>
    /// Reads an id parameter (a type or family); it is not written.
    /// </summary>
    public class ElementIdParamGetter : ParameterValueProvider
    {
        public ElementIdParamGetter(ParameterSource source) : base(source)
        {
        }

        public override void SetValue(Element item, object value)
        {
        }
    }

    /// <summary>
    /// A value computed from the element; not written.
    /// </summary>
    public class CalculatedValueProvider : IValueGeterAndSetter<Element, Parameter, object>
    {
        private readonly Func<Element, object> _value;

        public CalculatedValueProvider(Func<Element, object> value)
        {
            _value = value;
        }

        public IValueProvider<Element, Parameter> ParameterProvider { get; set; }

        public object Provide(Element item) => item == null ? null : _value(item);

        public void SetValue(Element item, object value)
        {
        }
    }
}
