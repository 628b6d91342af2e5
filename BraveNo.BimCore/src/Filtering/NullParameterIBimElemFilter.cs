/*
 * Matches elements whose parameter, as returned by the configured value provider, is null.
 */
using System;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace BraveNo.BimCore.Filtering {
    public class NullParameterIBimElemFilter : IFilter<IBimElement> {
        public string Name { get; set; }
        public string Guid { get; set; }

        public IValueProvider<Element, Parameter> ValueProvider { get; set; }

        public NullParameterIBimElemFilter(IValueProvider<Element, Parameter> valueProvider) {
            ValueProvider = valueProvider;
        }

        /// <summary>
        /// A null item passes null to the provider rather than failing here. If the provider
        /// throws, the exception is swallowed and the element does not match, so a failed lookup
        /// never counts as a null parameter.
        /// </summary>
        public bool Belongs(IBimElement item) {
            try {
                return ValueProvider.Provide(item?.E) == null;
            }
            catch (Exception) {
                // ignored
            }

            return false;
        }

        /// <inheritdoc />
        public void Reset() { }
    }
}
