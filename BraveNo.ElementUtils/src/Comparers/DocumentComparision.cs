using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils.Comparers
{
    /// <summary>
    /// Documents are the same when they are one object or are saved under the same title and path
    /// (one model reached through different references).
    /// </summary>
    public class DocumentComparision : IEqualityComparer<Document>
    {
        public bool Equals(Document x, Document y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            return x != null && y != null && !string.IsNullOrEmpty(x.PathName) && x.Title == y.Title && string.Equals(x.PathName, y.PathName, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(Document document)
        {
            return document?.Title?.GetHashCode() ?? 0;
        }
    }
}
