/*
 * Diffs an edited system or communication record against its previous copy and appends a
 * parameter-write command for each changed property that carries a RowNumberAttribute. Both
 * methods walk the public properties by reflection, take the row number and data length from the
 * attribute, and pass the new value to CommandsManager.CreateTRCForWriteParams. Their bytes go
 * into the single shared LstModifiedData.
 */
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using static Fieldbus.DAL.Constants.Enums;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Fieldbus.ConfigurationManager
{
    /// <summary>
    /// LstModifiedData is never cleared here, so calling both methods, or one method twice,
    /// concatenates their commands.
    /// </summary>
    public class SystemConfigManager
    {
        /// <summary>
        /// list modified data
        /// </summary>
        public List<byte> LstModifiedData = new List<byte>();

        /// <summary>
        /// Compare the OldDataRaw and newdatarow
        /// </summary>
        /// <param name="objNewValue"></param>
        /// <param name="objOldValue"></param>
        public void GetSystemModifiedData(SystemDTO objNewValue, SystemDTO objOldValue)
        {
            // Every public property is compared with the static Equals, so a null value (an
            // unset text row) neither throws nor ends the comparison for the rest.
            PropertyInfo[] Properties = objNewValue.GetType().GetProperties();
            // Properties are read before this try, so a null new record throws to the caller,
            // while a null old record fails inside GetValue and is only logged.
            try
            {
                foreach (PropertyInfo prop in Properties)
                {
                    // SystemTime and BluetoothRemainingTime are never written even when they
                    // differ; changed properties without the attribute are skipped as well.
                    if (!Equals(prop.GetValue(objNewValue, null), prop.GetValue(objOldValue, null)) && prop.Name != "SystemTime" && prop.Name != "BluetoothRemainingTime")
                    {

                        PropertyInfo propInfo = typeof(SystemDTO).GetProperty(prop.Name);
                        if (propInfo != null)
                        {
                            RowNumberAttribute rowNumberAttribute = propInfo.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                            //to check the property is exist or not
                            if (rowNumberAttribute != null)
                            {
                                int Rownum = rowNumberAttribute.RowNum;
                                int DataSize = rowNumberAttribute.DataTypeLength;
                                // The second argument is fixed at 1 for every system property, in
                                // the place where the valve and DO code pass a channel number.
                                LstModifiedData.AddRange(CommandsManager.CreateTRCForWriteParams(Rownum, 1, prop.GetValue(objNewValue, null), ConfigurationObject.SYSTEM, DataSize));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
            
        }


        /// <summary>
        /// Compare the OldData and New Data
        /// </summary>
        /// <param name="objNewValue"></param>
        /// <param name="objOldValue"></param>
        public void GetCommModifiedData(CommDTO objNewValue, CommDTO objOldValue)
        {
            // Same flow as GetSystemModifiedData for communication settings, but no property is
            // excluded and every command uses 3 in the channel position. Example: two changed
            // attributed properties add two commands.
            PropertyInfo[] Properties = objNewValue.GetType().GetProperties();
            try
            {
                foreach (PropertyInfo prop in Properties)
                {
                    if (!Equals(prop.GetValue(objNewValue, null), prop.GetValue(objOldValue, null)))
                    {
                        PropertyInfo propInfo = typeof (CommDTO).GetProperty(prop.Name);
                        if (propInfo != null)
                        {
                            RowNumberAttribute rowNumberAttribute = propInfo.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                            //to check the property is exist or not
                            if (rowNumberAttribute != null)
                            {
                                int Rownum = rowNumberAttribute.RowNum;
                                int DataSize = rowNumberAttribute.DataTypeLength;
                                LstModifiedData.AddRange(CommandsManager.CreateTRCForWriteParams(Rownum, 3, prop.GetValue(objNewValue, null), ConfigurationObject.COMM, DataSize));
                            }
                        }
                }
            }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
            
        }
    }
}
