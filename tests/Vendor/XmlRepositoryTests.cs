using System;
using System.Collections.Generic;
using System.IO;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Data.Xml.Interfaces;
using BraveNo.Repository.Repositories;
using BraveNo.Repository.Repositories.Implementations;
using Xunit;

namespace Tests.Vendor
{
    public class XmlRepositoryTests : IDisposable
    {
        public class Settings
        {
            public string Name { get; set; }
            public SerializableDictionary<string, int> Order { get; set; } = new SerializableDictionary<string, int>();
        }

        public class OldSettings
        {
            public string Title { get; set; }
        }

        private class DefaultSettings : IFactory<Settings>
        {
            public Settings Construct() => new Settings { Name = "default" };
        }

        private class OldFormatReader : IXmlReader<Settings>
        {
            private readonly XmlFullReader<OldSettings> _old;
            public OldFormatReader(string path) { _old = new XmlFullReader<OldSettings>(path, true); }
            public Settings DeserializeItem() => _old.DeserializeItem() is OldSettings o ? new Settings { Name = o.Title } : null;
            public bool SerializeItem(Settings item) => false;
        }

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "vendor-repo-" + Guid.NewGuid());

        public XmlRepositoryTests() { Directory.CreateDirectory(_dir); }

        public void Dispose() { Directory.Delete(_dir, true); }

        [Fact]
        public void Saved_settings_load_back_and_a_missing_file_gives_the_default()
        {
            string path = Path.Combine(_dir, "sub", "settings.xml");
            var repository = new XmlFileRepository<Settings>(path, new XmlFullReader<Settings>(path), new DefaultSettings());

            Assert.Equal("default", repository.Load().Name);

            var settings = new Settings { Name = "mine" };
            settings.Order["b"] = 2;
            settings.Order["a"] = 1;
            repository.Save(settings);
            var loaded = new XmlFileRepository<Settings>(path, new XmlFullReader<Settings>(path)).Load();

            Assert.Equal("mine", loaded.Name);
            Assert.Equal(new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 }, loaded.Order);

            repository.Delete();
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void A_read_only_repository_reads_an_old_file_but_never_writes()
        {
            string path = Path.Combine(_dir, "settings.xml");
            string oldPath = Path.Combine(_dir, "old.xml");
            File.WriteAllText(oldPath, "<OldSettings><Title>from old</Title></OldSettings>");
            var reader = new XmlFullReaderAdditionalReaders<Settings>(path, new List<IXmlReader<Settings>> { new OldFormatReader(oldPath) }, true, true);
            var repository = new XmlFileRepository<Settings>(path, reader, new DefaultSettings()) { Mode = RepositoryMode.ReadOnly };

            Assert.Equal("from old", repository.Load().Name);
            repository.Save(new Settings { Name = "x" });
            Assert.False(File.Exists(path));

            File.WriteAllText(path, "<Settings><Name>current</Name></Settings>");
            Assert.Equal("current", repository.Load().Name);
        }

        [Fact]
        public void A_partial_reader_replaces_only_its_element()
        {
            string path = Path.Combine(_dir, "library.xml");
            File.WriteAllText(path, "<Library><Families><Family>F1</Family></Families><Info><Name>old</Name></Info></Library>");
            var repository = new XmlFileRepository<Settings>(path, new XmlPartialReader<Settings>(path, "Info"));

            Assert.Equal("old", repository.Load().Name);
            repository.Save(new Settings { Name = "new" });

            Assert.Equal("new", repository.Load().Name);
            Assert.Contains("<Family>F1</Family>", File.ReadAllText(path));
        }
    }
}
