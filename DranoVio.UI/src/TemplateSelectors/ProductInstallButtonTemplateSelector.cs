using System.Windows;
using System.Windows.Controls;
using Ac21.T4RDock.Models;

namespace DranoVio.UI.TemplateSelectors;

/// <summary>
/// Selects installation/uninstallation button templates based on product type.
/// </summary>
public class ProductInstallButtonTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Gets or sets the template for uninstall button for product type.
    /// </summary>
    public DataTemplate ProductUninstallButtonsTemplate { get; set; }

    /// <summary>
    /// Gets or sets the template for uninstall button for collection type.
    /// </summary>
    public DataTemplate ProductGroupUninstallButtonsTemplate { get; set; }

    /// <summary>
    /// Returns template selected depending on ProductType.
    /// </summary>
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        try
        {
            if (item != null)
            {
                // A non-ProductModel item becomes null here, so reading Type throws, the catch
                // handles it, and the method returns null.
                var product = item as ProductModel;

                // Product gets the single-product buttons and Group gets the group buttons. Any
                // other type gets null.
                if (product.Type == ProductType.Product)
                {
                    return ProductUninstallButtonsTemplate;
                }
                else if (product.Type == ProductType.ProductGroup)
                {
                    return ProductGroupUninstallButtonsTemplate;
                }
            }
        }
        catch
        {
        }

        return null;
    }
}
