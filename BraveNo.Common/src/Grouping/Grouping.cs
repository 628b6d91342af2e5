/*
 * Simple IGrouping that keeps a key and the element sequence it was given. It enumerates that
 * sequence directly, so later changes to a passed list show up, and each instance gets a new
 * random GUID string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Common.Grouping
{
    public class Grouping<TKey, TElement> : IGrouping<TKey, TElement>
    {
        public string GUID { get; set; } = System.Guid.NewGuid().ToString();
        private readonly TKey key;
        private readonly IEnumerable<TElement> values;

        public Grouping(TKey key, IEnumerable<TElement> values)
        {
            if (values == null)
                throw new ArgumentNullException("values");

            this.key = key;
            this.values = values;
        }

        /// <summary>
        /// A List argument binds here as the more specific overload, which skips the null check of
        /// the other constructor.
        /// </summary>
        public Grouping(TKey key, List<TElement> detailParts)
        {
            this.key = key;
            this.values = detailParts;
        }

        public TKey Key
        {
            get { return this.key; }
        }

        public IEnumerator<TElement> GetEnumerator()
        {
            return this.values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
