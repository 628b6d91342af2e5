using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.SharedParameters
{
    public static class SharedParameters
    {
        /// <summary>
        /// Binds the shared parameter definition to the categories as a project parameter (on
        /// instances, else on types), in a transaction of its own when none is open. False when
        /// the definition is bound already or nothing could be bound.
        /// </summary>
        public static bool CreateSharedParameter(Document doc, Definition definition, bool isInstance, List<Category> categories)
        {
            var categorySet = new CategorySet();
            foreach (Category category in categories)
            {
                if (category != null)
                {
                    categorySet.Insert(category);
                }
            }
            if (definition == null || categorySet.IsEmpty || doc.ParameterBindings.Contains(definition))
            {
                return false;
            }

            Binding binding = isInstance ? (Binding)new InstanceBinding(categorySet) : new TypeBinding(categorySet);
            if (doc.IsModifiable)
            {
                return doc.ParameterBindings.Insert(definition, binding, BuiltInParameterGroup.PG_DATA);
            }
            using (var transaction = new Transaction(doc, "Create shared parameter"))
            {
                transaction.Start();
                bool inserted = doc.ParameterBindings.Insert(definition, binding, BuiltInParameterGroup.PG_DATA);
                transaction.Commit();
                return inserted;
            }
        }
    }
}
