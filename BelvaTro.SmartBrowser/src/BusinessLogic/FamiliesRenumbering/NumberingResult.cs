/*
 * Result containers for renumbering. NumberingResult gathers per-family results,
 * ElementRenumbererResult wraps the marked items that LibraryFamiliesRenumberer returns, and
 * ElementAndCalculatedNumber pairs an element with its group number and calculated mark.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering
{
	public class NumberingResult
	{
		/// <summary>
		/// True when any type in any family succeeded. An empty family list gives false.
		/// </summary>
		public bool AnyValid()
		{
			return RenumberedFamilies.Any(x => x.RenumberedTypes.Any(t => t.Success));
		}

		public List<FamilyNumberingResult> RenumberedFamilies { get; set; } = new List<FamilyNumberingResult>();	
	}

	public class ElementRenumbererResult<T>
	{
		public ElementRenumbererResult(List<T> markedItems)
		{
			this.MarkedItems = markedItems;
		}

		public List<T> MarkedItems { get; set; }
	}

	public class ElementAndCalculatedNumber<T>
	{

		public ElementAndCalculatedNumber(int number, string calculatedMark, T element) 
		{
			this.Number = number;
			this.CalculatedMark = calculatedMark;
			this.Element = element;
		}

		public T Element { get; set; }
		public int Number { get; set; }		
		public string CalculatedMark { get; set; }
	}

}
