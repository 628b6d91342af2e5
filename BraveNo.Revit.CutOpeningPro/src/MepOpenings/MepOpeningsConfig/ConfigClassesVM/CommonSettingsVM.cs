/*
 * Holds the shared opening settings that are serialized to XML as "CommonSettings". These are
 * minimum-size filters plus the mark text and elevation options, each kept separately for
 * rectangular and round openings. CheckDimensions decides whether an ElementPair is large enough
 * to keep, reading its ElementForm and Dimentions. AssignMarkingAndElevationParameters picks the
 * mark and elevation settings that match the pair's CurrentElementForm and writes them onto it.
 * Setters mostly go through SetProperty so bound views are notified of changes.
 */
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.WPFStyles.Base;
using System.Xml.Serialization;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
	[XmlType("CommonSettings")]
	public class CommonSettingsVM : BindableBase

	{
		#region properties

		private RecDimmensionPriority _recDimPriority = RecDimmensionPriority.Both;

		private RoundDimmensionPriority _roundDimPriority = RoundDimmensionPriority.Diameter;

		/// <summary>
		/// UI-only flag; the XmlIgnore on its property keeps it out of saved settings.
		/// </summary>
		private bool _showNotificationCircle;

		private ElementCategory _elementCat;

		private double _minWidthHeight;

		private string _markRectangle;

		private double _minDiameter;

		private string _markRound;

		/// <summary>
		/// notification Circle that needs to be changed with element selection
		/// </summary>
		[XmlIgnore]
		public bool ShowNotificationCircle
		{
			get => _showNotificationCircle;
			set => SetProperty(ref _showNotificationCircle, value);
		}

		[XmlElement("ElementType")]
		public ElementCategory ElementCat
		{
			get => _elementCat;
			// Assigns the field directly rather than through SetProperty, so changing the category
			// raises no change notification.
			set => _elementCat = value;
		}

		[XmlElement("RectangleDimmensionPriority")]
		public RecDimmensionPriority RectanleDimPriority
		{
			get => _recDimPriority;
			set => SetProperty(ref _recDimPriority, value);
		}

		[XmlElement("MinimumWidthHeight")]
		public double MinWidthHeight
		{
			get => _minWidthHeight;
			set => SetProperty(ref _minWidthHeight, value);
		}

		/// <summary>
		/// Has no XmlElement attribute, so XmlSerializer writes it under its property name.
		/// </summary>
		public string MarkRectangle
		{
			get => _markRectangle;
			set => SetProperty(ref _markRectangle, value);
		}

		[XmlElement("RoundDimmensionPriority")]
		public RoundDimmensionPriority RoundDimPriority
		{
			get => _roundDimPriority;
			set => SetProperty(ref _roundDimPriority, value);
		}

		[XmlElement("MinimumDiameter")]
		public double MinDiameter
		{
			get => _minDiameter;
			set => SetProperty(ref _minDiameter, value);
		}

		public string MarkRound
		{
			get => _markRound;
			set => SetProperty(ref _markRound, value);
		}

		#endregion

		//Elevation calculation system properties

		 #region  new Properties for Elevation parameter calculation

		/// <summary>
		/// determines whether Project levels or level occupied by the family needs to be  used while calculating
		///default value is Project coordinates system
		/// </summary>
		private CalculationSystem _elevationCalculationSystem = CalculationSystem.Project;

		/// <summary>
		/// Elevation system for rectangular openings; round openings use the separate pair below.
		/// </summary>
		public CalculationSystem ElevationCalculationSystem
		{
			get => _elevationCalculationSystem;
			set => SetProperty(ref _elevationCalculationSystem, value);
		}

		private CalculationType _elevationCalculationType = CalculationType.Bottom;
		/// <summary>
		/// determines  how elevation will be calculated default value is Bottom of the element
		/// </summary>
		public CalculationType ElevationCalculationType
		{
			get => _elevationCalculationType;
			set => SetProperty(ref _elevationCalculationType, value);
		}

		public CalculationSystem ElevationRoundCalculationSystem
		{
			get => _elevationRoundCalculationSystem;
			set => SetProperty(ref _elevationRoundCalculationSystem, value);
		}

		public CalculationType ElevationRoundCalculationType
		{
			get => _elevationRoundCalculationType;
			set => SetProperty(ref _elevationRoundCalculationType, value);
		}

		/// <summary>
		/// Round openings default to Project and Center, while rectangular ones default to Project
		/// and Bottom.
		/// </summary>
		private CalculationSystem _elevationRoundCalculationSystem = CalculationSystem.Project;

		private CalculationType _elevationRoundCalculationType = CalculationType.Center;


    #endregion

    #region constructors

    public CommonSettingsVM()
		{

		}


		/// <summary>
		/// Sets the field directly; the other settings keep their field initializers.
		/// </summary>
		public CommonSettingsVM(ElementCategory elementCat)
		{
			_elementCat = elementCat;
		}

		#endregion

		#region methods

		public bool CheckDimensions(ElementPair cutElement)
		{
			return IsDimmensionValid(cutElement);
		}

		/// <summary>
		/// Returns false only when a configured minimum is not met. For example, with
		/// MinWidthHeight 0.5, Dim1 0.4 and Dim2 0.6, Width passes because it checks Dim2, while
		/// Height and Both fail because they check Dim1. Any exception, such as a null pair, falls
		/// through to true.
		/// </summary>
		private bool IsDimmensionValid(ElementPair cutElement)
		{
			try
			{
				if (cutElement.ElementForm == OpeningShape.Rectangle)
				{
					// A minimum that DoubleUtilities treats as equal to zero turns the rectangular
					// filter off.
					if (DoubleUtilities.IsDoublesEqual(MinWidthHeight, 0)) return true;
					switch (RectanleDimPriority)
					{
						case RecDimmensionPriority.Width:
							if (cutElement.Dimentions.Dim2 < MinWidthHeight)
							{
								return false;
							}

							break;

						case RecDimmensionPriority.Height:
							// Height is compared against Dim1; Width above is compared against
							// Dim2.
							if (cutElement.Dimentions.Dim1 < MinWidthHeight)
							{
								return false;
							}

							break;
						case RecDimmensionPriority.Both:
							if ((cutElement.Dimentions.Dim1 < MinWidthHeight) ||
								(cutElement.Dimentions.Dim2 < MinWidthHeight))
							{
								return false;
							}

							break;
					}
				}
				else
				{
					if(DoubleUtilities.IsDoublesEqual(MinDiameter,0)) return true;

					switch (RoundDimPriority)
					{
						case RoundDimmensionPriority.Diameter:
							if (cutElement.Dimentions.Dim1 < MinDiameter)
							{
								return false;
							}

							break;
					}
				}
			}
			catch
			{
				// ignored
			}

			// Reached when the checks pass, when the priority matches no case, or after a
			// swallowed exception.
			return true;
		}

		/// <summary>
		/// Assigns Marking and Elevation parameters to the family instance based on famiy shape i.e. Round or Rectangular
		/// </summary>
		/// <param name="cutElement"></param>
		public void AssignMarkingAndElevationParameters(ElementPair cutElement)
		{
			// A null pair, or a form other than Round or Rectangle, leaves the pair's values
			// unchanged.
			if (cutElement != null)
			{
				// Switches on CurrentElementForm, whereas the dimension check reads ElementForm.
				switch (cutElement.CurrentElementForm)
				{
					case OpeningShape.Round:

						cutElement.MarkingValue = MarkRound;
						cutElement.ElevationSystem = ElevationRoundCalculationSystem;
						cutElement.ElevationPosition = ElevationRoundCalculationType;


						break;
					case OpeningShape.Rectangle:

						cutElement.MarkingValue = MarkRectangle;
						cutElement.ElevationSystem = ElevationCalculationSystem;
						cutElement.ElevationPosition = ElevationCalculationType;

						break;
				}
			}
		}


    #endregion
  }
}
