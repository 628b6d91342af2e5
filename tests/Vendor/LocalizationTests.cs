using System.Windows.Forms;
using Ac.Mui;
using Xunit;

namespace Tests.Vendor
{
    // The tables read here are this assembly's Tests.MuiResource(.de).resx beside this file.
    [Collection("WinForms")]
    public class LocalizationTests
    {
        [Fact]
        public void A_key_is_looked_up_in_the_language_then_in_English_then_falls_back()
        {
            string language = Localization.Language;
            try
            {
                Localization.Language = "de";
                Assert.Equal("Speichern", Localization.GetString("buttonSave"));
                Assert.Equal("Close", Localization.GetString("buttonClose", "Schließen"));
                Assert.Equal("Not there", Localization.GetString("noSuchKey", "Not there"));
                Assert.Equal("noSuchKey", Localization.GetString("noSuchKey"));
                Localization.Language = "en";
                Assert.Equal("Save", Localization.GetString("buttonSave"));
                // Each assembly reads its own tables: the library carries two, one named by a designer.
                Assert.Equal("buttonSave", Localization.GetString(typeof(Localization).Assembly, "buttonSave", ""));
                Assert.Equal("Save As", Localization.GetString(typeof(Localization).Assembly, "buttonSaveAs", ""));
                Assert.Equal("Ok", Localization.GetString(typeof(Localization).Assembly, "buttonOk", ""));
            }
            finally
            {
                Localization.Language = language;
            }
        }

        [Fact]
        public void Controls_named_by_a_key_get_its_text()
        {
            var form = new UserControl { Name = "notAKey", Text = "kept" };
            var label = new Label { Name = "labelTitle", Text = "labelTitle" };
            form.Controls.Add(new Panel { Controls = { label } });

            Localization.SetControlsText(form);

            Assert.Equal("Openings", label.Text);
            Assert.Equal("kept", form.Text);
        }
    }
}
