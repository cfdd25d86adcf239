/*
 * Turns the IO configuration held in SerialComManager into image paths for a view.
 * AssignModuleData maps each installed module's location to its module type. AssignModImage looks
 * up a location in that map and picks an image by type, so AssignModuleData must run first. Until
 * it does, or for a location with no installed module, the empty-slot image is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fieldbus.CommunicationManager;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;

namespace Fieldbus.ConfigurationManager
{
   public class HomeViewManager
    {
       /// <summary>
       /// Module location to module type, rebuilt on each AssignModuleData call.
       /// </summary>
       private readonly Dictionary<int, short> _dictModelDetails = new Dictionary<int, short>();
       #region IO Module Status

        /// <summary>
        /// Assign Module Data
        /// </summary>
        public void AssignModuleData()
        {
            // Only payload entries whose ConfigData is exactly IOConfigDTO are taken, so derived
            // types are skipped; an entry with null ConfigData throws here.
            var lstIOConfig =
                SerialComManager.Instance.LstObjPayload.Where(x => x.ConfigData.GetType() == typeof(IOConfigDTO))
                .Select(x => x.ConfigData).ToList().Cast<IOConfigDTO>().ToList();


            if (_dictModelDetails != null)
                _dictModelDetails.Clear();

            foreach (var modItem in lstIOConfig)
            {
                // Modules whose Installed value converts to false are left out, and for a repeated
                // location the first entry is kept.
                if (Convert.ToBoolean(modItem.Installed) && !_dictModelDetails.ContainsKey(modItem.ModuleLocation))
                {
                    _dictModelDetails.Add(modItem.ModuleLocation, modItem.ModuleType);
                }
            }
        }

        /// <summary>
        /// Assign Module Images
        /// </summary>
        /// <param name="moduleLocation"></param>
        public string AssignModImage(int moduleLocation)
        {
            string strModImage = string.Empty;
            bool containsKey = _dictModelDetails.ContainsKey(moduleLocation);
            try
            {
                if (containsKey)
                {
                    // The key is known to exist here, so First finds it, and the ref/out overload
                    // then picks the path.
                    KeyValuePair<int, short> dictData = _dictModelDetails.First(x => x.Key == moduleLocation);
                    AssignModImage(ref dictData, out strModImage);
                }
                else
                {
                    strModImage = "/Images/Empty.png";
                }         
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return strModImage;
        }

        private void AssignModImage(ref KeyValuePair<int, short> moduleItem, out string strImagePath)
        {
            strImagePath = string.Empty;
            // The stored short is cast to MODULETYPE; a value with no matching case falls to the
            // default image.
            DAL.Constants.Enums.MODULETYPE moduleType = (DAL.Constants.Enums.MODULETYPE)moduleItem.Value;
            try
            {
                switch (moduleType)
                {
                    case DAL.Constants.Enums.MODULETYPE.IOLINK_A:
                    case DAL.Constants.Enums.MODULETYPE.IOLINK_B:
                    case DAL.Constants.Enums.MODULETYPE.IOLINK_B_AUX:
                        // The three IOLINK types get a per-location image, so location 2 gives
                        // "/Images/Module_Status2.png".
                        strImagePath = "/Images/Module_Status" + moduleItem.Key + ".png";
                        break;
                    case DAL.Constants.Enums.MODULETYPE.SAFETY:
                        strImagePath = "/Images/Safety.png";
                        break;
                    default:
                        strImagePath = "/Images/Empty.png";
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion

    }
}
