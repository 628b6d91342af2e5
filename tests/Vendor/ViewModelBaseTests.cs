using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Revit.WPFStyles.ObservableCollections;
using BraveNo.Revit.WPFStyles.WraperBase;
using Xunit;

namespace Tests.Vendor
{
    public class ViewModelBaseTests
    {
        public class Info
        {
            public string Company { get; set; }
        }

        private class InfoWrapper : ModelWrapper<Info>
        {
            public InfoWrapper(Info model) : base(model) { Validate(); }

            public string Company
            {
                get => GetValue<string>();
                set => SetValue(value);
            }

            public override IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
            {
                if (string.IsNullOrWhiteSpace(Company))
                    yield return new ValidationResult("required", new[] { nameof(Company) });
            }
        }

        private class Row : BindableBase
        {
            private int _to;
            public int To { get => _to; set => SetProperty(ref _to, value); }
        }

        [Fact]
        public void A_wrapper_tracks_changes_and_errors_of_its_model()
        {
            var info = new Info();
            var wrapper = new InfoWrapper(info);
            Assert.True(wrapper.HasErrors);
            Assert.False(wrapper.IsChanged);

            wrapper.Company = "ACME";
            Assert.Equal("ACME", info.Company);
            Assert.False(wrapper.HasErrors);
            Assert.True(wrapper.IsChanged);

            wrapper.Company = null;
            Assert.False(wrapper.IsChanged);
            Assert.Equal(new[] { "required" }, wrapper.GetErrors(nameof(InfoWrapper.Company)));

            wrapper.Company = "B";
            wrapper.AcceptChanges();
            Assert.False(wrapper.IsChanged);
        }

        [Fact]
        public void A_collection_reports_property_changes_of_its_items_while_they_are_in_it()
        {
            var first = new Row();
            var added = new Row();
            var rows = new ObservableCollectionWithItemChangeEvent<Row>(new[] { first });
            rows.Add(added);
            var changed = new List<object>();
            rows.ItemPropertyChanged += (s, e) => changed.Add(s);

            first.To = 5;
            added.To = 7;
            rows.Remove(first);
            first.To = 9;

            Assert.Equal(new object[] { first, added }, changed);
        }
    }
}
