/*
 * Adds IsNotNull to every object. Because an extension method can be called on a null reference,
 * calling it on null returns false instead of throwing.
 */
namespace Utility.Toolbox
{
    public static class ObjectExtension
    {
        /// <summary>
        /// 不為null
        /// </summary>
        public static bool IsNotNull(this object value)
        {
            return value != null;
        }
    }
}
