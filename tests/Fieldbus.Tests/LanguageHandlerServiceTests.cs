using System.Collections;
using System.Globalization;
using System.Linq;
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

            Assert.Equal("PM", LanguageHandlerService.GetValue("txtblock_PM"));
            Assert.Equal("Save Error", LanguageHandlerService.GetValue("err_Msg_SaveError"));
            Assert.Equal("No_Such_Key", LanguageHandlerService.GetValue("No_Such_Key"));
            // A translated action name passes through unchanged (MasterViewViewModel looks it up again).
            string action = LanguageHandlerService.GetValue("Action_ForceMode");
            Assert.Equal(action, LanguageHandlerService.GetValue(action));
        }

        [Fact]
        public void ChosenCultureGivesItsTextAndTheNeutralActionName()
        {
            LanguageHandlerService.SetCulture(new CultureInfo("de-DE"));

            Assert.Equal("Stationsname", LanguageHandlerService.GetValue("lbl_StationName"));
            Assert.Equal("Action.ForceMode", LanguageHandlerService.GetValue("Action_ForceMode"));
        }

        [Fact]
        public void ActionNamesAreDistinctAndNoResourceKey()
        {
            var entries = Resources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false)
                .Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value);
            var actions = entries.Where(e => e.Key.StartsWith("Action_")).Select(e => e.Value).ToList();

            Assert.Equal(69, actions.Count);
            Assert.Equal(actions.Count, actions.Distinct().Count());
            Assert.DoesNotContain(actions, a => entries.ContainsKey(a) || a == "ReadStartStopHeartbeatTimer");
        }
    }
}
