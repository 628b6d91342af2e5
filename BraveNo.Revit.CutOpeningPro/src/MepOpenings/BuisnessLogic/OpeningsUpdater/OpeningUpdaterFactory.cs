/*
 * Builds the chain of opening updaters that OpeningUpdater runs for an ElementPair. Construct
 * creates every updater and its change providers anew, all sharing the factory's
 * CutDocumentManager, and passes the same undo flag to each. The finished list goes to
 * OpeningUpdater together with the factory's own change provider and main change definer. In the
 * updaters shown, each one returns null when its providers report no change and a result
 * otherwise.
 */
using Autodesk.Revit.DB;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.DimensionsChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.PositionChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.Common.ValueProviders.Interfaces;
using System.Collections.Generic;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.SystemChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.ShapeChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.TypeChanges;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    /// <summary>
    /// Builds the updater chain; the order of registration is the order OpeningUpdater applies
    /// them.
    /// </summary>
    public class OpeningUpdaterFactory : IFactory<IValueProvider<ElementPair, IOpeningUpdateResult>, bool>
    {
        CutDocumentManager _docH;
        /// <summary>
        /// This provider is not given to any updater in the chain; only OpeningUpdater receives it.
        /// </summary>
        IChangesProvider _changesProvider;
        /// <summary>
        /// By its signature, this reduces a list of detected change types to a single
        /// ElementChangeType.
        /// </summary>
        IValueProvider<List<ElementChangeType>, ElementChangeType> _mainChangeDefiner;

        public OpeningUpdaterFactory(CutDocumentManager docH, IChangesProvider changesProvider,
            IValueProvider<List<ElementChangeType>, ElementChangeType> mainChangeDefiner)
        {
            _docH = docH;
            _changesProvider = changesProvider;
            _mainChangeDefiner = mainChangeDefiner;
        }

        /// <summary>
        /// The same undo value reaches every updater. In the shape updater it chooses between
        /// restoring the stored family type and accepting the model's current shape and type.
        /// </summary>
        public IValueProvider<ElementPair, IOpeningUpdateResult> Construct(bool undo)
        {
            // A new list is built on each call, so an undo chain and a non-undo chain share no
            // updater or provider instances.
            List<IValueProvider<ElementPair, IOpeningUpdateResult>> changeUpdaters = new List<IValueProvider<ElementPair, IOpeningUpdateResult>>();

            // System data is updated first, ahead of shape, host and geometry updates.
            changeUpdaters.Add(new OpeningMepSystemUpdater(_docH, undo, new List<ChangesDetection.Provider.IChangesProvider>() { new MepCurveSystemChangeProvider(_docH) }));

            // A family type change or a shape change alone is enough to run this updater, because
            // it runs when any of its providers reports a change.
            changeUpdaters.Add(new OpeningShapeUpdater(_docH, undo, new List<ChangesDetection.Provider.IChangesProvider>() {
                new FamilyTypeChangeProvider(_docH), 
                new ShapeChangeProvider(_docH)}));

            // Host is refreshed before dimensions, depth, offsets and position, which are placed
            // after it in the chain.
            changeUpdaters.Add(new OpeningHostUpdater(_docH, undo, new BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.HostChanges.HostChangeProvider(_docH)));

            changeUpdaters.Add(new OpeningDimensionsUpdater(_docH, undo, new BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.DimensionsChanges.DimensionsChangeProvider(_docH)));

            // This intersection provider is built here only to feed the insertion data used for
            // depth detection.
            var intersectionResultProvider = new BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation.IntersectionResultProvider(_docH);

            // Depth detection uses its own insertion data provider, built with the flag set to
            // false.
            var insertionDataProvider = new BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.OpeningInsertionDataProviderFactory(false, intersectionResultProvider).Construct(_docH);

            // Because the depth provider computes insertion data itself, depth changes are judged
            // against freshly calculated insertion data rather than stored values only.
            changeUpdaters.Add(new OpeningDepthUpdater(_docH, undo, new BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.PositionChanges.DepthChangeProvider(_docH, insertionDataProvider)));

            changeUpdaters.Add(new OpeningMepCurveDimensionsUpdater(_docH, undo, new BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.MepCurveDimensionsChanges.MepCurveDimensionsChangeProvider(_docH)));

            changeUpdaters.Add(new OpeningOffsetsUpdater(_docH, undo, new BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.OffsetChanges.OffsetChangeProvider(_docH)));

            // Position, MEP curve position and elevation updaters each get a one-item provider
            // list.
            changeUpdaters.Add(new OpeningPositionUpdater(_docH, undo, new List<ChangesDetection.Provider.IChangesProvider>() { new PositionChangeProvider(_docH) }));

            changeUpdaters.Add(new OpeningMepCurvePositionUpdater(_docH, undo, new List<ChangesDetection.Provider.IChangesProvider>() { new MepCurvePositionChangeProvider(_docH) }));

            changeUpdaters.Add(new OpeningElevationUpdater(_docH, undo, new List<ChangesDetection.Provider.IChangesProvider>() { new ChangesDetection.Provider.ElevationChanges.ElevationChangeProvider(_docH) }));

            // Every Construct call returns a separate OpeningUpdater with its own chain, while the
            // document manager, change provider and main change definer are shared by all of them.
            return new OpeningUpdater(_docH, _changesProvider, _mainChangeDefiner, changeUpdaters);
        }
    }
}
