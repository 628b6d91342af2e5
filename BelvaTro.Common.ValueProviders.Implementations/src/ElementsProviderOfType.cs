namespace BelvaTro.Common.ValueProviders.Implementations.ElementValues
{
    using System;
    using BelvaTro.Common.ValueProviders.Interfaces;
    using BelvaTro.ElementUtils;
    using Autodesk.Revit.DB;
    using System.Collections.Generic;
    /// <summary>
    /// A value provider for a list of Elements
    /// of the given Type
    /// </summary>
    public class ElementsProviderOfType : IValueProvider<Document, List<Element>>
    {
        /// <summary>
        /// Fixed at construction; Provide never changes it.
        /// </summary>
        private Type _type;

        public ElementsProviderOfType(Type type)
        {
            _type = type;
        }

        /// <summary>
        /// Provides a list of Elements in the provided Document
        /// </summary>
        public List<Element> Provide(Document doc)
        {
            // Which elements match _type is decided by CollectorUtils; a new list is returned on
            // every call, so the result reflects the document at call time.
            return CollectorUtils.GetElementsOfCategoryClass(doc, _type);
        }
    }
}
