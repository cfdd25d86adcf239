using System;
using System.Linq;
using Fieldbus.Common.Common;
using Fieldbus.CommunicationManager;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using NLog;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// Controller module part of the status and force pages: the module record at location 0
    /// (the lowest MODULE instance) of the last read.
    /// </summary>
    public class LoadControllerModuleViewModel : ViewModelBase
    {
        private ModuleDTO _moduleData = new ModuleDTO();

        public ModuleDTO ModuleData
        {
            get { return _moduleData; }
            set
            {
                _moduleData = value;
                NotifyPropertyChanged("ModuleData");
            }
        }

        public void AssignData()
        {
            try
            {
                // Module records are ordered by instance, so that the index is the module location.
                var controllerModule = SerialComManager.Instance.LstObjPayload.Where(x => (x.ConfigData).GetType() == typeof(ModuleDTO))
                    .OrderBy(x => x.Instance).Select(x => x.ConfigData).Cast<ModuleDTO>().FirstOrDefault();

                // A read without module rows leaves the last record shown.
                if (controllerModule != null)
                {
                    ModuleData = controllerModule;
                }
            }
            catch (Exception e)
            {
                Log.Instance.Log(LogLevel.Error, e, e.Message);
            }
        }
    }
}
