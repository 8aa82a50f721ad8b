/*
 * Looks up a Color in the application's merged resource dictionaries by key, matching keys
 * case-insensitively, and returns the first match or null when none exists.
 */
namespace ZalraVex.Utils
{
    public class ColorsManager
    {
        public static Color GetColor(string key)
        {
            foreach (var dictionary in Application.Current.Resources.MergedDictionaries)
            {
                var k = dictionary.Keys.FirstOrDefault(k => k.ToLower() == key.ToLower());
                if(!string.IsNullOrEmpty(k))
                {
                    return (Color)dictionary[k];
                }
            }
            return null;
        }
    }
}
