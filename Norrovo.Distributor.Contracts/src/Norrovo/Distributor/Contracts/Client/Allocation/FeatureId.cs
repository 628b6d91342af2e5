/*
 * FeatureId is a data-contract identifier for a feature whose equality rests only on Name,
 * compared with ordinal string equality.
 */
using System;
using System.Runtime.Serialization;

namespace Norrovo.Distributor.Contracts.Client.Allocation
{
    [DataContract(Namespace = "http://srv.licensing.example/Norrovo.Distributor")]
    public sealed class FeatureId : IEquatable<FeatureId>
    {
        private string mjm;

        [DataMember]
        public string Name
        {
            get
            {
                return mjm;
            }
            set
            {
                mjm = value;
            }
        }

        public bool Equals(FeatureId other)
        {
            return other != null && Name == other.Name;
        }

        public override int GetHashCode()
        {
            // GetHashCode throws NullReferenceException when Name is null, so a FeatureId without
            // a name cannot serve as a dictionary key or set item.
            return Name.GetHashCode();
        }

        public static bool operator ==(FeatureId left, FeatureId right)
        {
            // The reference check comes first and covers both the same instance and two nulls; the
            // null check that follows keeps left.Equals from being called on null.
            if ((object)left == (object)right)
            {
                return true;
            }

            if ((object)left == null || (object)right == null)
            {
                return false;
            }

            return left.Equals(right);
        }

        public static bool operator !=(FeatureId left, FeatureId right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FeatureId);
        }
    }
}
