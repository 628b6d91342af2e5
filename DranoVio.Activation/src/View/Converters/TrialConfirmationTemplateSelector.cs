/*
 * Chooses the confirmation DataTemplate for an ActivationViewModel from its ProductTrialType:
 * PaidTrial gives PaidTrialConfirmationTemplate and FreeTrial gives FreeTrialConfirmationTemplate.
 */
using Ac21.T4RDock.Models;
using System.Windows;
using System.Windows.Controls;

namespace DranoVio.Activation.View.Converters
{
    public class TrialConfirmationTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FreeTrialConfirmationTemplate { get; set; }

        public DataTemplate PaidTrialConfirmationTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item != null)
                {
                    ActivationViewModel model = item as ActivationViewModel;
                    if (model != null)
                    {
                        switch (model.ProductTrialType)
                        {
                            case TrialType.PaidTrial:
                                return PaidTrialConfirmationTemplate;

                            case TrialType.FreeTrial:
                                return FreeTrialConfirmationTemplate;
                        }
                    }
                }
            }
            catch
            {
                //ignore
            }
            // Null items, items of another type, other trial types and exceptions all end here
            // with null. A matching case returns its template property as set, which is null if
            // the XAML never assigned it.
            return null;
        }
    }
}
