using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using BraveNo.Revit.CutOpeningPro;
using BraveNo.Revit.CutOpeningPro.Commands;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.InsertModifyOpenings;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using Xunit;
using Form = System.Windows.Forms.Form;

namespace Tests.Openings
{
    /// <summary>
    /// The openings add-in's commands go through Core: the licence gate, then the job inside one
    /// transaction group that is kept or undone with the job's result.
    /// </summary>
    public class CoreTests
    {
        [Fact]
        public void A_licensed_command_stops_at_the_gate_with_the_not_licensed_message_and_changes_nothing()
        {
            var (uiApp, doc, opening) = ModelWithAStoredOpening();
            string message = "";
            List<string> told = Answered(DialogResult.Yes, () =>
                Assert.Equal(Result.Succeeded, new CommandDeleteAllOpenings().Execute(new ExternalCommandData(uiApp), ref message, new ElementSet())));

            Assert.Contains(": No valid licence of", Assert.Single(told));
            Assert.Same(opening, doc.GetElement(opening.Id));
            Assert.Single(ElementPairCollection.ReadElementPairCollectionForDocument(doc));
        }

        [Fact]
        public void About_tells_the_package_the_component_and_that_it_is_not_licensed()
        {
            string message = "";
            string told = Assert.Single(Answered(DialogResult.OK, () =>
                Assert.Equal(Result.Succeeded, new About().Execute(new ExternalCommandData(new UIApplication(new Autodesk.Revit.ApplicationServices.Application())), ref message, new ElementSet()))));
            Assert.StartsWith(CurrentPackage.Package.DisplayName + ": " + CurrentPackage.Package.DisplayName + " ", told);
            Assert.Contains(CurrentComponent.Component.DisplayName, told);
            Assert.EndsWith("Not licensed", told);
        }

        [Fact]
        public void Behind_the_gate_a_refused_delete_all_undoes_the_group_and_with_nothing_stored_says_so()
        {
            var (uiApp, doc, opening) = ModelWithAStoredOpening();
            var core = new Core { uiApp = uiApp, action = "CommandDeleteAllOpenings", actionParam = "" };

            List<string> told = Answered(DialogResult.No, core.StartWithProtection);
            Assert.Single(told);
            Assert.Equal(Result.Cancelled, core.Result);
            Assert.Same(opening, doc.GetElement(opening.Id));
            Assert.Single(ElementPairCollection.ReadElementPairCollectionForDocument(doc));
            Assert.False(doc.IsModifiable);

            // With nothing stored the job says so and the command is cancelled.
            var empty = new Document();
            core = new Core { uiApp = new UIApplication(empty.Application) { ActiveUIDocument = new UIDocument(empty) }, action = "CommandDeleteAllOpenings", actionParam = "" };
            Assert.Single(Answered(DialogResult.OK, core.StartWithProtection));
            Assert.Equal(Result.Cancelled, core.Result);
        }

        [Fact]
        public void Behind_the_gate_each_action_key_reaches_its_own_job()
        {
            var (uiApp, doc, opening) = ModelWithAStoredOpening();
            var expected = new Dictionary<string, string>
            {
                ["CommandJoinUnjoinOpenings"] = "Cut Opening: Join unjoin selection",
                ["commandMapTypesToDuctAccesories"] = "Map types to duct accesories: No supported host elements",
                ["commandInsertUpdateStructuralOpenings"] = ": Structural openings not found",
            };
            foreach (var job in expected)
            {
                var core = new Core { uiApp = uiApp, action = job.Key, actionParam = "" };
                Assert.Equal(job.Value, Assert.Single(Answered(DialogResult.OK, core.StartWithProtection)));
                Assert.Equal(Result.Cancelled, core.Result);
            }
            // The revision's form over the stored openings is modeless: made now, shown at the host's
            // next idle moment (the grid's tests show it).
            var revision = new Core { uiApp = uiApp, action = "commandMepOpeningsRevision", actionParam = "" };
            Assert.Empty(Answered(DialogResult.OK, revision.StartWithProtection));
            Assert.Equal(Result.Succeeded, revision.Result);
            TaskExecutor.SetModellesTaskExecutor(null, InsertModifyOpeningsShowManger.ModelessDomainName);
            // The fire dampers' job opens its WPF report window first, which Mono cannot load: the
            // job fails before it tells anything, and the group is undone.
            var dampers = new Core { uiApp = uiApp, action = "commandInsertUpdateFireDampers", actionParam = "" };
            Assert.Empty(Answered(DialogResult.OK, dampers.StartWithProtection));
            Assert.Equal(Result.Failed, dampers.Result);
            TaskExecutor.SetModellesTaskExecutor(null, BraveNo.Revit.CutOpeningPro.Forms.DamperUI.InsertModifyDampersShowManger.ModelessDomainName);
            Assert.False(doc.IsModifiable);
        }

        private static (UIApplication, Document, FamilyInstance) ModelWithAStoredOpening()
        {
            var doc = new Document { DisplayUnitSystem = DisplayUnit.METRIC };
            var wall = new Wall(doc);
            var opening = new FamilyInstance(doc) { BuiltInCategory = BuiltInCategory.OST_GenericModel };
            var pair = new ElementPair(new Duct(doc), wall) { GUID = opening.UniqueId };
            using (var t = new Transaction(doc, "pairs"))
            {
                t.Start();
                ElementPairCollection.SavePairs(doc, new List<ElementPair> { pair });
                t.Commit();
            }
            return (new UIApplication(doc.Application) { ActiveUIDocument = new UIDocument(doc) }, doc, opening);
        }

        /// <summary>
        /// Runs the action while a timer of the modal loops answers every message box, and returns
        /// what they said.
        /// </summary>
        internal static List<string> Answered(DialogResult answer, Action action)
        {
            var told = new List<string>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Progress windows are the job's own (not modal): it shows and closes them.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    told.Add(form.Text + ": " + (form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) ?? form.GetType().Name));
                    form.DialogResult = answer;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return told;
        }
    }
}
