/*
 * Plain holders for a choice among display models. The indexed variant forwards SelectedId to its
 * inner SelectItemVm, so Items must be set before SelectedId is read or written.
 */
using System.Collections.Generic;

namespace BraveNo.Common.Model
{
    public class SelectItemVm : IConfigSelectionViewModel
    {
        public List<DisplayModel> Items { get; set; }
        public string SelectedId { get; set; }
    }

    public class SelectItemWithIndexVm : IConfigSelectionViewModel
    {
        public string IndexLabel { get; set; }
        public SelectItemVm Items { get; set; }
        public string SelectedId
        {
            get => Items.SelectedId;
            set => Items.SelectedId = value;
        }
        public int Index { get; set; }
    }
}
