/*
 * Declares an empty public class with no members or behavior.
 */
namespace BraveNo.BimCore
{
    public class BimCoreHack
    {
    }
}
