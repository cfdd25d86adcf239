/*
 * Turns status-view edits on valve and digital-output rows into parameter-write commands and
 * collects them, and also primes a periodic read table and sends device-mode requests. Each Get
 * method finds the row number and data length of a DTO property through its RowNumberAttribute. It
 * passes them, with a channel number and a value, to CommandsManager.CreateTRCForWriteParams and
 * appends the returned bytes twice: flat into LstModifiedData and as one array per command into
 * LstData. The forced variants compare edited rows with a cache and, for rows whose new or cached
 * mode is FORCE, emit an exit-mode write followed by a return to LIVE. PeriodicUpdate refills a
 * table held by the private CommandsManager before asking it to build its command list, and
 * RequestDeviceMode sends one byte straight over SerialComManager.
 */
using Fieldbus.CommunicationManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Configuration;
using Fieldbus.LogUtility;
using NLog;
using Fieldbus.DAL;
using Fieldbus.DAL.DTO;
using Fieldbus.DAL.Constants;
using static Fieldbus.DAL.Constants.Enums;
using Fieldbus.ConfigurationManager;


namespace Fieldbus.ConfigurationManager
{
    /// <summary>
    /// No method in this class clears LstModifiedData or LstData, so commands from successive calls
    /// accumulate until a caller empties them.
    /// </summary>
    public class StatusViewManager
    {
       /// <summary>
       /// Holds every command appended end to end, in the order the methods produced them; LstData
       /// holds the same commands split one array per command, and the two stay in step because
       /// each Get method here fills both together.
       /// </summary>
       public List<byte> LstModifiedData = new List<byte>();
       public List<byte[]> LstData = new List<byte[]>();
       /// <summary>
       ///  to set forced values to the Datarow
       /// </summary>
       /// <param name="firstGridValveDataList">DatarowfromATUI</param>
       /// <param name="lstFirstGridValveDataCache">OtherDataRow</param>
        public void GetForcedValveData(List<ValveDTO> firstGridValveDataList, List<ValveDTO> lstFirstGridValveDataCache, Int16 ForceOption)
        {
            // Any exception, including an index past the end of the cache, is logged and
            // swallowed; commands already appended for earlier rows stay in the lists.
            try
            {
                for (int i = 0; i < firstGridValveDataList.Count; i++)
                {
                    var objNewValue = firstGridValveDataList[i];
                    // Rows are paired by position, so the cache must be ordered like the edited
                    // list and be at least as long; extra cache entries are ignored.
                    var objOldValue = lstFirstGridValveDataCache[i];

                    // A row qualifies when its new or its cached UserMode is FORCE; a row with
                    // neither in FORCE produces no command.
                    if (objNewValue.UserMode == (Int16)Enums.USERMODE.FORCE || (Enums.USERMODE)objOldValue.UserMode == Enums.USERMODE.FORCE)
                    {
                        // First command: the ForceExitMode row receives the caller's ForceOption
                        // for this channel; if the property or its attribute is absent, this write
                        // is skipped but the UserMode write below still runs.
                        PropertyInfo propForceExitMode = typeof(ValveDTO).GetProperty("ForceExitMode");
                        if (propForceExitMode != null)
                        {
                            RowNumberAttribute rowNumberAttribute = propForceExitMode.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                            //to check the property is exist or not
                            if (rowNumberAttribute != null)
                            {
                                int Rownum = rowNumberAttribute.RowNum;
                                int DataSize = rowNumberAttribute.DataTypeLength;
                                List<byte> writeCmds = CommandsManager.CreateTRCForWriteParams(Rownum, objNewValue.ChanNum, ForceOption, ConfigurationObject.VALVE, DataSize);
                                LstModifiedData.AddRange(writeCmds);
                                LstData.Add(writeCmds.ToArray());
                            }
                        }
                        // Second command, always after the exit-mode one: UserMode is written as
                        // LIVE whatever the edited row holds. Example: one qualifying row on
                        // channel 5 appends two commands, so LstData grows by two arrays.
                        PropertyInfo propUserMode = typeof(ValveDTO).GetProperty("UserMode");
                        if (propUserMode != null)
                        {
                            RowNumberAttribute rowNumberAttribute = propUserMode.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                            //to check the property is exist or not
                            if (rowNumberAttribute != null)
                            {
                                int Rownum = rowNumberAttribute.RowNum;
                                int DataSize = rowNumberAttribute.DataTypeLength;
                                //write value  to DB for usermode change
                                List<byte> writeCmds = CommandsManager.CreateTRCForWriteParams(Rownum, objNewValue.ChanNum, (short)Enums.USERMODE.LIVE, ConfigurationObject.VALVE, DataSize);
                                LstModifiedData.AddRange(writeCmds);
                                LstData.Add(writeCmds.ToArray());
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
        /// to set forced values to DO database
        /// </summary>
        /// <param name="lstDOData"></param>
        /// <param name="lstDODataCache"></param>
        public void GetForcedDOData(List<DigitalOutputDTO> lstDOData, List<DigitalOutputDTO> lstDODataCache, Int16 ForceOption)
        {
            // Unlike the valve variant, rows are matched to the cache by ChannelNum, so the lists
            // may differ in order and length; an empty cache, or an edited row whose channel is
            // not cached, yields no commands, and with duplicate cached channels only the first
            // match is used.
            try
            {
                // The matching cache entry is used for the channel number.
                foreach (DigitalOutputDTO objNewValue in lstDOData)
                {
                    if (lstDODataCache.Count > 0)
                    {
                        var lstOldValues = lstDODataCache.Where(x => x.ChannelNum == objNewValue.ChannelNum);
                        if (lstOldValues.ToList().Count > 0)
                        {
                            DigitalOutputDTO objDigitalOutputDTO = lstOldValues.First();
                            // Qualifies when the cached or the edited UserMode is FORCE; the
                            // commands carry the cached entry's channel number, which equals the
                            // edited one because of the match above.
                            if (objDigitalOutputDTO.UserMode == (Int16)Enums.USERMODE.FORCE || (Enums.USERMODE)objNewValue.UserMode == Enums.USERMODE.FORCE)
                            {

                                // Writes ForceOption to the ForceExitMode row and then resets
                                // UserMode to LIVE below, the same pair in the same order as for
                                // valves but addressed to the DO object.
                                PropertyInfo propForceExitMode = typeof(DigitalOutputDTO).GetProperty("ForceExitMode");
                                if (propForceExitMode != null)
                                {
                                    RowNumberAttribute rowNumberAttribute = propForceExitMode.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                                    //to check the property is exist or not
                                    if (rowNumberAttribute != null)
                                    {
                                        int Rownum = rowNumberAttribute.RowNum;
                                        int DataSize = rowNumberAttribute.DataTypeLength;
                                        List<byte> writeCmds = CommandsManager.CreateTRCForWriteParams(Rownum, objDigitalOutputDTO.ChannelNum, ForceOption, ConfigurationObject.DO, DataSize);
                                        LstModifiedData.AddRange(writeCmds);
                                        LstData.Add(writeCmds.ToArray());
                                    }
                                }
                                //Getting property info for usermode property
                                PropertyInfo propUserMode = typeof(DigitalOutputDTO).GetProperty("UserMode");
                                if (propUserMode != null)
                                {
                                    RowNumberAttribute rowNumberAttribute = propUserMode.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                                    //to check the property is exist or not
                                    if (rowNumberAttribute != null)
                                    {
                                        int Rownum = rowNumberAttribute.RowNum;
                                        int DataSize = rowNumberAttribute.DataTypeLength;
                                        //write value  to DB for usermode change
                                        List<byte> writeCmds = CommandsManager.CreateTRCForWriteParams(Rownum, objDigitalOutputDTO.ChannelNum, (short)Enums.USERMODE.LIVE, ConfigurationObject.DO, DataSize);
                                        LstModifiedData.AddRange(writeCmds);
                                        LstData.Add(writeCmds.ToArray());
                                    }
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
        /// to set user mode of digital outputs
        /// </summary>
        /// <param name="lstDOData"></param>
        public void GetDOData(List<DigitalOutputDTO> lstDOData)
        {
            // Emits one UserMode write per row carrying the row's own UserMode, with no cache
            // comparison; an empty list adds nothing, and a null list throws inside the try and is
            // only logged.
            try
            {
                foreach (DigitalOutputDTO objDigitalOutputDTO in lstDOData)
                {
                    //Getting property info for usermode property
                    PropertyInfo propUserMode = typeof(DigitalOutputDTO).GetProperty("UserMode");
                    if (propUserMode != null)
                    {
                        RowNumberAttribute rowNumberAttribute = propUserMode.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                        //to check the property is exist or not
                        if (rowNumberAttribute != null)
                        {
                            int Rownum = rowNumberAttribute.RowNum;
                            int DataSize = rowNumberAttribute.DataTypeLength;
                            //write value  to DB for usermode change
                            List<byte> writeCmds = CommandsManager.CreateTRCForWriteParams(Rownum, objDigitalOutputDTO.ChannelNum, objDigitalOutputDTO.UserMode, ConfigurationObject.DO, DataSize);
                            LstModifiedData.AddRange(writeCmds);
                            LstData.Add(writeCmds.ToArray());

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
        ///  to set forced values to the Datarow
        /// </summary>
        /// <param name="firstGridValveDataList">Datarow</param>
        public void GetValveData(List<ValveDTO> firstGridValveDataList)
        {
            // Every valve row, changed or not, gets one command writing its current UserMode on
            // its ChanNum. Example: three rows add three commands to LstModifiedData and three
            // arrays to LstData.
            try
            {
                for (int i = 0; i < firstGridValveDataList.Count; i++)
                {

                    //Getting property info for userMode property
                    PropertyInfo propUserMode = typeof(ValveDTO).GetProperty("UserMode");
                    if (propUserMode != null)
                    {
                        RowNumberAttribute rowNumberAttribute = propUserMode.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                        //to check the property is exist or not
                        if (rowNumberAttribute != null)
                        {
                            int Rownum = rowNumberAttribute.RowNum;
                            int DataSize = rowNumberAttribute.DataTypeLength;
                            //to check the property is exist or not
                            PropertyInfo propForceValue = typeof(ValveDTO).GetProperty("ForceValue");
                            // The ForceValue lookup only decides whether the write happens; the
                            // row number, size and value all come from UserMode.
                            if (propForceValue != null)
                            {
                                //write value  to DB for usermode change
                                List<byte> writeCmds = CommandsManager.CreateTRCForWriteParams(Rownum, firstGridValveDataList[i].ChanNum, firstGridValveDataList[i].UserMode, ConfigurationObject.VALVE, DataSize);
                                LstModifiedData.AddRange(writeCmds);
                                LstData.Add(writeCmds.ToArray());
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
        /// Refills the table on the shared CommandsManager and then has it build commands for all
        /// instances; the table must be filled before CreateTRCListForAllInstances runs, since that
        /// call gets no other input here.
        /// </summary>
        public void PeriodicUpdate()
        {
            try
            {
                // Clearing first means each call starts from an empty table, so the Adds below
                // never meet keys left by an earlier call.
                _commandManager.LstAllInstanceConfigObjects.Clear();
                // Each configuration object gets its own dictionary of integer pairs, from one
                // pair for IOCONFIG and IOLINK to six for SYSTEM; keys within one dictionary must
                // be distinct, because a duplicate in a collection initializer throws and would be
                // logged here.
                _commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.IOCONFIG, new Dictionary<int, int>() { { 3, 37 } });

                _commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.VALVE, new Dictionary<int, int>() { { 8, 8 }, { 11, 11 }, { 20, 20 } });
                _commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.COMM, new Dictionary<int, int>() { { 4, 4 }, { 6, 6 }, { 11, 11 }, { 18, 21 } });
                _commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.DI, new Dictionary<int, int>() { { 8, 8 }, { 10, 10 } });
                _commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.DO, new Dictionary<int, int>() { { 7, 7 }, { 10, 10 }, { 19, 19 } });
                _commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.IOLINK, new Dictionary<int, int>() { { 32, 32 } });
                _commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.SYSTEM, new Dictionary<int, int>() { { 16, 19 }, { 22, 22 }, { 29, 31 }, { 44, 44 }, { 46, 57 }, { 61, 61 } });
                _commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.MODULE, new Dictionary<int, int>() { { 6, 7 }, { 12, 13 }, { 15, 15 }, { 18, 18 } });
                _commandManager.CreateTRCListForAllInstances();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        /// <summary>
        /// Has no try/catch, so a failure in conversion or sending reaches the caller;
        /// Convert.ToByte throws OverflowException for an enum value outside 0 to 255.
        /// </summary>
        public void RequestDeviceMode(Enums.DEVICEMODE deviceMode)
        {
            List<byte> lstCommand = new List<byte>();

                    lstCommand.Add(Convert.ToByte(deviceMode));
                    // The byte goes out at once under DEVICEMODE_REQUEST and is not recorded in
                    // LstModifiedData or LstData.
                    SerialComManager.Instance.SendCommand(ref lstCommand, CMDID.DEVICEMODE_REQUEST);
        }
        /// <summary>
        /// Created once per StatusViewManager and used only by PeriodicUpdate, so the table it
        /// holds lives on between calls until the next Clear.
        /// </summary>
        private readonly CommandsManager _commandManager = new CommandsManager();
    }
}
