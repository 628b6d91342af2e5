/*
 * Identifies a product by its Name and Version strings, serialized as a data contract, with value
 * equality: two instances are equal when both strings match by ordinal comparison, and two nulls
 * count as a match. The typed Equals holds the comparison, the object override and operators route
 * through it, and GetHashCode combines the same two fields.
 */
using System;
using System.Runtime.Serialization;

namespace Norrovo.Distributor.Contracts
{
    /// <summary>
    /// The contract namespace forms part of the serialized shape, so peers exchanging this type
    /// must agree on it.
    /// </summary>
    [DataContract(Namespace = "http://srv.licensing.example/Norrovo.Distributor")]
    public sealed class ProductId : IEquatable<ProductId>
    {
        private string gvx;

        private string gvy;

        [DataMember]
        public string Name
        {
            get
            {
                return gvx;
            }
            set
            {
                gvx = value;
            }
        }

        [DataMember]
        public string Version
        {
            get
            {
                return gvy;
            }
            set
            {
                gvy = value;
            }
        }

        /// <summary>
        /// Version is compared only after Name matches, so ("A","1") against ("A","2") returns
        /// false; a null other also yields false.
        /// </summary>
        public bool Equals(ProductId other)
        {
            if (other != null && Name == other.Name)
            {
                return Version == other.Version;
            }

            return false;
        }

        /// <summary>
        /// Name and Version have public setters, so changing either alters the hash of an instance
        /// already held in a hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            // A null Name or Version hashes as zero, consistent with Equals accepting nulls.
            return (Name == null ? 0 : Name.GetHashCode()) ^ (Version == null ? 0 : Version.GetHashCode());
        }

        public static bool operator ==(ProductId left, ProductId right)
        {
            // A reference check comes first so that two nulls compare equal and an object equals
            // itself cheaply.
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

        public static bool operator !=(ProductId left, ProductId right)
        {
            return !(left == right);
        }

        /// <summary>
        /// A null or non-ProductId argument becomes null through the as-cast, which the typed
        /// Equals rejects.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as ProductId);
        }
    }
}
