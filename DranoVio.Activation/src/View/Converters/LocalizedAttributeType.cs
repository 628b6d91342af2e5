/*
 * Two localized attribute types used by the view converters.
 */
namespace DranoVio.Activation.View.Converters
{
    public enum LocalizedAttributeType
    {
        Current,
        AcMsiAppInstaller
    }
}
