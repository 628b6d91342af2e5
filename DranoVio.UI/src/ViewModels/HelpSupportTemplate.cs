/*
 * Names three help and support states, implicitly numbered 0 to 2 in declaration order.
 */
namespace DranoVio.UI.ViewModels
{
    public enum HelpSupportTemplate
    {
        Main,
        HelpSupportForm,
        HelpSupportRequestSent
    }
}
