using Ac21.T4RDock.Models;
using Prism.Events;
using System;

namespace DranoVio.Events
{
    public class OpenViewEvent : PubSubEvent<OpenViewEventArgs>
    {
    }

    /// <summary>
    /// Target view model type is passed as a Type, so subscribers must resolve or create an
    /// instance from it.
    /// </summary>
    public class OpenViewEventArgs
    {
        /// <summary>
        /// The <see cref="Type"/> of the desired view model.
        /// It usually matches the type of the destination view.
        /// </summary>
        public Type ViewModelType { get; set; }

        /// <summary>
        /// The selected product. Often Recently Used products have a product that is different from their group;
        /// E.g. We can open the AutoCAD Recently Used product, and from within this view, show the Smart Vectorize Beta product (which is still part of AutoCAD).
        /// This can happen when we want to go to the license, or any other, page, and <see cref="Pack"/> should be different from <see cref="PackGroup"/>.
        /// </summary>
        public ProductModel Pack { get; set; }

        /// <summary>
        /// The group of the product that will be shown in the target view model.
        /// </summary>
        public ProductModel PackGroup { get; set; }
    }
}
