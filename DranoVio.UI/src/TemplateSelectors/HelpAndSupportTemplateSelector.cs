using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DranoVio.UI.ViewModels;

namespace DranoVio.UI.TemplateSelectors;

/// <summary>
/// Template selector for Help and Support content panel based on current view.
/// </summary>
public class HelpAndSupportTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Gets or sets the data template for the main help and support panel.
    /// </summary>
    public DataTemplate HelpSupportMain { get; set; } = null!;

    /// <summary>
    /// Gets or sets the data template for the help and support form.
    /// </summary>
    public DataTemplate HelpSupportForm { get; set; } = null!;

    /// <summary>
    /// Gets or sets the data template for showing request was sent message.
    /// </summary>
    public DataTemplate HelpSupportRequestSent { get; set; } = null!;

    private readonly ConditionalWeakTable<DependencyObject, Tuple<HelpAndSupportViewModel, PropertyChangedEventHandler>> _handlers = new();

    /// <summary>
    /// Selects the template based on current view type.
    /// </summary>
    /// <param name="item">The data item.</param>
    /// <param name="container">The parent UI container.</param>
    /// <returns>Appropriate data template for the help and support state.</returns>
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // A null item gets no template and no PropertyChanged handler.
        if (item is null) return null;
        var viewModel = item as HelpAndSupportViewModel;
        if (container != null && _handlers.TryGetValue(container, out var previous))
        {
            previous.Item1.PropertyChanged -= previous.Item2;
            _handlers.Remove(container);
        }
        PropertyChangedEventHandler handler = (o, args) =>
        {
            // Only a change of CurrentViewTemplate forces reselection; changes to other properties
            // keep the current template.
            if (args.PropertyName == nameof(HelpAndSupportViewModel.CurrentViewTemplate))
            {
                // The container must be a ContentPresenter, or this cast throws when the property
                // changes.
                var contentPresenter = (ContentPresenter)container;
                // ContentPresenter runs SelectTemplate again only when ContentTemplateSelector
                // changes, so it is cleared and then set back to this selector.
                contentPresenter.ContentTemplateSelector = null;
                contentPresenter.ContentTemplateSelector = this;
            }
        };
        viewModel.PropertyChanged += handler;
        if (container != null)
        {
            _handlers.Add(container, Tuple.Create(viewModel, handler));
        }

        switch (viewModel.CurrentViewTemplate)
        {
            case HelpSupportTemplate.Main:
                return HelpSupportMain;
            case HelpSupportTemplate.HelpSupportForm:
                return HelpSupportForm;
            case HelpSupportTemplate.HelpSupportRequestSent:
                return HelpSupportRequestSent;
            // Any view value without its own case falls back to the main panel.
            default:
                return HelpSupportMain;
        }
    }
}
