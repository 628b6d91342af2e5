/*
 * Describes one part of a generated numbering mark. It holds the parameter the part is built from,
 * formatting options (spaces, prefix, suffix, start number, letters, units) and a flag marking the
 * main calculated part. Equality and hashing look at Parameter alone, so two parts with the same
 * parameter but different formatting count as equal.
 */
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration
{
    public class NumberingPart<T>
        : System.IEquatable<NumberingPart<T>>
          where T : class
    {
        public bool IsMainCalculatedPart { get; set; }
        public T Parameter { get; set; }
        public int Spaces { get; set; }
        public bool AppendUnits { get; set; }
        public string Prefix { get; set; }
        /// <summary>
        /// Starts at 1 for the parameterless, single-argument and two-argument constructors; only
        /// the six-argument constructor overwrites it.
        /// </summary>
        public int StartNr { get; set; } = 1;
        public string Suffix { get; set; }
        public bool Letters { get; set; }

        public NumberingPart()
        {
        }

        public NumberingPart(T parameter)
        {
            Parameter = parameter;
        }
        public NumberingPart(T parameter, bool isMainCalculatedPart) : this(parameter)
        {
            IsMainCalculatedPart = isMainCalculatedPart;
        }
        public NumberingPart(T parameter, int spaces, int startNr, string prefix, string suffix, bool letters)
        {
            Parameter = parameter;
            Spaces = spaces;
            Prefix = prefix;
            StartNr = startNr;
            Suffix = suffix;
            Letters = letters;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as NumberingPart<T>);
        }

        public bool Equals(NumberingPart<T> other)
        {
            // Equal when the Parameter hash codes match; a null other gives an int? of null, so
            // the comparison is false.
            return GetHashCode() == other?.GetHashCode();
        }

        public override int GetHashCode()
        {
            // Parameter must be set before hashing or comparing, since its GetHashCode is called
            // directly.
            return Parameter.GetHashCode();
        }
    }
}
