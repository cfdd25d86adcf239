/*
 * Checks that validating the gateway after a rejected IP address leaves the shared static
 * Validator.IsValid false, so the page cannot save. Indexing the view model by property name
 * returns that field's error text, which is empty when the field is valid.
 */
using Fieldbus.Configuration.ViewModel;
using Fieldbus.DAL.DTO;
using Xunit;

namespace Fieldbus.Tests
{
    public class SystemConfigViewModelTests
    {
        [Fact]
        public void AValidGatewayKeepsTheInvalidIPAddressFromBeingSaved()
        {
            var viewModel = new SystemConfigViewModel { RotarySwitch_UI = 333, IPAddressUI = "192.168.1.255", DefaultGatewayUI = "192.168.1.1" };

            // The page's bindings validate each field as it changes.
            Assert.NotEmpty(viewModel[nameof(viewModel.IPAddressUI)]);
            Assert.Empty(viewModel[nameof(viewModel.DefaultGatewayUI)]);

            Assert.False(Validator.IsValid);
        }
    }
}
