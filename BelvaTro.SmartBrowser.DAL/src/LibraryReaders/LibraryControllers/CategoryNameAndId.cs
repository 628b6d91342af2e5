/*
 * Holds a category's name and numeric id and compares instances by Id alone, so two objects with
 * different names but the same Id are equal and hash alike.
 */
using System;

namespace BelvaTro.SmartBrowser.DAL.LibraryReaders.LibraryControllers
{
    public class CategoryNameAndId: IEquatable<CategoryNameAndId>
    {
        public string Name { get; set; }

        public int Id { get; set; } = -1;

        public CategoryNameAndId(string name, int id)
        {
            Name = name;
            Id = id;
        }


        public override bool Equals(object obj)
        {
            return Equals(obj as CategoryNameAndId);
        }

        /// <summary>
        /// A null other makes other?.Id a null int?, so the comparison is false rather than
        /// throwing.
        /// </summary>
        public bool Equals(CategoryNameAndId other)
        {
            return Id == other?.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
