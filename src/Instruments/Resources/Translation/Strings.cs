/*
 * Creates one ResourceManager, on first use, for the resources named after this class, and returns
 * each text by its key for the current UI culture. LVLanguage uses the same manager.
 */
using System.Resources;

namespace RaltaLia.Instruments.LVHarmonic.Resources.Translation
{
    /// <summary>
    /// The instrument's translated texts, found by their keys in Strings.resx.
    /// </summary>
    public class Strings
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    // Kept for every later read.
                    resourceManager = new ResourceManager(typeof(Strings));
                }
                return resourceManager;
            }
        }

        public static string LKEY_1
        {
            get
            {
                // GetString returns null when no resource has this key.
                return ResourceManager.GetString("LKEY_1");
            }
        }

        public static string LKEY_96
        {
            get
            {
                return ResourceManager.GetString("LKEY_96");
            }
        }

        public static string LKEY_97
        {
            get
            {
                return ResourceManager.GetString("LKEY_97");
            }
        }
    }
}
