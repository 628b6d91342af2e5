/*
 * Holds the outcome of renumbering one family: the family, a message, and one result per type.
 */
using System.Collections.Generic;
using System.Linq;

using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering
{
	public class FamilyNumberingResult
	{
		public oFamily Family { get; set; }
		public string RenumberingMessage { get; set; }
		public List<TypeNumberingResult> RenumberedTypes { get; set; } = new List<TypeNumberingResult>();

		public bool IsValid()
		{
			var list = this.RenumberedTypes;
			if (list == null)
			{
				return false;
			}
			// A null list is invalid, but an empty list passes, because All is true when there are
			// no items.
			return list.All(x => x.Success == true);
		}
	}
}
