/*
 * Assembles the composite change detector for one document manager. Each call builds a fresh
 * ordered list of detectors, all given the same docH, and wraps it in MepOpeningChangesProvider.
 * That composite stops at the first detector reporting Delete or Unjoin, so the order of the Add
 * calls below is part of the behaviour. The cutting element presence check is the only optional
 * detector and, when enabled, runs first.
 */
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.CuttingElementCheckers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.DimensionsChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.ElevationChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.HostChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.MepCurveDimensionsChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.OffsetChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.PositionChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.ShapeChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.SystemChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.TypeChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider
{
    /// <summary>
    /// Фабрика объекта IChangesProvider- провайдера изменений
    /// </summary>
    public class MepOpeningChangesProviderFactory : IFactory<IChangesProvider, CutDocumentManager>
    {        
        /// <summary>
        /// Configuration supplied once and read again on every Construct call.
        /// </summary>
        private ConfigurationVM _config;

        public MepOpeningChangesProviderFactory(ConfigurationVM config)
        {
            _config = config;
        }

        public IChangesProvider Construct(CutDocumentManager docH)
        {
            var changesProviders = new List<IChangesProvider>();

            // Comparing with true means a null config, or null MainSettings, leaves the presence
            // check out rather than failing.
            if (_config?.MainSettings?.CheckCuttingElementsPresence == true)
            {
                changesProviders.Add(new CuttingElementCheckChangeProvider(docH));
            }            

            // One insertion data provider is built per Construct call, from
            // IntersectionResultOnlyByPlanesProvider through OpeningInsertionDataProviderFactory.
            // It is shared by the depth and intersection detectors below, so both work from the
            // same calculation setup.
            var intersectionCalculationProvider = new IntersectionResultOnlyByPlanesProvider(docH);
            var insertionDataProvider = new OpeningInsertionDataProviderFactory(
                true, 
                intersectionCalculationProvider).Construct(docH);

            changesProviders.Add(new DepthChangeProvider(docH, insertionDataProvider));
            changesProviders.Add(new MepCurveIntersectionCheckChangeProvider(docH, insertionDataProvider));

            changesProviders.Add(new MepCurveSystemChangeProvider(docH));
            
            changesProviders.Add(new OffsetChangeProvider(docH));
            
            // MepCurveDimensionsChangeProvider runs before DimensionsChangeProvider and the
            // detectors after it, so an Unjoin it raises for a joined pair ends the run before any
            // of them are consulted.
            changesProviders.Add(new MepCurveDimensionsChangeProvider(docH));

            changesProviders.Add(new DimensionsChangeProvider(docH));

            changesProviders.Add(new PositionChangeProvider(docH));

            changesProviders.Add(new MepCurvePositionChangeProvider(docH));

            changesProviders.Add(new HostChangeProvider(docH));

            changesProviders.Add(new FamilyTypeChangeProvider(docH));

            changesProviders.Add(new ShapeChangeProvider(docH));

            changesProviders.Add(new ElevationChangeProvider(docH));

            // The composite receives thirteen detectors when the presence check is on and twelve
            // when it is off.
            return new MepOpeningChangesProvider(docH, changesProviders);
        }
    }
}
