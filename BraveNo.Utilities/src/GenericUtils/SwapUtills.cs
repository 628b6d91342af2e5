/*
 * Exchanges the values of two caller variables in place through ref parameters.
 */
namespace BraveNo.Utilities.GenericUtils
{
    public static class SwapUtills
    {
        public static void Swap<T>(ref T left, ref T right)
        {
            // Keeps left's value before the next line overwrites it.
            T oldValue = left;
            left = right;
            right = oldValue;
        }
    }
}
