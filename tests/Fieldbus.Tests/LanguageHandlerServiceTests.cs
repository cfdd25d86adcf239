/*
 * Checks LanguageHandlerService.GetValue after SetCulture. A known key gives its resource text, an
 * unknown key comes back unchanged, and a text that is no key passes through as it is. The German
 * test saves Resources.Culture and the thread's UI culture first and restores both afterwards.
 */
using System.Globalization;
using System.Threading;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.Properties;
using Xunit;

namespace Fieldbus.Tests
{
    public class LanguageHandlerServiceTests
    {
        [Fact]
        public void GetValueReturnsTheResourceTextOrTheKeyItself()
        {
            LanguageHandlerService.SetCulture(new CultureInfo("en-US"));

            Assert.Equal("Save Error", LanguageHandlerService.GetValue("err_Msg_SaveError"));
            // No resource matches this key, so the key itself is returned rather than null or an
            // empty string.
            Assert.Equal("No_Such_Key", LanguageHandlerService.GetValue("No_Such_Key"));
            // A translated action name passes through unchanged (MasterViewViewModel looks it up again).
            string action = LanguageHandlerService.GetValue("Action_ForceMode");
            Assert.Equal(action, LanguageHandlerService.GetValue(action));
        }

        [Fact]
        public void ChosenCultureGivesItsTextAndTheNeutralActionName()
        {
            CultureInfo culture = Resources.Culture, uiCulture = Thread.CurrentThread.CurrentUICulture;
            LanguageHandlerService.SetCulture(new CultureInfo("de-DE"));
            try
            {
                Assert.Equal("Stationsname", LanguageHandlerService.GetValue("lbl_StationName"));
                // The label follows the chosen culture, while the action key gives the neutral
                // dotted name rather than a German text.
                Assert.Equal("Action.ForceMode", LanguageHandlerService.GetValue("Action_ForceMode"));
            }
            finally
            {
                // Resources.Culture is shared by the test classes running in parallel.
                Resources.Culture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }
    }
}
