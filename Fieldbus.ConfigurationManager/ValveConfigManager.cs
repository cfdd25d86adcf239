/*
 * Detects valve-grid edits and turns them into parameter-write commands, and sends force and read
 * requests to the device. IsModifiedDataExist walks two grids against their caches by position and
 * hands each differing row to GetModifiedData. GetModifiedData diffs writable properties through
 * their RowNumberAttribute and appends commands to LstModifiedData and LstData. WriteForceValue
 * and ReadValveData build their own command bytes and send them straight through SerialComManager.
 */
using Fieldbus.ConfigurationManager;
using Fieldbus.CommunicationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using static Fieldbus.DAL.Constants.Enums;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace Fieldbus.ConfigurationManager
{
    public class ValveConfigManager
    {
        /// <summary>
        /// list modified data
        /// </summary>
        public List<byte> LstModifiedData = new List<byte>();
        /// <summary>
        /// One array per command, parallel to LstModifiedData; no method here clears it, so it
        /// grows across calls.
        /// </summary>
        public List<byte[]> LstData = new List<byte[]>();

        /// <summary>
        /// Compare the Old and new Values in Grid
        /// </summary>
        /// <param name="lstFirstGridData"></param>
        /// <param name="lstFirstGridDataCache"></param>
        /// <param name="lstSecondGridData"></param>
        /// <param name="lstSecondGridDataCache"></param>
        /// <returns></returns>
        public bool IsModifiedDataExist(ref ObservableCollection<ValveDTO> lstFirstGridData, ref ObservableCollection<ValveDTO> lstFirstGridDataCache
            , ref ObservableCollection<ValveDTO> lstSecondGridData, ref ObservableCollection<ValveDTO> lstSecondGridDataCache)
        {
            // Rows are paired by index, so each cache must be at least as long as its grid; a
            // short cache raises an exception that is logged, commands for rows already processed
            // remain, and the result is still computed.
            try
            {
                for (int i = 0; i < lstFirstGridData.Count; i++)
                {
                    // object.Equals returns true for the same reference or when the row's Equals
                    // says so; only rows judged different are diffed property by property.
                    if (!Equals(lstFirstGridData[i], lstFirstGridDataCache[i]))
                    {
                        GetModifiedData(lstFirstGridData[i], lstFirstGridDataCache[i]);
                    }
                }

                for (int i = 0; i < lstSecondGridData.Count; i++)
                {
                    if (!Equals(lstSecondGridData[i], lstSecondGridDataCache[i]))
                    {
                        GetModifiedData(lstSecondGridData[i], lstSecondGridDataCache[i]);
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }

            // Counts the whole list, so commands left from earlier calls also make this true
            // unless LstModifiedData was cleared beforehand.
            return LstModifiedData.Count > 0;
        }


        /// <summary>
        /// To get Modified data in valve grid
        /// </summary>
        /// <param name="objNewValue"></param>
        /// <param name="objOldValue"></param>
        public void GetModifiedData(ValveDTO objNewValue, ValveDTO objOldValue)
        {
            // Each writable property whose new and old values differ and which has a
            // RowNumberAttribute becomes one write command on the row's ChanNum; read-only
            // properties are never compared. Example: changing two attributed properties on one
            // row appends two commands and two arrays.
            try
            {
                PropertyInfo[] Properties = objNewValue.GetType().GetProperties();
                foreach (PropertyInfo prop in Properties)
                {
                    //To check whether the poperty can able to write or not
                    if (prop.CanWrite)
                    {

                        if (!Equals(prop.GetValue(objNewValue, null), prop.GetValue(objOldValue, null)))
                    {
                        PropertyInfo propInfo = typeof(ValveDTO).GetProperty(prop.Name);
                        if (propInfo != null)
                        {
                            RowNumberAttribute rowNumberAttribute = propInfo.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                            //to check the property is exist or not
                            if (rowNumberAttribute != null)
                            {
                                int Rownum = rowNumberAttribute.RowNum;
                                int DataSize = rowNumberAttribute.DataTypeLength;
                                List<byte> writeCmds = CommandsManager.CreateTRCForWriteParams(Rownum, objNewValue.ChanNum, prop.GetValue(objNewValue, null), ConfigurationObject.VALVE, DataSize);
                                LstModifiedData.AddRange(writeCmds);
                                LstData.Add(writeCmds.ToArray());
                            }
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
        /// to write Force value
        /// </summary>
        public void WriteForceValue(ref ValveDTO valveEntity)
        {
            try
            {
                // Empties LstModifiedData, discarding grid changes collected earlier; the force
                // commands themselves go straight to the device below.
                LstModifiedData.Clear();
                // The forced value is the opposite of SelectedValue: 0 gives 1, and any other
                // value, such as 1 or 2, gives 0.
                int ForceVal = valveEntity.SelectedValue == 0 ? 1 : 0;
                int Rownum = 0;
                int DataSize = 0;
                // If UserMode lacks the attribute, Rownum and DataSize stay 0 for the first
                // command.
                PropertyInfo propUserMode = valveEntity.GetType().GetProperty("UserMode");
                List<byte> writeCmds;
                if (propUserMode != null)
                {
                    RowNumberAttribute rowNumberAttribute = propUserMode.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                    if (rowNumberAttribute != null)
                    {
                        Rownum = rowNumberAttribute.RowNum;
                        DataSize = rowNumberAttribute.DataTypeLength;
                    }
                }
                // The first command sets the row's UserMode to FORCE; the value command is
                // appended after it, so both travel in one request.
                writeCmds = CommandsManager.CreateTRCForWriteParams(Rownum, valveEntity.ChanNum, (short)USERMODE.FORCE, ConfigurationObject.VALVE, DataSize);
                // If ForceValue lacks the attribute, the second command reuses the UserMode row
                // number and size found above.
                PropertyInfo propForceValue = valveEntity.GetType().GetProperty("ForceValue");
                if (propForceValue != null)
                {
                    RowNumberAttribute rowNumberAttribute = propForceValue.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                    if (rowNumberAttribute != null)
                    {
                        Rownum = rowNumberAttribute.RowNum;
                        DataSize = rowNumberAttribute.DataTypeLength;
                    }
                }
                // Convert.ToUInt16 passes the forced value, 0 or 1, as an unsigned 16-bit number.
                writeCmds = writeCmds.Concat(CommandsManager.CreateTRCForWriteParams(Rownum, valveEntity.ChanNum,
                    Convert.ToUInt16(ForceVal), ConfigurationObject.VALVE, DataSize)).ToList();
                // The in-progress flag is raised before sending; nothing in this method lowers it.
                SerialComManager.Instance.BlnInProgress = true;
                SerialComManager.Instance.SendCommand(ref writeCmds, CMDID.PARAM_WRITE_REQUEST);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Uses a fresh CommandsManager, so it shares no table with other instances; the three
        /// numbers are passed unchanged with the valve object, and the result is copied into a
        /// List&lt;byte&gt; because SendCommand takes one by reference.
        /// </summary>
        public void ReadValveData()
        {
            try
            {
                CommandsManager commandManager = new CommandsManager();
                List<byte> readCmds = commandManager.CreateTRCListForSelectiveParams(4, 19, 32, ConfigurationObject.VALVE).ToList();
                SerialComManager.Instance.SendCommand(ref readCmds, CMDID.ALL_PARAM_READ_REQUEST);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
    }
}
