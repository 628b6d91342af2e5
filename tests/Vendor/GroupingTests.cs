using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.Common.Grouping;
using Xunit;

namespace Tests.Vendor
{
    public class GroupingTests
    {
        private class KeyOf : IKeyProvider<string>
        {
            private readonly Func<string, object> _key;
            public KeyOf(Func<string, object> key) { _key = key; }
            public string Guid { get; set; }
            public string Name { get; set; }
            public object Provide(string item) => _key(item);
        }

        [Fact]
        public void Items_are_grouped_by_the_joined_keys_of_all_providers()
        {
            var keys = new GroupKeyConstructor<string>(new List<IKeyProvider<string>>
            {
                new KeyOf(x => x[0]),
                new KeyOf(x => x.Length == 3 ? null : (object)x.Length),
            });
            var groups = new Grouper<string>(keys).Group(new List<string> { "ab", "ax", "abc", "b", "axe" });

            Assert.Equal(new[] { "-a-2", "-a-", "-b-1" }, groups.Select(g => g.Key));
            Assert.Equal(new[] { "ab", "ax" }, groups[0]);
            Assert.Equal(new[] { "abc", "axe" }, groups[1]);
        }

        [Fact]
        public void Without_providers_all_items_share_one_group()
        {
            var none = new GroupKeyConstructor<string>(null);
            var empty = new Grouper<string>(none).Group(new List<string>());
            var one = new Grouper<string>(none).Group(new List<string> { "x", "y" });

            Assert.Empty(empty);
            Assert.Equal("", Assert.Single(one).Key);
        }
    }
}
