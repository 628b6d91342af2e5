/*
 * Builds a composite group key by joining the values of several key providers, each preceded by a
 * dash.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;

namespace BraveNo.Common.Grouping
{
    public class GroupKeyConstructor<T> : IGroupKeyProvider<T>
    {
        public List<IKeyProvider<T>> ValueProviders
        {
            get;
            set;
        }

        public GroupKeyConstructor(List<IKeyProvider<T>> valueProviders)
        {
            ValueProviders = valueProviders;
        }

        /// <summary>
        /// For example, providers yielding "A", null and 3 give "-A--3". A null or empty provider
        /// list gives an empty string.
        /// </summary>
        public string Provide(T item)
        {
            var txt = new StringBuilder();
            if (!CollectionUtils.IsNullOrEmptyIList(ValueProviders))
            {
                foreach (var provider in ValueProviders)
                {
                    txt.Append("-");
                    txt.Append(provider.Provide(item)?.ToString() ?? "");
                }
            }

            return txt.ToString();
        }
    }
}
