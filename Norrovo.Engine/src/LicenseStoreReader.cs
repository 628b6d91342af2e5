/*
 * Holds an identity tuple and untyped state for reading license entries. Its nested closures bind
 * a filter and key to the owner's uht and uhz. EntrySelectors supplies shared projection and
 * filter delegates.
 */
using System;

#pragma warning disable 1591

public partial class LicenseStoreReader {

    public System.Tuple<string, string, string> identity;

    public object primary;

    public object secondary;

    public object tertiary;

    public LicenseStoreReader()
    {
    }

    public sealed class MatchClosure
    {
        public LicenseStoreReader owner;
        public System.Func<cB2025_fensadex, bool> filter;
        public MatchClosure()
        {
        }
        /// <summary>
        /// Binds the filter so uht can run as a one-argument predicate over (entry, license data)
        /// pairs.
        /// </summary>
        public bool Matches(System.Tuple<LicenseEntry, cB2025_fensadex> entry)
        {
            return owner.uht(entry, filter);
        }
    }

    [Serializable]
    public sealed class EntrySelectors
    {
        public EntrySelectors()
        {
        }

        /// <summary>
        /// Picks out the license data half of a pair and ignores the LicenseEntry half.
        /// </summary>
        public cB2025_fensadex SelectLicenseData(System.Tuple<LicenseEntry, cB2025_fensadex> entry)
        {
            return entry.Item2;
        }

        public bool IsNotNull(byte[] content)
        {
            // Used as a filter that drops null byte arrays, for example the result of Read when it
            // yields null.
            return content != null;
        }

        public string SelectFeatureName(vj2025_fensadex feature)
        {
            return feature.fxz;
        }

        public static readonly EntrySelectors Instance = new EntrySelectors();

        public static Func<System.Tuple<LicenseEntry, cB2025_fensadex>, cB2025_fensadex> licenseDataSelector;

        public static Func<byte[], bool> nonNullFilter;

        public static Func<vj2025_fensadex, string> featureNameSelector;
    }

    public sealed class ReadClosure
    {
        public LicenseStoreReader owner;
        public System.Func<cB2025_fensadex, bool> filter;
        public string key;
        public ReadClosure()
        {
        }
        /// <summary>
        /// Binds the filter and key so uhz can run as a one-argument projection from a pair to
        /// bytes.
        /// </summary>
        public byte[] Read(System.Tuple<LicenseEntry, cB2025_fensadex> entry)
        {
            return owner.uhz(entry, filter, key);
        }
    }
}
