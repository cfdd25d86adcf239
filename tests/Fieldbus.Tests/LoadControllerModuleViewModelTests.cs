/*
 * Checks that LoadControllerModuleViewModel.AssignData picks the module record with instance 1
 * from the shared payload list. It must do so even when other module records come before it and a
 * SystemDTO is mixed in. The singleton's list is swapped for the test and restored afterwards.
 */
using System.Collections.Generic;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.ViewModel;
using Fieldbus.DAL;
using Fieldbus.DAL.DTO;
using Xunit;

namespace Fieldbus.Tests
{
    [Collection("SerialComManager")]
    public class LoadControllerModuleViewModelTests
    {
        /// <summary>
        /// Builds a module reply with object code 2 and column 3. Its only distinguishing value is
        /// the firmware text, so the assertion shows which instance was picked.
        /// </summary>
        private static ReadDataResponseFrame Module(ushort instance, string version) =>
            new ReadDataResponseFrame { ObjCode = 2, Instance = instance, ColNo = 3, ConfigData = new ModuleDTO { FWVersion_20 = version } };

        [Fact]
        public void ShowsTheModuleRecordAtLocationZero()
        {
            List<ReadDataResponseFrame> saved = SerialComManager.Instance.LstObjPayload;
            try
            {
                SerialComManager.Instance.LstObjPayload = new List<ReadDataResponseFrame>
                {
                    new ReadDataResponseFrame { ObjCode = 1, Instance = 1, ConfigData = new SystemDTO() },
                    Module(3, "io 2"), Module(1, "controller"), Module(2, "io 1")
                };
                var viewModel = new LoadControllerModuleViewModel();

                viewModel.AssignData();

                Assert.Equal("controller", viewModel.ModuleData.FWVersion_20);
            }
            finally
            {
                // Restores the singleton's list so the other tests in the SerialComManager
                // collection see the payload they expect.
                SerialComManager.Instance.LstObjPayload = saved;
            }
        }
    }
}
