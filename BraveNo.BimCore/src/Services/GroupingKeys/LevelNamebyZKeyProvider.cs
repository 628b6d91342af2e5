/*
 * Grouping key that labels an element by level name, delegating to a LevelNamebyZProvider. Name
 * and Guid default to fixed values, so every instance starts with the static GUID.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.BimCore.Services.ElementPropertiesProviders;
using BraveNo.Common.Grouping;
using BraveNo.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;
using System.Xml.Serialization;

namespace BraveNo.BimCore.Services.GroupingKeys
{
    public class LevelNamebyZKeyProvider<T> : IKeyProvider<T>
        where T : IBimElement
    {
        public string Guid { get; set; } = GUID;
        public string Name { get; set; } = "By Level";

        [XmlIgnore]
        public static string GUID = "909CB72E-4FE6-4DE4-B282-786B4433C020";

        /// <summary>
        /// The cast uses as, so if LevelNamebyZProvider does not implement IValueProvider&lt;T,
        /// object&gt; for the given T, the property starts null and Provide returns null.
        /// </summary>
        public IValueProvider<T, object> KeyValueProvider { get; set; }
            = (object)new LevelNamebyZProvider() as IValueProvider<T, object>;

        public IValueProvider<object, object> KeyValueFormatter { get; set; }

        public string SplitValueCharacter { get; set; }

        public int TakeSplitMember { get; set; }

        public int NumberOfLetters { get; set; }

        public object Provide(T item)
        {
            return KeyValueProvider?.Provide(item);
        }
    }
}
