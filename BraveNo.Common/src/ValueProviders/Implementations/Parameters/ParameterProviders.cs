using Autodesk.Revit.DB;

using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Common.ValueProviders.Implementations.Parameters
{
    /// <summary>
    /// Finds no parameter.
    /// </summary>
    public class EmptyParameterProvider : IValueProvider<Element, Parameter>
    {
        public Parameter Provide(Element item) => null;
    }

    /// <summary>
    /// The element's built-in parameter.
    /// </summary>
    public class ParameterByBuiltInProvider : IValueProvider<Element, Parameter>
    {
        private readonly BuiltInParameter _parameter;

        public ParameterByBuiltInProvider(BuiltInParameter parameter)
        {
            _parameter = parameter;
        }

        public virtual Parameter Provide(Element item) => item?.get_Parameter(_parameter);
    }

    /// <summary>
    /// The built-in parameter of the element's type.
    /// </summary>
    public class ParameterByTypeBuiltInProvider : ParameterByBuiltInProvider
    {
        public ParameterByTypeBuiltInProvider(BuiltInParameter parameter) : base(parameter)
        {
        }

        public override Parameter Provide(Element item) => base.Provide(ParameterSources.TypeOf(item));
    }

    /// <summary>
    /// The built-in parameter of the family of the element's type.
    /// </summary>
    public class ParameterByFamilyBuiltInProvider : ParameterByBuiltInProvider
    {
        public ParameterByFamilyBuiltInProvider(BuiltInParameter parameter) : base(parameter)
        {
        }

        public override Parameter Provide(Element item) => base.Provide(ParameterSources.FamilyOf(item));
    }

    /// <summary>
    /// The element's parameter of that name, when it is shared (or not) as asked.
    /// </summary>
    public class ParameterByParameterNameProviderAndSharedOrNot : IValueProvider<Element, Parameter>
    {
        private readonly string _name;
        private readonly bool _shared;

        public ParameterByParameterNameProviderAndSharedOrNot(string name, bool shared)
        {
            _name = name;
            _shared = shared;
        }

        public virtual Parameter Provide(Element item)
        {
            var parameter = item?.LookupParameter(_name);
            return parameter != null && parameter.IsShared == _shared ? parameter : null;
        }
    }

    /// <summary>
    /// As ParameterByParameterNameProviderAndSharedOrNot, on the element's type.
    /// </summary>
    public class ParameterByTypeParameterNameProviderAndSharedOrNot : ParameterByParameterNameProviderAndSharedOrNot
    {
        public ParameterByTypeParameterNameProviderAndSharedOrNot(string name, bool shared) : base(name, shared)
        {
        }

        public override Parameter Provide(Element item) => base.Provide(ParameterSources.TypeOf(item));
    }

    /// <summary>
    /// As ParameterByParameterNameProviderAndSharedOrNot, on the family of the element's type.
    /// </summary>
    public class ParameterByFamilyParameterNameProvider : ParameterByParameterNameProviderAndSharedOrNot
    {
        public ParameterByFamilyParameterNameProvider(string name, bool shared) : base(name, shared)
        {
        }

        public override Parameter Provide(Element item) => base.Provide(ParameterSources.FamilyOf(item));
    }

    internal static class ParameterSources
    {
        internal static Element TypeOf(Element item) => item?.Document.GetElement(item.GetTypeId());

        internal static Element FamilyOf(Element item) => (TypeOf(item) as FamilySymbol)?.Family;
    }
}
