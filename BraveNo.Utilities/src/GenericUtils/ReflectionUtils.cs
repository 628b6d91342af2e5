using System.Reflection;

namespace BraveNo.Utilities
{
    /// <summary>
    /// Copies of objects made through reflection.
    /// </summary>
    public static class ReflectionUtils
    {
        /// <summary>
        /// A shallow copy: a new object of the same class with the same field values.
        /// </summary>
        public static T CloneObject<T>(T item) where T : class
        {
            if (item == null)
            {
                return null;
            }
            MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return (T)memberwiseClone.Invoke(item, null);
        }
    }
}
