/*
 * Checks how ModuleViewModel turns an IOConfigDTO's four channels into pin types and channel
 * numbers for the UI. A channel on pin 2 lands in the A row and one on pin 4 in the B row, and its
 * port picks the column. Two counters passed by ref carry the numbering from module to module.
 * PinTypeCommand writes a change back into the same DTO, so
 * PortConfigViewManager.IsModifiedDataExist finds it when comparing against a cloned cache.
 */
using Fieldbus.Configuration.ViewModel;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL.DTO;
using Xunit;

namespace Fieldbus.Tests
{
    public class ModuleViewModelTests
    {
        /// <summary>
        /// Pin type codes as the view model reports them. None marks a pin with no channel or a
        /// module that is not installed.
        /// </summary>
        private const short Input = 0, Output = 1, IOLink = 2, None = 3;

        private static IOConfigDTO Module(short installed)
        {
            // Port 1: pin 2 input, pin 4 IO-Link; port 2: pin 2 output, pin 4 input.
            return new IOConfigDTO
            {
                ModuleLocation = 1, Installed = installed,
                Chan1_Port = 1, Chan1_Pin = 2, Chan1_Type = Input,
                Chan2_Port = 1, Chan2_Pin = 4, Chan2_Type = IOLink,
                Chan3_Port = 2, Chan3_Pin = 2, Chan3_Type = Output,
                Chan4_Port = 2, Chan4_Pin = 4, Chan4_Type = Input
            };
        }

        [Fact]
        public void ModuleDataGivesPinTypesAndNumbersCountedAcrossModules()
        {
            var module = new ModuleViewModel { ModuleData = Module(1) };
            int modulePortNo = 5, portNum = 9;

            // Starting from 5 and 9, the pins take physical numbers 9 for A1, 10 for B1 and 12 for
            // B2. B1 is IO-Link, so its channel number is the IO-Link count 5 instead. The
            // counters end at 9 and 17, four and eight past where they started.
            module.AssignModuleLevelData(ref modulePortNo, ref portNum);

            Assert.Equal(new[] { Input, Output, None, None }, new[] { module.UIPortStatusA1, module.UIPortStatusA2, module.UIPortStatusA3, module.UIPortStatusA4 });
            Assert.Equal(new[] { IOLink, Input, None, None }, new[] { module.UIPortStatusB1, module.UIPortStatusB2, module.UIPortStatusB3, module.UIPortStatusB4 });
            // Pins count physical channels, ports count IO-Link instances.
            Assert.Equal(9, module.A1_Phy_ChanNum);
            Assert.Equal(9, module.A1ChanNum);
            Assert.Equal(10, module.B1_Phy_ChanNum);
            Assert.Equal(5, module.B1ChanNum);
            Assert.Equal(12, module.B2ChanNum);
            Assert.Equal(9, modulePortNo);
            Assert.Equal(17, portNum);

            // Cancel sets the cached data back, which shows its pin types.
            module.ModuleData = Module(0);
            Assert.Equal(None, module.UIPortStatusB1);
        }

        [Fact]
        public void ModuleNotInstalledOrInErrorShowsNoneButKeepsNumbering()
        {
            var absent = new ModuleViewModel { ModuleData = Module(0) };
            var inError = new ModuleViewModel { ModuleData = Module(1) };
            int modulePortNo = 1, portNum = 1;

            // Neither the absent module nor the one in error shows pin types, yet both advance the
            // counters by four and eight. So, from 1 and 1, the second module's physical numbers
            // start at 9 and the counters end at 9 and 17.
            absent.AssignModuleLevelData(ref modulePortNo, ref portNum);
            inError.AssignModuleErrorLevelData(ref modulePortNo, ref portNum);

            Assert.Equal(None, absent.UIPortStatusA1);
            Assert.Equal(None, inError.UIPortStatusB1);
            Assert.Equal(9, inError.A1_Phy_ChanNum);
            Assert.Equal(9, modulePortNo);
            Assert.Equal(17, portNum);
        }

        [Fact]
        public void PinTypeChangeIsWrittenToTheModuleAndFoundBySave()
        {
            IOConfigDTO data = Module(1);
            // The clone is the unchanged copy that IsModifiedDataExist compares the edited DTO
            // against.
            IOConfigDTO cache = (IOConfigDTO)data.Clone();
            var module = new ModuleViewModel { ModuleData = data };
            GridDataEventArgs raised = null;
            module.UpdateGridEvent += (sender, e) => raised = e;

            // Sets pin B2 to type 1 (Output). This must update the UI status, the DTO's channel 4
            // (port 2, pin 4) and the blink flag, and must raise UpdateGridEvent.
            module.PinTypeCommand.Execute("B2,1");

            Assert.Equal(Output, module.UIPortStatusB2);
            Assert.Equal(Output, data.Chan4_Type);
            Assert.True(module.IsBlinkB2);
            Assert.Equal("Port6", raised.PortNum);
            Assert.Equal(2, raised.GridPortNum);
            Assert.Equal("M", raised.Screen);

            var manager = new PortConfigViewManager();
            // Each of the other two pairs shares one object, so only the first pair can count as
            // modified.
            IOConfigDTO other = new IOConfigDTO(), otherCache = other;
            Assert.True(manager.IsModifiedDataExist(ref data, ref cache, ref other, ref otherCache, ref other, ref otherCache));
        }
    }
}
