/*
 * Checks that the digital input and digital output channel view models recompute their cycle
 * warning when the counter type changes, not only when their DTO is assigned.
 */
using Fieldbus.Configuration.ViewModel;
using Fieldbus.DAL.DTO;
using Xunit;

namespace Fieldbus.Tests
{
    public class IOConfigChannelViewModelTests
    {
        [Fact]
        public void ChangingTheCounterTypeRecomputesTheCycleWarning()
        {
            // Alarm mode on, count 0: only the down-counter type (1) warns.
            var input = new IOConfigDIViewModel { DigitalInputData = new DigitalInputDTO { AlarmMode = 1, CycleLimit = 100 } };
            var output = new IOConfigDOViewModel { DigitalOutputData = new DigitalOutputDTO { AlarmMode = 1, CycleLimit = 100 } };
            Assert.False(input.WarningImageVisibility || output.WarningImageVisibility);

            // Only the UI property changes here and the DTOs are not reassigned, so
            // WarningImageVisibility must be refreshed by this setter.
            input.CycleCountType_UI = 1;
            output.CycleCountType_UI = 1;

            Assert.True(input.WarningImageVisibility && output.WarningImageVisibility);
        }
    }
}
