using System.Globalization;
using System.Threading;
using Fieldbus.Configuration.Properties;

namespace Fieldbus.Configuration.LanguageResource
{
    /// <summary>
    /// Looks up the localized texts of Properties/Resources.resx in the selected culture.
    /// </summary>
    public static class LanguageHandlerService
    {
        /// <summary>
        /// Returns the text stored under <paramref name="key"/>, or the key itself when no
        /// resource has it (already translated texts and undescribed enum names pass through).
        /// </summary>
        public static string GetValue(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }
            return Resources.ResourceManager.GetString(key, Resources.Culture) ?? key;
        }

        /// <summary>
        /// Selects the culture of later lookups; cultures without resources fall back to the
        /// neutral texts.
        /// </summary>
        public static void SetCulture(CultureInfo culture)
        {
            Resources.Culture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
