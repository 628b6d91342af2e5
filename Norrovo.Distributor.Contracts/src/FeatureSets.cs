/*
 * These are small set helpers over feature names: SetOperations builds and formats string sets,
 * and SupersetCheck tests whether a set holds every required item.
 */
using System;
using System.Collections.Generic;

public static class FeatureSets
{
    [Serializable]
    public sealed class SetOperations
    {
        public static Func<IEnumerable<string>, HashSet<string>> CreateSetCache;

        public static Func<ISet<string>, string> FormatSetCache;

        public static readonly SetOperations Instance = new SetOperations();

        public SetOperations()
        {
        }

        public HashSet<string> CreateSet(IEnumerable<string> items)
        {
            return new HashSet<string>(items);
        }

        public string FormatSet(ISet<string> set)
        {
            // The set {a, b} gives "{a, b}" and an empty set gives "{}". Items appear in the set's
            // own enumeration order.
            return "{" + string.Join(", ", set) + "}";
        }
    }

    public sealed class SupersetCheck
    {
        public string[] RequiredItems;

        public bool ContainsAll(ISet<string> set)
        {
            return set.IsSupersetOf(RequiredItems);
        }
    }
}
