/*
 * Turns edits to digital input, digital output and IO-Link channel settings into parameter write
 * commands, and builds and sends parameter read requests for those channels. The GetModifiedData
 * overloads compare a new and an old DTO property by property through reflection and read the
 * RowNumberAttribute of each changed property. They collect one command per change in the shared
 * LstModifiedData and LstData fields and send nothing, so a caller reads those fields after the
 * call. ConfigureNPNPNP fills the same fields and then sends them itself. The read methods
 * assemble byte lists through CommandsManager and hand each list to SerialComManager.Instance as
 * one request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fieldbus.DAL.DTO;
using Fieldbus.DAL;
using System.Reflection;
using Fieldbus.CommunicationManager;
using Fieldbus.DAL.Constants;
using Fieldbus.LogUtility;
using NLog;

namespace Fieldbus.ConfigurationManager
{
    /// <summary>
    /// The only state is the two result lists, so each write-building call on an instance replaces
    /// the result of the previous one.
    /// </summary>
    public class IOConfigManager
    {
        /// <summary>
        /// For Digital Input parameters write
        /// </summary>
        public void GetModifiedData(DigitalInputDTO objNewValue, DigitalInputDTO objOldValue)
        {
            // Both lists are emptied first, so they hold only this call's commands, and an earlier
            // result that was not read yet is lost.
            LstModifiedData.Clear();
            LstData.Clear();
            // This runs before the try block, so a null objNewValue throws NullReferenceException
            // to the caller instead of being logged. A null objOldValue makes GetValue throw
            // inside the try on the first property instead, which is logged and leaves both lists
            // empty.
            PropertyInfo[] myPropertyInfo = objNewValue.GetType().GetProperties();
            try
            {
                // Reflection does not promise a property order, so the order of commands in the
                // lists follows whatever order GetProperties returns.
                foreach (PropertyInfo pInfo in myPropertyInfo)
                {
                     List<byte> traBytes = new List<byte>();


                    // Values are compared with the static Equals on the boxed property values, so
                    // a property that is null (an unset text row) neither throws nor ends the scan.
                    if (!Equals(pInfo.GetValue(objNewValue, null), pInfo.GetValue(objOldValue, null)))
                    {
                        
                        // The lookup is on DigitalInputDTO itself, so a property declared only on
                        // a subclass of the passed object gives null and is skipped.
                        PropertyInfo result = typeof(DigitalInputDTO).GetProperty(pInfo.Name);

                        if (result != null)
                        {

                            RowNumberAttribute rowNumberAttribute= result.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                            // Only properties that carry a RowNumberAttribute become commands; a
                            // changed property without one is ignored.
                            if (rowNumberAttribute != null)
                            {
                                int rownumber = rowNumberAttribute.RowNum;
                                int dataTypeLength = rowNumberAttribute.DataTypeLength;

                             // The channel number comes from the new object, and the new value is
                             // passed boxed, with its length given by the attribute's
                             // DataTypeLength.
                             traBytes = CommandsManager.CreateTRCForWriteParams(rownumber, objNewValue.ChannelNum, pInfo.GetValue(objNewValue, null), Enums.ConfigurationObject.DI,dataTypeLength);

                                  // LstModifiedData gets all commands run together as one byte
                                  // stream, while LstData keeps each command as its own array; two
                                  // changed properties give two arrays in LstData and their
                                  // concatenation in LstModifiedData.
                                  LstModifiedData.AddRange(traBytes);
                                  LstData.Add(traBytes.ToArray());
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // The lists are filled as the scan goes, so an exception partway through leaves
                // the commands built so far in both lists.
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }


        /// <summary>
        /// For Digital Output parameters write
        /// </summary>
        public void GetModifiedData(DigitalOutputDTO objNewValue, DigitalOutputDTO objOldValue)
        {
            // Same steps as the digital input overload, but the attribute lookup is on
            // DigitalOutputDTO and the commands are built for the DO object.
            LstModifiedData.Clear();
            LstData.Clear();
            PropertyInfo[] myPropertyInfo = objNewValue.GetType().GetProperties();
            try
            {
                foreach (PropertyInfo pInfo in myPropertyInfo)
                {
                    List<byte> traBytes = new List<byte>();


                    // A null property value is compared without throwing, as for digital inputs.
                    if (!Equals(pInfo.GetValue(objNewValue, null), pInfo.GetValue(objOldValue, null)))
                    {

                        PropertyInfo result = typeof(DigitalOutputDTO).GetProperty(pInfo.Name);

                        if (result != null)
                        {

                            RowNumberAttribute rowNumberAttribute = result.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                            if (rowNumberAttribute != null)
                            {
                                int rownumber = rowNumberAttribute.RowNum;
                                int dataTypeLength = rowNumberAttribute.DataTypeLength;

                                traBytes = CommandsManager.CreateTRCForWriteParams(rownumber, objNewValue.ChannelNum, pInfo.GetValue(objNewValue, null), Enums.ConfigurationObject.DO, dataTypeLength);

                                LstModifiedData.AddRange(traBytes);
                                LstData.Add(traBytes.ToArray());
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
        /// Concatenated bytes of every command built by the last GetModifiedData or ConfigureNPNPNP
        /// call on this instance.
        /// </summary>
        public List<byte> LstModifiedData = new List<byte>();
        /// <summary>
        /// List of byte arrays
        /// </summary>
        public List<byte[]> LstData = new List<byte[]>();
        /// <summary>
        /// Same change scan as the digital overloads, for IO-Link, but a fixed set of property
        /// names is never written even when their values differ.
        /// </summary>
        public void GetModifiedData(IOLinkDTO objNewValue, IOLinkDTO objOldValue)
        {
            LstModifiedData.Clear();
            LstData.Clear();
            PropertyInfo[] myPropertyInfo = objNewValue.GetType().GetProperties();
            try
            {
                foreach (PropertyInfo pInfo in myPropertyInfo)
                {
                    List<byte> traBytes = new List<byte>();
                    if (!Equals(pInfo.GetValue(objNewValue, null), pInfo.GetValue(objOldValue, null)))
                    {
                        // The name check runs only after the values are found to differ, and a
                        // match skips the property. A name that is not exactly in this set,
                        // including a renamed property, is written if it carries a
                        // RowNumberAttribute.
                        if (pInfo.Name == "InputData_32" || pInfo.Name == "OutputData_32" 
                            || pInfo.Name == "DevDeviceID" || pInfo.Name == "DevProductName_80" || pInfo.Name == "DevProductID_80"
                    || pInfo.Name == "DevVendorName_80"
                    || pInfo.Name == "DevVendorID_2"
                    || pInfo.Name == "DevSerialNumber_20"  || pInfo.Name == "DevInputLength" ||
                     pInfo.Name == "DevOutputLength" || pInfo.Name == "VendorID_DS" || pInfo.Name == "DevieceID_DS")
                             continue;

                        PropertyInfo result = typeof(IOLinkDTO).GetProperty(pInfo.Name);

                        if (result != null)
                        {
                            RowNumberAttribute rowNumberAttribute = result.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                            if (rowNumberAttribute != null)
                            {
                                int rownumber = rowNumberAttribute.RowNum;
                                int dataTypeLength = rowNumberAttribute.DataTypeLength;

                                // IO-Link commands use the new object's ChannelNum as the
                                // instance, as the digital overloads do.
                                traBytes = CommandsManager.CreateTRCForWriteParams(rownumber, objNewValue.ChannelNum, pInfo.GetValue(objNewValue, null), Enums.ConfigurationObject.IOLINK, dataTypeLength);

                                LstModifiedData.AddRange(traBytes);
                                LstData.Add(traBytes.ToArray());
                            }

                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // As in the other overloads, an exception here leaves the commands built before it
                // in both lists.
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
 
        /// <summary>
        /// Builds a single ALL_PARAM_READ_REQUEST for one channel. chanNum is used for digital input
        /// and output channels, and ioLinkInstance is used only for IO-Link.
        /// </summary>
        public void GetIOConfigData(Enums.CHANNELTYPE chanType, int chanNum, int ioLinkInstance)
        {
            try
            {
                // The selective list builders are instance methods, so a new CommandsManager is
                // made per call, while the write and ReadForce builders are called statically.
                CommandsManager commandMngr = new CommandsManager();
                List<byte> objTrcbytes = new List<byte>();
                // An unlisted channel type leaves objTrcbytes empty, and the count check below
                // then sends no request at all.
                switch (chanType)
                {
               
                    case Enums.CHANNELTYPE.DI:
                        
                        // For digital channels chanNum is the instance and ioLinkInstance is
                        // ignored; the first two arguments are passed through as given.
                        objTrcbytes = commandMngr.CreateTRCListForSelectiveInstanceParams(2, 17, chanNum, Enums.ConfigurationObject.DI).ToList<byte>();  
                        
                        break;
                    case Enums.CHANNELTYPE.DO:
                        
                        objTrcbytes = commandMngr.CreateTRCListForSelectiveInstanceParams(2, 21, chanNum, Enums.ConfigurationObject.DO).ToList<byte>();  
 
                        break;
                    case Enums.CHANNELTYPE.IOLINK:
                        
                        // Each Concat appends one more call's bytes, so the request carries the
                        // pieces in exactly this order. Calls whose first two arguments are equal,
                        // such as 74 and 74, cover one number each, while 68 to 71 and 102 to 103
                        // cover a span.
                        objTrcbytes = commandMngr.CreateTRCListForSelectiveInstanceParams(2, 6, ioLinkInstance, Enums.ConfigurationObject.IOLINK).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(10, 10, ioLinkInstance, Enums.ConfigurationObject.IOLINK))
                            .Concat(commandMngr.CreateTRCListForSelectiveParams(24, 27, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).Concat(commandMngr.CreateTRCListForSelectiveParams(32, 32, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(4, 4, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(74, 74, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(76, 76, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(78, 78, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(80, 80, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(82, 82, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(92, 92, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            
                            Concat(commandMngr.CreateTRCListForSelectiveParams(94, 94, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(96, 96, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(98, 98, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(68, 71, ioLinkInstance, Enums.ConfigurationObject.IOLINK)).
                            Concat(commandMngr.CreateTRCListForSelectiveParams(102, 103, ioLinkInstance, Enums.ConfigurationObject.IOLINK))
                            .ToList<byte>();

                        break;
                }
                // Guards against sending an empty request for an unlisted channel type.
                if (objTrcbytes.Count > 0)
                SerialComManager.Instance.SendCommand(ref objTrcbytes, Enums.CMDID.ALL_PARAM_READ_REQUEST);
            }
            catch (Exception ex)
            {
                // Errors from building or sending are logged and not rethrown, so the caller gets
                // no sign that the request was not sent.
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// For periodic update of IOLink 
        /// </summary>
        public void PeriodicUpdateIOLink(int IOLinkInstance, bool PollDeviceInfo)
        {
            try
            {

                // The ReadForce builders take the instance twice and the number third, in an order
                // unlike the selective builders. The SYSTEM entry uses instance 1 and number 47
                // whatever IO-Link instance is polled, so every periodic request reads it too.
                List<byte> objTrcbytes = CommandsManager.CreateTRCListForReadForceParams(IOLinkInstance, IOLinkInstance, 24, Enums.ConfigurationObject.IOLINK).
                Concat(CommandsManager.CreateTRCListForReadForceParams(IOLinkInstance, IOLinkInstance, 25, Enums.ConfigurationObject.IOLINK))
                .Concat(CommandsManager.CreateTRCListForReadForceParams(IOLinkInstance, IOLinkInstance, 32, Enums.ConfigurationObject.IOLINK))
                            .Concat(CommandsManager.CreateTRCListForReadForceParams(1, 1, 47, Enums.ConfigurationObject.SYSTEM)).ToList<byte>();
                
                // When PollDeviceInfo is true, the device entries go into the same single request
                // after the periodic ones. This set matches GetIOConfigData's entries from 74 to
                // 96 plus 102 to 103, but leaves out 98 and 68 to 71.
                if (PollDeviceInfo)
                {
                    CommandsManager commandMngr = new CommandsManager();
                    List<byte> pollDevinfoObjects = commandMngr.CreateTRCListForSelectiveParams(74, 74, IOLinkInstance, Enums.ConfigurationObject.IOLINK).
                Concat(commandMngr.CreateTRCListForSelectiveParams(76, 76, IOLinkInstance, Enums.ConfigurationObject.IOLINK)).
                Concat(commandMngr.CreateTRCListForSelectiveParams(78, 78, IOLinkInstance, Enums.ConfigurationObject.IOLINK)).
                Concat(commandMngr.CreateTRCListForSelectiveParams(80, 80, IOLinkInstance, Enums.ConfigurationObject.IOLINK)).
                Concat(commandMngr.CreateTRCListForSelectiveParams(82, 82, IOLinkInstance, Enums.ConfigurationObject.IOLINK)).
                Concat(commandMngr.CreateTRCListForSelectiveParams(92, 92, IOLinkInstance, Enums.ConfigurationObject.IOLINK)).                
                Concat(commandMngr.CreateTRCListForSelectiveParams(94, 94, IOLinkInstance, Enums.ConfigurationObject.IOLINK)).
                Concat(commandMngr.CreateTRCListForSelectiveParams(96, 96, IOLinkInstance, Enums.ConfigurationObject.IOLINK)).
                Concat(commandMngr.CreateTRCListForSelectiveParams(102, 103, IOLinkInstance, Enums.ConfigurationObject.IOLINK))
                .ToList<byte>();

               
                objTrcbytes.AddRange(pollDevinfoObjects);
                }

                // Unlike GetIOConfigData, there is no empty check before this send.
                SerialComManager.Instance.SendCommand(ref objTrcbytes, Enums.CMDID.ALL_PARAM_READ_REQUEST);

            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        /// <summary>
        /// The instance is narrowed to short, and in C#'s default unchecked context a value above
        /// 32767 wraps. This method and the two below it catch nothing, so a failure in
        /// SendIODDInformationCommand reaches the caller.
        /// </summary>
        public void SendIODDFile(int IOLinkInstance)
        {
            SerialComManager.Instance.SendIODDInformationCommand((short)IOLinkInstance,  Enums.CMDID.Read_IODD);
        }

        public void SendIODDFileNameCommand(int IOLinkInstance)
        {
            // Same call as SendIODDFile, with only the command id changed.
            SerialComManager.Instance.SendIODDInformationCommand((short)IOLinkInstance, Enums.CMDID.READ_IODD_FILENAME_ASSOCIATED);
        }

        public void GetIOLinkParameters(int IOLinkInstance)
        {
            // Same call again, with the GETMOREIOLINKINFO command id.
            SerialComManager.Instance.SendIODDInformationCommand((short)IOLinkInstance, Enums.CMDID.GETMOREIOLINKINFO);
        }
        /// <summary>
        /// For NPN PNP selection of DI
        /// </summary>
        public void ConfigureNPNPNP(List<DigitalInputDTO> objNewValue,bool PNPChecked,bool NPNChecked)
        {
            try
            {
                // Clearing both lists here means the send below carries only the DIType writes
                // from this call.
                LstModifiedData.Clear();
                LstData.Clear();
                // Every input in the list is written whatever its current type is, because nothing
                // is compared. An empty list leaves LstData empty, and that empty list is still
                // passed to the send.
                for (int inst = 0; inst < objNewValue.Count;inst ++ )
                {

                
                // The properties are scanned only to find DIType, so the per-input lookup does not
                // depend on property order.
                PropertyInfo[] myPropertyInfo = objNewValue[inst].GetType().GetProperties();

                List<byte> traBytes = new List<byte>();

                    foreach (PropertyInfo pInfo in myPropertyInfo)
                    {
                        // Only DIType yields a command, so each input adds at most one entry;
                        // three inputs whose DIType carries the attribute give three arrays in
                        // LstData.
                        if (pInfo.Name == "DIType")
                        {

                            PropertyInfo result = typeof(DigitalInputDTO).GetProperty(pInfo.Name);
                            if (result != null)
                            {
                                RowNumberAttribute rowNumberAttribute = result.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                                if (rowNumberAttribute != null)
                                {
                                    int rownumber = rowNumberAttribute.RowNum;
                                    int dataTypeLength = rowNumberAttribute.DataTypeLength;

                                    // PNPChecked set to true writes PNP, and false writes NPN. The
                                    // enum is cast to short before it is boxed, and the
                                    // attribute's DataTypeLength sets how long it is written.
                                    if (PNPChecked)
                                    {
                                        traBytes = CommandsManager.CreateTRCForWriteParams(rownumber, objNewValue[inst].ChannelNum, (short)Enums.DITYPE.PNP, Enums.ConfigurationObject.DI, dataTypeLength);
                                    }
                                    else
                                    {
                                        traBytes = CommandsManager.CreateTRCForWriteParams(rownumber, objNewValue[inst].ChannelNum, (short)Enums.DITYPE.NPN, Enums.ConfigurationObject.DI, dataTypeLength);
                                    }

                                    LstModifiedData.AddRange(traBytes);
                                    LstData.Add(traBytes.ToArray());
                                }

                            }
                        }
                    }
                }
                // All inputs go out together as one PARAM_WRITE_REQUEST. An exception anywhere
                // above skips the send entirely, so none of the inputs are changed.
                SerialComManager.Instance.SendWriteCommand(ref LstData, Enums.CMDID.PARAM_WRITE_REQUEST);
            }
            catch (Exception ex)
            {
                // Logged without a message text, unlike the other handlers; the lists keep
                // whatever was built before the failure.
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }
    }
}
