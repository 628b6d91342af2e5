/*
 * Creates an ElementsProviderByView for the given view, so ScheduleElementsProvider can get a
 * view's elements through the factory interface.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.BimCore.Services.ElementProviders
{
    public class ViewElementsProviderFactory : IFactory<IProvider<IEnumerable<IBimElement>>, View>
    {
        public IProvider<IEnumerable<IBimElement>> Construct(View view)
        {
            return new ElementsProviderByView(view);
        }
    }
}
