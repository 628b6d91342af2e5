/*
 * Grouping key that reads a value from an item's underlying Revit Element through a per-element
 * provider and passes it through a formatter. It can then cut a piece out of the value's text
 * form. The formatter defaults to an empty provider, and the constructor replaces the default
 * element provider with its argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Common.Grouping;
using BraveNo.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Implementations;
using BraveNo.Revit.UnitUtilities;

namespace BraveNo.BimCore.Services.GroupingKeys
{
    public class ParamInfoKeyProvider<T> : IKeyProvider<T>
    where T: IBimElement
    {
        public string Guid { get; set; }

        public string Name { get; set; }

        public IValueProvider<T, object> KeyValueProvider { get; set; }
        public string SplitValueCharacter { get; set; }
        public int TakeSplitMember { get; set; }
        public int NumberOfLetters { get; set; }

        public IValueProvider<Element, object> KeyValueProviderByElement { get; set; }
            = new EmptyValueProvider<Element, Parameter, object>();

        public IValueProvider<object, object> KeyValueFormatter { get; set; }
            = new GenericEmptyValueProvider<object>();

        public ParamInfoKeyProvider(string name, string guid, 
            IValueProvider<Element, object> keyValueProviderByElement)
        {
            Name = name;
            Guid = guid;
            KeyValueProviderByElement = keyValueProviderByElement;

        }

        public object Provide(T item)
        {
            var o = KeyValueFormatter.Provide(KeyValueProviderByElement.Provide(item.E));
            try
            {
                // Splitting applies only when a non-blank separator and a positive TakeSplitMember
                // are set. Otherwise the formatted value is returned unchanged and keeps its type.
                if (!(string.IsNullOrWhiteSpace(SplitValueCharacter))
                    && TakeSplitMember > 0)
                {
                    if (!(string.IsNullOrWhiteSpace((o?.ToString()))))
                    {
                        string t = string.Empty;
                        // StringSplitOptions.None keeps empty segments, and TakeSplitMember is
                        // 1-based. Example: "Wall_Exterior_200" with "_", member 2 and
                        // NumberOfLetters 3 gives segments Wall, Exterior and 200, picks Exterior,
                        // and returns "Ext". Asking for member 4 leaves t empty, so an empty
                        // string is returned rather than the original value.
                        var va = o?.ToString().Split(new List<string>(){SplitValueCharacter}.ToArray(), 
                            StringSplitOptions.None).ToList();
                        if (va.Count>TakeSplitMember-1)
                        {
                            t = va[TakeSplitMember - 1];
                        }

                        if (!(string.IsNullOrWhiteSpace(t))
                            && NumberOfLetters>0)
                        {
                            t = t.Substring(0, Math.Min(NumberOfLetters, t.Length));
                        }

                        return t;
                    }
                }
            }
            catch { }
            // Reached when splitting is off or the text is blank, and also after any exception in
            // the split, which is swallowed.
            return o;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
