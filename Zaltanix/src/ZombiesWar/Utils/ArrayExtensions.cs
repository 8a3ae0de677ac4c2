namespace Zaltanix.ZombiesWar.Utils
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// A random element, or the default value for an empty or missing array.
        /// </summary>
        public static T Random<T>(this T[] array)
        {
            if (array == null || array.Length == 0)
                return default(T);

            return array[UnityEngine.Random.Range(0, array.Length)];
        }
    }
}
