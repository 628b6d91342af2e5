/*
 * Builds the default structural opening settings: a new settings object with insertion, extension
 * and join sections, where only the maximum distance between architectural and structural elements
 * differs from its type default.
 */
using BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig;
using BraveNo.Repository.Data.Factory.Interfaces;

namespace BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig
{
	public class DefaultSettingsFactory : IFactory<StructuralOpeningsSettings>
	{
		public StructuralOpeningsSettings Construct()
		{
			StructuralOpeningsSettings settings = new StructuralOpeningsSettings();

			InsertOpeningsSettings insertSettings = new InsertOpeningsSettings();
			// 400 mm expressed in feet
			insertSettings.MaximumDistanceBetweenArchAndStruct = 1.3123359580052494;
			
			// The extension and join sections keep their field defaults.
			ExtendOpeningSettings extendSettings = new ExtendOpeningSettings();
			JoinOpeningSettings joinSettings = new JoinOpeningSettings();

			settings.InsertionSettings = insertSettings;
			settings.ExpansionSettings = extendSettings;
			settings.JoinerySettings = joinSettings;

			return settings;
		}
	}
}
