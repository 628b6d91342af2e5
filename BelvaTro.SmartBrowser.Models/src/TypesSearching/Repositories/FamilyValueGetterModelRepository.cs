/*
 * Builds a fixed catalogue of FamilyValuesGetterFactory entries, once per repository instance, and
 * serves them by Guid. Each entry names a value of a family or family type that a search can read.
 * The constructor runs Initialize, which creates the entries and links the parameter-value entry
 * as the inner search of the parameter-name entry. Initialize then indexes every entry by its ID,
 * and the two Get overloads only read that dictionary afterwards. Factories that need a parameter
 * name take it from their argument through ToString, while the others ignore the argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.CollectionExtensions;
using BraveNo.Repository.Repositories.Interfaces;
using BelvaTro.SmartBrowser.Mui;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.ModelValueGetters;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.Repositories
{
    public class FamilyValueGetterModelRepository : IGetRepositoryWithMaybe<FamilyValuesGetterFactory>
    {
        /// <summary>
        /// Filled once by Initialize and not changed afterwards. Keys are each entry's ID, so two
        /// entries sharing an ID would make ToDictionary throw while the repository is being
        /// constructed.
        /// </summary>
        private IDictionary<Guid, FamilyValuesGetterFactory> _familyValueGetterModels;

        public FamilyValueGetterModelRepository()
        {
            // Must run in the constructor, because both Get overloads read
            // _familyValueGetterModels without checking it for null.
            Initialize();
        }

        public List<FamilyValuesGetterFactory> Get()
        {
            // ToList builds a new list on each call, so callers can add to or remove from the
            // result without changing the repository's dictionary.
            return _familyValueGetterModels.Values.ToList();
        }

        public Maybe<FamilyValuesGetterFactory> Get(string id)
        {
            // Guid.Parse throws on a null or malformed id instead of returning None, so None comes
            // back only for a well-formed id that matches no entry.
            var modelId = Guid.Parse(id);

            if (_familyValueGetterModels.ContainsKey(modelId))
            {
                return Maybe<FamilyValuesGetterFactory>.Some(_familyValueGetterModels[modelId]);
            }

            return Maybe<FamilyValuesGetterFactory>.None();
        }

        private void Initialize()
        {
            // One getter instance is shared by the Family Type entry. The family-level
            // FamilyTypeValuesGetter wraps it, and the type-level factory returns this same object
            // on every call.
            var familyTypeNameGetter = new ValueGetter<FamilyLibrary.oType>(t => t.Name);

            // Built before the list so one object can both be registered on its own and serve as
            // the inner search of the Parameter Name entry. Both of its factories turn the
            // argument into the parameter name; for example, passing "Width" yields a
            // TypeParameterValueGetter constructed with "Width". Its Type is SubGetter.
            var parameterValueGetterFactory = new FamilyValuesGetterFactory
            {
                Name = SmartBrowserMui.GetString("comboBoxItemSearchParameterValue", "Parameter Value"),
                FamilyValueGetterFactory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                    BraveNo.Repository.Data.Factory.Interfaces.IManyFactory<object, FamilyLibrary.oFamily>, object>(
                    (o) => new FamilyTypeParameterValueGetter(
                        new TypeParameterValueGetter(o.ToString()), o.ToString())),
                TypeValueGetterFactory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                    BraveNo.Repository.Data.Factory.Interfaces.IManyFactory<object, FamilyLibrary.oType>, object>(
                    (o) => new TypeParameterValueGetter(o.ToString())),
                Type = FamilyValuesGetterFactory.ValueGetterType.SubGetter,
            };

            // parameterValueGetterFactory is added last, so Get(id) can reach it by its ID as well
            // as through the Parameter Name entry's InnerSearch.
            _familyValueGetterModels = new List<FamilyValuesGetterFactory>()
            {
                new FamilyValuesGetterFactory
                {
                    // Family Name, Price and Version set only a family-level factory and leave
                    // TypeValueGetterFactory unset. Their lambdas ignore the argument, and Price
                    // always reads the parameter named "price".
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchFamilyName", "Family Name"),
                    FamilyValueGetterFactory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Repository.Data.Factory.Interfaces.IManyFactory<object, FamilyLibrary.oFamily>, object>(
                        (o) => new ValueGetter<FamilyLibrary.oFamily>(f => f.FamilyName)),
                },

                new FamilyValuesGetterFactory
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchFamilyType", "Family Type"),
                    FamilyValueGetterFactory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Repository.Data.Factory.Interfaces.IManyFactory<object, FamilyLibrary.oFamily>, object>(
                        (o) => new FamilyTypeValuesGetter(familyTypeNameGetter)),
                    TypeValueGetterFactory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Repository.Data.Factory.Interfaces.IManyFactory<object, FamilyLibrary.oType>, object>(
                        (o) => familyTypeNameGetter),
                },

                new FamilyValuesGetterFactory
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchParameterName", "Parameter Name"),
                    FamilyValueGetterFactory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Repository.Data.Factory.Interfaces.IManyFactory<object, FamilyLibrary.oFamily>, object>(
                        (o) => new FamilyTypeParameterValuesGetter(p => p.ParameterName)),
                    InnerSearch = new SearchModel {  SearchCriteria = "", FamilyValueGetterFactory = parameterValueGetterFactory },
                },

                new FamilyValuesGetterFactory
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchPrice", "Price"),
                    FamilyValueGetterFactory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Repository.Data.Factory.Interfaces.IManyFactory<object, FamilyLibrary.oFamily>, object>(
                        (o) => new FamilyTypeParameterValueGetter(new TypeParameterValueGetter("price"), "price")),
                },

                new FamilyValuesGetterFactory
                {
                    Name = SmartBrowserMui.GetString("globalCaptionVersion", "Version"),
                    FamilyValueGetterFactory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Repository.Data.Factory.Interfaces.IManyFactory<object, FamilyLibrary.oFamily>, object>(
                        (o) => new ValueGetter<FamilyLibrary.oFamily>(f => f.Version)),
                },

                parameterValueGetterFactory,
            }.ToDictionary(m => m.ID);
        }
    }
}
