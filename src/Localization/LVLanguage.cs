using System.Resources;
using RaltaLia.Instruments.LVHarmonic.Resources.Translation;

namespace RaltaLia.Localization
{
    /// <summary>
    /// Translates resource keys into the texts of the current culture.
    /// </summary>
    public static class LVLanguage
    {
        private static ResourceManager resourceManager;

        public static void InitializeResourceManager()
        {
            resourceManager = Strings.ResourceManager;
        }

        /// <summary>
        /// The text of a key; a key with no resource is its own text.
        /// </summary>
        public static string GetString(string key)
        {
            string text = resourceManager == null ? null : resourceManager.GetString(key);
            return text ?? key;
        }
    }
}
