/*
 * Gives each family a single IntegerFilter keyed by its category id, and that filter's display
 * text comes from the document's category name.
 */
using System.Collections.Generic;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using Autodesk.Revit.DB;
using BraveNo.Utilities;
using BraveNo.Utilities.Extensions;
using System;
using static BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories {
    public class CategoryFilterFactory : IFilterFactory<oFamily> {
        private readonly Func<int, string> _nameProvider;

        public CategoryFilterFactory(DocumentContainer docH) {
            // The id is cast to BuiltInCategory. The fallback name drops the first four characters
            // of the enum name and then adds spaces, so OST_Walls becomes Walls before spacing.
            // The fallback string is built on every call, before the lookup runs.
            _nameProvider = (v) => CategoryUtils.GetCategoryName(docH.Doc, (BuiltInCategory)v, ((BuiltInCategory)v).ToString().Substring(4).AddSpacesBeforeUppers());
        }

        public List<ITreeFilter<oFamily>> Construct(oFamily item) {
            List<ITreeFilter<oFamily>> filters = new List<ITreeFilter<oFamily>> {
                 new IntegerFilter<oFamily>(item.CategoryID, _nameProvider)
            };
            return filters;
        }
    }
}
