using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ac.Mui;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.Services;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.ViewModels;
using BraveNo.Repository.Common;
using BraveNo.Repository.Configuration.Interfaces;
using BraveNo.Repository.Data.Factory.Implemantations;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Utilities.SerializationUtils;
using Xunit;

namespace Tests.Vendor
{
    public class ConfigurationSelectionTests : IDisposable
    {
        public class Profile : IConfiguration
        {
            public string GUID { get; set; }
            public string ConfigurationName { get; set; }
            public bool Hidden { get; set; }
        }

        private class DefaultProfile : IFactory<Profile>
        {
            public Profile Construct() => new Profile { GUID = "default", ConfigurationName = Localization.GetString("globalCaptionDefaultConfiguration", "Default Configuration") };
        }

        private class VisibleOnly : IValueProvider<List<DeserializedObjectFromFile<Profile>>, List<DeserializedObjectFromFile<Profile>>>
        {
            public List<DeserializedObjectFromFile<Profile>> Provide(List<DeserializedObjectFromFile<Profile>> items) => items.Where(x => !x.Item.Hidden).ToList();
        }

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "vendor-profiles-" + Guid.NewGuid());

        public ConfigurationSelectionTests() { Directory.CreateDirectory(_dir); }

        public void Dispose() { Directory.Delete(_dir, true); }

        private void Write(Profile profile) => Serializer.SerializeXml(profile, Path.Combine(_dir, profile.ConfigurationName + ".xml"));

        private ConfigurationSelectionViewModel<Profile> Dialog(out CurrentRepositoryProvider<Profile> current)
        {
            var folder = new XmlDirectoryRepository<Profile>(_dir, new XmlFullReaderFactory<Profile>());
            var files = new XmlRepositoryFullReaderFactory<Profile>();
            current = new CurrentRepositoryProvider<Profile>(folder, new XmlRepositoryFullReaderFactory<CurrentRepository>());
            return new ConfigurationSelectionViewModel<Profile>(_dir, current,
                new AvailableConfigsProvider<Profile>(_dir, files), new VisibleOnly(), new DefaultProfile(), folder, files);
        }

        [Fact]
        public void The_stored_current_profile_is_preselected_and_OK_stores_the_new_choice()
        {
            Write(new Profile { GUID = "a", ConfigurationName = "A" });
            Write(new Profile { GUID = "b", ConfigurationName = "B" });
            Write(new Profile { GUID = "h", ConfigurationName = "H", Hidden = true });
            File.WriteAllText(Path.Combine(_dir, "notes.xml"), "<Notes/>");
            var vm = Dialog(out var current);
            current.Set("b", "B");

            vm.ViewLoaded();

            Assert.Equal(new[] { "A", "B" }, vm.AvailableConfigurations.Select(x => x.Item.ConfigurationName));
            Assert.Equal("b", vm.CurrentConfig.Item.GUID);

            bool? closedWith = null;
            vm.Close += ok => closedWith = ok;
            vm.CurrentConfig = vm.AvailableConfigurations[0];
            vm.OkCommand.Execute(null);

            Assert.True(closedWith);
            Dialog(out var reread);
            Assert.Equal("a", reread.GetCurrentRepository().GUID);
        }

        [Fact]
        public void With_no_profile_to_show_a_default_is_written_under_a_free_name()
        {
            string defaultName = Localization.GetString("globalCaptionDefaultConfiguration", "Default Configuration");
            Write(new Profile { GUID = "h", ConfigurationName = defaultName, Hidden = true });
            var vm = Dialog(out _);

            vm.ViewLoaded();

            var created = Assert.Single(vm.AvailableConfigurations);
            Assert.Same(created, vm.CurrentConfig);
            Assert.Equal(defaultName + " (1)", created.Item.ConfigurationName);
            Assert.NotEqual("default", created.Item.GUID);
            Assert.Equal(created.Item.GUID, ((Profile)Serializer.DeserializeXml(typeof(Profile), created.FilePath)).GUID);
        }
    }
}
