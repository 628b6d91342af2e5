using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.ModelValueGetters
{
    /// <summary>
    /// One value read from the item.
    /// </summary>
    public class ValueGetter<T> : IManyFactory<object, T>
    {
        private readonly Func<T, object> _getter;

        public ValueGetter(Func<T, object> getter)
        {
            _getter = getter;
        }

        public IEnumerable<object> Construct(T item)
        {
            yield return item == null ? null : _getter(item);
        }
    }

    /// <summary>
    /// The values of a type parameter in one type; none where the type lacks it.
    /// </summary>
    public class TypeParameterValueGetter : IManyFactory<object, oType>
    {
        private readonly string _parameterName;

        public TypeParameterValueGetter(string parameterName)
        {
            _parameterName = parameterName;
        }

        public IEnumerable<object> Construct(oType type)
        {
            return (type?.Parameters ?? new List<ParameterData>())
                .Where(p => string.Equals(p.ParameterName, _parameterName, StringComparison.OrdinalIgnoreCase))
                .Select(p => (object)p.ParameterValue);
        }
    }

    /// <summary>
    /// The values the type getter reads from every type of the family.
    /// </summary>
    public class FamilyTypeValuesGetter : IManyFactory<object, oFamily>
    {
        private readonly IManyFactory<object, oType> _typeGetter;

        public FamilyTypeValuesGetter(IManyFactory<object, oType> typeGetter)
        {
            _typeGetter = typeGetter;
        }

        public IEnumerable<object> Construct(oFamily family)
        {
            return (family?.Types ?? new List<oType>()).SelectMany(t => _typeGetter.Construct(t));
        }
    }

    /// <summary>
    /// The values of a parameter in the family: in every type, and as a family parameter.
    /// </summary>
    public class FamilyTypeParameterValueGetter : IManyFactory<object, oFamily>
    {
        private readonly TypeParameterValueGetter _typeGetter;
        private readonly string _parameterName;

        public FamilyTypeParameterValueGetter(TypeParameterValueGetter typeGetter, string parameterName)
        {
            _typeGetter = typeGetter;
            _parameterName = parameterName;
        }

        public IEnumerable<object> Construct(oFamily family)
        {
            IEnumerable<object> familyValues = (family?.FamilyParameters ?? new List<ParameterData>())
                .Where(p => string.Equals(p.ParameterName, _parameterName, StringComparison.OrdinalIgnoreCase))
                .Select(p => (object)p.ParameterValue);
            return new FamilyTypeValuesGetter(_typeGetter).Construct(family).Concat(familyValues);
        }
    }

    /// <summary>
    /// What the selector reads from every parameter of the family's types and of the family.
    /// </summary>
    public class FamilyTypeParameterValuesGetter : IManyFactory<object, oFamily>
    {
        private readonly Func<ParameterData, object> _selector;

        public FamilyTypeParameterValuesGetter(Func<ParameterData, object> selector)
        {
            _selector = selector;
        }

        public IEnumerable<object> Construct(oFamily family)
        {
            IEnumerable<ParameterData> typeParameters = (family?.Types ?? new List<oType>())
                .SelectMany(t => t.Parameters ?? new List<ParameterData>());
            return typeParameters.Concat(family?.FamilyParameters ?? new List<ParameterData>()).Select(_selector);
        }
    }
}
