using System;
using System.Collections.Generic;
using System.Globalization;

namespace BraveNo.Utilities.Comparers
{
    /// <summary>
    /// Natural order of the items' texts: digit runs compare by value, so "2" sorts before "10".
    /// </summary>
    public class AlphanumComparatorFast<T> : IComparer<T>
    {
        private readonly bool _ignoreCase;

        public AlphanumComparatorFast(bool ignoreCase = true)
        {
            _ignoreCase = ignoreCase;
        }

        public int Compare(T x, T y)
        {
            string a = x?.ToString() ?? "";
            string b = y?.ToString() ?? "";
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                bool digitA = char.IsDigit(a[i]);
                string chunkA = Chunk(a, ref i, digitA);
                string chunkB = Chunk(b, ref j, char.IsDigit(b[j]));
                int result = digitA && char.IsDigit(chunkB[0])
                    ? CompareNumbers(chunkA, chunkB)
                    : CompareText(chunkA, chunkB);
                if (result != 0)
                {
                    return result;
                }
            }
            return (a.Length - i).CompareTo(b.Length - j);
        }

        protected virtual int CompareText(string a, string b)
        {
            return string.Compare(a, b, _ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        private static string Chunk(string s, ref int index, bool digits)
        {
            int start = index;
            while (index < s.Length && char.IsDigit(s[index]) == digits)
            {
                index++;
            }
            return s.Substring(start, index - start);
        }

        private static int CompareNumbers(string a, string b)
        {
            a = a.TrimStart('0');
            b = b.TrimStart('0');
            return a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
        }
    }

    /// <summary>
    /// Natural order whose text runs compare by the invariant culture, ignoring case.
    /// </summary>
    public class AlphanumComparatorIvariantCultureInfo<T> : AlphanumComparatorFast<T>
    {
        protected override int CompareText(string a, string b)
        {
            return string.Compare(a, b, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase);
        }
    }

    /// <summary>
    /// Doubles are equal within DoubleUtilities' tolerance; all hash alike so that near values
    /// meet.
    /// </summary>
    public class DoubleEqualityComparer : IEqualityComparer<double>
    {
        public bool Equals(double x, double y)
        {
            return DoubleUtilities.IsDoublesEqual(x, y);
        }

        public int GetHashCode(double obj)
        {
            return 0;
        }
    }
}
