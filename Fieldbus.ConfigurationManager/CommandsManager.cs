/*
 * Builds the byte requests that read and write configuration parameters and hands them to
 * SerialComManager. Each row-based entry is four 16-bit big-endian fields: object, instance, row
 * and a column of 3. Write entries add a length and data. Index-form entries replace the row with
 * a 16-bit index and an 8-bit sub-index. ObjToArray produces every field, and GetBytesForDataValue
 * turns a value into data bytes by its runtime type. The instance methods fill the shared
 * LstBytArr from the two configuration dictionaries, which callers set before calling
 * SendCommandForAllParams or SendCommandForAllInstances. The static builders return fresh lists
 * for the caller to send, for example through WriteModifiedData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fieldbus.CommunicationManager;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;

namespace Fieldbus.ConfigurationManager
{
    public class CommandsManager
    {
        /// <summary>
        /// Maps each configuration object to an instance count; CreateTRCListForAllParams reads row
        /// 0 of instances 1 through that count.
        /// </summary>
        public Dictionary<DAL.Constants.Enums.ConfigurationObject, int> LstConfigObjects = new Dictionary<DAL.Constants.Enums.ConfigurationObject, int>();
        /// <summary>
        /// Maps each configuration object to row ranges, keyed by first row with the last row as
        /// value, both inclusive; CreateTRCListForAllInstances reads every range with instance 0.
        /// </summary>
        public Dictionary<DAL.Constants.Enums.ConfigurationObject, Dictionary<int, int>> LstAllInstanceConfigObjects = new Dictionary<DAL.Constants.Enums.ConfigurationObject, Dictionary<int, int>>();
        /// <summary>
        /// Shared buffer of the instance read methods: each create method clears it first, and
        /// SendCommand receives it by ref.
        /// </summary>
        public List<byte> LstBytArr = new List<byte>();

        #region Read Configuration Parameters
        /// <summary>
        ///Create TRC List for All Configuration parameters
        /// </summary>
        private void CreateTRCListForAllParams()
        {
            // Cleared first so entries left from an earlier request are not sent again.
            LstBytArr.Clear();
            try
            {
                foreach (var configObj in LstConfigObjects)
                {
                    // Instances are numbered from 1, so a count of 3 adds instances 1, 2 and 3 as
                    // three 8-byte entries (24 bytes); a count of 0 adds nothing.
                    for (int j = 1; j <= configObj.Value; j++)
                    {
                        byte[] objBytes = ObjToArray(Convert.ToUInt16(configObj.Key));
                        byte[] objInstBytes = ObjToArray(Convert.ToUInt16(j));
                        byte[] rowNumBytes = ObjToArray((ushort)0);
                        // Each field is two bytes, high byte first, so the column 3 becomes 00 03.
                        byte[] colNumBytes = ObjToArray((ushort)3);
                        // Fields are appended in the fixed order object, instance, row, column,
                        // the layout every row-based entry here uses.
                        LstBytArr.AddRange(objBytes);
                        LstBytArr.AddRange(objInstBytes);
                        LstBytArr.AddRange(rowNumBytes);
                        LstBytArr.AddRange(colNumBytes);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged: LstBytArr keeps the entries added before it, and
                // SendCommandForAllParams still sends them.
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        /// <summary>
        /// For each object it builds the entries for all of that object's row ranges, sets the
        /// value derived by GetMaxTRCCountforAllInstances, has AddMultipleDataFrame build frames
        /// from the bytes and copies SerialComManager._lstMultipleFrames out. The frames of all
        /// objects are then sent in one SendMultipleDataFrames call.
        /// </summary>
        public void CreateTRCListForAllInstances()
        {
            LstBytArr.Clear();
            try
            {
                List<byte[]> lstAllFrames = new List<byte[]>();
                var maxTRCCount = 0;
                foreach (var allInstConfigObj in LstAllInstanceConfigObjects)
                {
                    // Reset per object so the count covers only this object's rows.
                    maxTRCCount = 0;
                    // The object's maximum instance count, used only to derive the value that
                    // GetMaxTRCCountforAllInstances stores.
                    var intMaxInstCount = SerialComManager.Instance._dataStructure.GetMaxInstanceCount(allInstConfigObj.Key);
                    foreach (var configObj in allInstConfigObj.Value)
                    {
                        // This counts the entries added for the row range Key..Value: the loop
                        // below adds Value-Key+1 rows. Example: rows 2..5 add 4 entries.
                        var intNoOfRows = configObj.Value - configObj.Key + 1;
                        for (int j = configObj.Key; j <= configObj.Value; j++)
                        {
                            byte[] objBytes = ObjToArray(Convert.ToUInt16(allInstConfigObj.Key));
                            // Instance 0 is written in every entry here, unlike the per-instance
                            // reads, which start at 1.
                            byte[] objInstBytes = ObjToArray((ushort)0);
                            byte[] rowNumBytes = ObjToArray(Convert.ToUInt16(j));
                            byte[] colNumBytes = ObjToArray((ushort)3);
                            LstBytArr.AddRange(objBytes);
                            LstBytArr.AddRange(objInstBytes);
                            LstBytArr.AddRange(rowNumBytes);
                            LstBytArr.AddRange(colNumBytes);
                        }
                        maxTRCCount += intNoOfRows;
                    }
                    // Set just before AddMultipleDataFrame runs for this object, and recomputed
                    // for each following object.
                    GetMaxTRCCountforAllInstances(maxTRCCount, intMaxInstCount);
                    // Send multiple Frames
                    List<byte> result = new List<byte>();
                    SerialComManager.Instance.AddMultipleDataFrame(DAL.Constants.Enums.CMDID.ALL_PARAM_READ_REQUEST, LstBytArr.ToArray(), ref result);
                    // This object's frames are copied out before the next object's call and before
                    // the shared lists are cleared below.
                    lstAllFrames.AddRange(SerialComManager.Instance._lstMultipleFrames);
                    // Cleared so the next object's entries start from an empty buffer; after a
                    // normal loop this leaves LstBytArr empty.
                    LstBytArr.Clear();
                }
                // Both shared frame lists are replaced with the frames of every object, and then a
                // single SendMultipleDataFrames call sends them.
                SerialComManager.Instance._lstMultipleFrames.Clear();
                SerialComManager.Instance._lstMultipleFramesCache.Clear();
                SerialComManager.Instance._lstMultipleFrames.AddRange(lstAllFrames);
                SerialComManager.Instance._lstMultipleFramesCache.AddRange(lstAllFrames);
                SerialComManager.Instance.SendMultipleDataFrames();
                lstAllFrames.Clear();
            }
            catch (Exception ex)
            {
                // A failure inside the loop is only logged, and the frames collected so far are
                // not sent.
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Examples: one instance gives 10; 24 rows over 3 instances give 8; 2 rows over 4
        /// instances give 0, which is replaced by 2; 60 rows over 2 instances give 30, which is
        /// capped at 10. The result is at most 10 and is 0 only when there are no rows. An instance
        /// count of 0 throws DivideByZeroException, which the caller's catch logs.
        /// </summary>
        private void GetMaxTRCCountforAllInstances(int maxTRCCount,int intMaxInstCount)
        {
            if (intMaxInstCount ==1)
            {
                SerialComManager.Instance._intMaxTRC = 10;
            }
            else
            {
                SerialComManager.Instance._intMaxTRC = maxTRCCount / intMaxInstCount;
            }
            if (SerialComManager.Instance._intMaxTRC == 0)
            {
                SerialComManager.Instance._intMaxTRC = maxTRCCount;
            }
            if (SerialComManager.Instance._intMaxTRC > 10)
            {
                SerialComManager.Instance._intMaxTRC = 10;
            }
        }
        internal void SendCommandForAllInstances()
        {
            // CreateTRCListForAllInstances sends its frames and clears LstBytArr after each object,
            // so a command is sent here only for entries that method left in it.
            CreateTRCListForAllInstances();
            //Send Command
            if (LstBytArr.Count > 0)
                SerialComManager.Instance.SendCommand(ref LstBytArr, DAL.Constants.Enums.CMDID.ALL_PARAM_READ_REQUEST);
        }
        /// <summary>
        /// Builds the entries from LstConfigObjects and sends them as one ALL_PARAM_READ_REQUEST
        /// command, with no check for an empty list.
        /// </summary>
        internal void SendCommandForAllParams()
        {
            CreateTRCListForAllParams();
            //Send Command
            SerialComManager.Instance.SendCommand(ref LstBytArr, DAL.Constants.Enums.CMDID.ALL_PARAM_READ_REQUEST);
        }
        #endregion


        #region Read Block Wise Configuration Parameters

        /// <summary>
        ///Create TRC List for selected Configuration parameters
        /// </summary>
        public byte[] CreateTRCListForSelectiveParams(int startRowNum, int endRowNum,int instanceMaxNum, DAL.Constants.Enums.ConfigurationObject configObject)
        {
            // Entries are grouped by instance: rows 2 to 3 for 2 instances give (1,2), (1,3),
            // (2,2), (2,3), which is 32 bytes. The array is empty when endRowNum is below
            // startRowNum or instanceMaxNum is below 1.
            List<byte> lstTRCs = new List<byte>();
            try
            {
                for (int i = 1; i <= instanceMaxNum; i++)
                {

                    TRCListSequence(startRowNum, endRowNum, configObject, i, lstTRCs);
                }

            }
            catch (Exception ex)
            {
                // After an overflowing number is logged, the entries built before it are still
                // returned.
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return lstTRCs.ToArray();
        }

        /// <summary>
        /// Same layout as CreateTRCListForSelectiveParams, but only for the one given instance.
        /// </summary>
        internal byte[] CreateTRCListForSelectiveInstanceParams(int startRowNum, int endRowNum, int instanceNum, DAL.Constants.Enums.ConfigurationObject configObject)
        {
            List<byte> lstTRCs = new List<byte>();
            try
            {
                TRCListSequence(startRowNum, endRowNum, configObject, instanceNum, lstTRCs);

            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return lstTRCs.ToArray();
        }

        /// <summary>
        /// Appends one entry per row from startRowNum to endRowNum inclusive to the caller's list
        /// and returns that same list, so entries build up across calls that share it. A value
        /// above 65535 or below 0 makes Convert.ToUInt16 throw OverflowException, and the entries
        /// added so far are kept.
        /// </summary>
        public List<byte> TRCListSequence(int startRowNum, int endRowNum, DAL.Constants.Enums.ConfigurationObject configObject, int instanceNum, List<byte> lstTRCs)
        {
            for (int i = startRowNum; i <= endRowNum; i++)
            {
                byte[] objBytes = ObjToArray(Convert.ToUInt16(configObject));
                byte[] objInstBytes = ObjToArray(Convert.ToUInt16(instanceNum));
                byte[] rowNumBytes = ObjToArray(Convert.ToUInt16(i));
                byte[] colNumBytes = ObjToArray((ushort)3);
                lstTRCs.AddRange(objBytes);
                lstTRCs.AddRange(objInstBytes);
                lstTRCs.AddRange(rowNumBytes);
                lstTRCs.AddRange(colNumBytes);
            }
            return lstTRCs;
        }

        #endregion

        #region Read/Write Force Parameter
        /// <summary>
        /// Reads one fixed row across instances instanceMinNum to instanceMaxNum inclusive:
        /// instances 2 to 4 at row 5 give three 8-byte entries.
        /// </summary>
        public static byte[] CreateTRCListForReadForceParams(int instanceMinNum, int instanceMaxNum, int rownum, DAL.Constants.Enums.ConfigurationObject configObject)
        {
            List<byte> lstTRCs = new List<byte>();
            try
            {
                for (int j = instanceMinNum; j <= instanceMaxNum; j++)
                {
                    byte[] objBytes = ObjToArray(Convert.ToUInt16(configObject));
                    byte[] objInstBytes = ObjToArray(Convert.ToUInt16(j));
                    byte[] rowNumBytes = ObjToArray(Convert.ToUInt16(rownum));
                    byte[] colNumBytes = ObjToArray((ushort)3);
                    lstTRCs.AddRange(objBytes);
                    lstTRCs.AddRange(objInstBytes);
                    lstTRCs.AddRange(rowNumBytes);
                    lstTRCs.AddRange(colNumBytes);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return lstTRCs.ToArray();
        }

        /// <summary>
        /// Writes one row of every instance in a single entry: the instance field is 0 and the
        /// value's bytes are repeated maxInstanceNum times. A 2-byte value for 4 instances gives 8
        /// data bytes and a length field of 00 08. Every part is computed before the first
        /// AddRange, so an exception returns an empty list.
        /// </summary>
        public static List<byte> CreateTRCForWriteParamsForAllInstance(int rowNumber, int maxInstanceNum, object dataValue, DAL.Constants.Enums.ConfigurationObject configObject, int dataTypeLength)
        {
            var result = new List<byte>();
            try
            {
                byte[] objBytes = ObjToArray(Convert.ToUInt16(configObject));
                byte[] objInstBytes = ObjToArray(Convert.ToUInt16(0));
                byte[] rowNumBytes = ObjToArray(Convert.ToUInt16(rowNumber));
                byte[] colNumBytes = ObjToArray((ushort)3);
                List<byte> lstDataValues = new List<byte>();
                // GetBytesForDataValue is called once per instance with the same value, so every
                // instance gets identical bytes.
                for (int j = 0; j < maxInstanceNum; j++)
                {
                    lstDataValues.AddRange(GetBytesForDataValue(ref dataValue, ref dataTypeLength));
                }
                // The length field counts the data bytes that follow.
                byte[] dataLength = ObjToArray(Convert.ToUInt16(lstDataValues.Count));
                result.AddRange(objBytes);
                result.AddRange(objInstBytes);
                result.AddRange(rowNumBytes);
                result.AddRange(colNumBytes);
                result.AddRange(dataLength);
                result.AddRange(lstDataValues.ToArray());
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
            return result;
        }



        /// <summary>
        /// Entry layout: object, instance, row, 3, a 2-byte length of the data, then the data
        /// bytes. On an exception the partially built list is still returned.
        /// </summary>
        public static List<byte> CreateTRCForWriteParams(int rowNumber, int instanceNum, object dataValue, DAL.Constants.Enums.ConfigurationObject configObject, int dataTypeLength)
        {
            var result = new List<byte>();
            try
            {
                byte[] objBytes = ObjToArray(Convert.ToUInt16(configObject));
                byte[] objInstBytes = ObjToArray(Convert.ToUInt16(instanceNum));
                byte[] rowNumBytes = ObjToArray(Convert.ToUInt16(rowNumber));
                byte[] colNumBytes = ObjToArray((ushort)3);
                byte[] dataBytes = GetBytesForDataValue(ref dataValue, ref dataTypeLength);
                // The length field counts the data bytes that follow, also for a text longer
                // than its row.
                byte[] dataLength = ObjToArray(Convert.ToUInt16(dataBytes.Length));
                result.AddRange(objBytes);
                result.AddRange(objInstBytes);
                result.AddRange(rowNumBytes);
                result.AddRange(colNumBytes);
                result.AddRange(dataLength);
                result.AddRange(dataBytes);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
            return result;
        }

        /// <summary>
        /// Builds an index-form write entry: object and instance (two bytes each), a 2-byte index,
        /// a 1-byte sub-index, a 1-byte length, then the data. Nothing is added until all parts are
        /// built, so an exception, such as a sub-index above 255, returns an empty list.
        /// </summary>
        public static List<byte> CreateTRCForWriteIndexParams(int index, int subIndex, int instanceNum, object dataValue, DAL.Constants.Enums.ConfigurationObject configObject, int dataTypeLength, DAL.Constants.Enums.ParameterType paramType)
        {
            var result = new List<byte>();
            try
            {
                byte[] objBytes = ObjToArray(Convert.ToUInt16(configObject));
                byte[] objInstBytes = ObjToArray(Convert.ToUInt16(instanceNum));
                byte[] indexBytes = ObjToArray(Convert.ToUInt16(index));
                byte[] subIndexBytes = ObjToArray(Convert.ToByte(subIndex));

                byte[] dataBytes;


                // For Integer and Boolean types the value's text is read as hex by FromHex, so
                // "1F4" gives the bytes 01 F4 and "1" gives 01.
                if (paramType == DAL.Constants.Enums.ParameterType.Integer || paramType == DAL.Constants.Enums.ParameterType.Boolean)
                {
                    dataBytes = FromHex(dataValue.ToString());
                }
                else
                {
                    // Other strings are NUL-padded to dataTypeLength and encoded as UTF-8 by
                    // GetStringValueIODD; non-strings are turned into big-endian bytes by
                    // ObjToArray.
                    dataBytes = dataValue is String ? GetStringValueIODD(dataValue, dataTypeLength): ObjToArray(dataValue);
                }

                // The length byte counts the data bytes that follow. Convert.ToByte throws above
                // 255, so index-form values are limited to 255 bytes.
                byte dataLength = Convert.ToByte(dataBytes.Length);
                
                result.AddRange(objBytes);
                result.AddRange(objInstBytes);
                result.AddRange(indexBytes);
                result.AddRange(subIndexBytes);
                result.Add(dataLength);
                result.AddRange(dataBytes);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
            return result;
        }

        /// <summary>
        /// Dashes such as those BitConverter.ToString writes are ignored. A character that is not a
        /// hex digit makes Convert.ToByte throw, and an empty string gives an empty array.
        /// </summary>
        public static byte[] FromHex(string hex)
        {
            hex = hex.Replace("-", "");
            if (hex.Length % 2 != 0)
            {
                // An odd length gets one leading zero: for "ABC", (3 / 2 + 1) * 2 = 4 gives
                // "0ABC", which yields 0A BC.
                hex = hex.PadLeft((hex.Length / 2 + 1) * 2, '0');
            }

            byte[] arr = new byte[hex.Length >> 1];

            // Byte i is parsed from the two characters starting at position 2i.
            for (int i = 0; i < hex.Length >> 1; ++i)
            {
                arr[i] = Convert.ToByte((hex.Substring(i << 1, 2)), 16);
            }

            return arr;
        }

        /// <summary>
        /// Index-form read entry: the same first four fields as CreateTRCForWriteIndexParams, 7
        /// bytes in all, with no length or data. Nothing is added before all parts are built, so an
        /// exception returns an empty list.
        /// </summary>
        public static List<byte> CreateTRCForReadIndexParams(int index, int subIndex, int instanceNum, DAL.Constants.Enums.ConfigurationObject configObject)
        {
            var result = new List<byte>();
            try
            {
                byte[] objBytes = ObjToArray(Convert.ToUInt16(configObject));
                byte[] objInstBytes = ObjToArray(Convert.ToUInt16(instanceNum));
                byte[] indexBytes = ObjToArray(Convert.ToUInt16(index));
                byte[] subIndexBytes = ObjToArray(Convert.ToByte(subIndex));
                result.AddRange(objBytes);
                result.AddRange(objInstBytes);
                result.AddRange(indexBytes);
                result.AddRange(subIndexBytes);        
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
            return result;
        }
        /// <summary>
        /// dataValue must not be null, since its type is read first. The ref parameters are not
        /// reassigned here.
        /// </summary>
        public static byte[] GetBytesForDataValue(ref object dataValue, ref int dataTypeLength)
        {
            Type curType = dataValue.GetType();
            // A string is padded or split according to dataTypeLength, raw bytes (IO-Link process
            // data) are NUL-padded to it, a DateTime is converted to seconds since the epoch used
            // in GetEpochTime, and anything else is marshalled big-endian.
            if (curType == typeof(string))
            {
                return GetStringValue(dataValue, dataTypeLength);
            }
            if (curType == typeof(byte[]))
            {
                byte[] rawBytes = (byte[])dataValue;
                // Array.Resize makes a new array when the length differs, so the caller's array is
                // unchanged; a longer array is cut to dataTypeLength.
                Array.Resize(ref rawBytes, dataTypeLength);
                return rawBytes;
            }
            if (curType == typeof(DateTime))
            {
                return GetEpochTime(dataValue);
            }
            return ObjToArray(dataValue);
        }

        /// <summary>
        /// Seconds since TimestampStart (local time) are narrowed to a float and sent as its 4
        /// big-endian bytes. Between 2^29 and 2^30 seconds a float moves in steps of 64, so the
        /// value is rounded to that step.
        /// </summary>
        private static byte[] GetEpochTime(object dataValue)
        {
            DateTime TimestampStart = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);
            return ObjToArray((float)Convert.ToDateTime(dataValue).Subtract(TimestampStart).TotalSeconds);
        }

        private static byte[] GetStringValue(object dataValue, int dataTypeLength)
        {
            byte[] dataBytes = new byte[dataTypeLength];
            try
            {
                StringBuilder strData = new StringBuilder();
                if (dataTypeLength == 4)
                {
                    string[] ipaddr = dataValue.ToString().Split('.');
                    for (int index = 0; index < ipaddr.Length; index++)
                    {
                        dataBytes[index] = Convert.ToByte(ipaddr[index]);
                    }
                }
                else
                {
                    strData.Append(dataValue);
                    // "AB" with a length of 5 runs j = 3 to 5 and appends three NULs. Text already
                    // at or over the length gets no padding and is not shortened.
                    for (int j = strData.Length + 1; j <= dataTypeLength; j++)
                    {
                        strData.Append('\0');
                    }
                    // The byte count can differ from the character count for non-ASCII text,
                    // depending on the default encoding.
                    dataBytes = System.Text.Encoding.Default.GetBytes(strData.ToString());
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged and the array filled so far is returned: for
                // example, a part above 255 leaves that byte and later bytes 0.
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
            return dataBytes;
        }

        /// <summary>
        /// Pads like the non-4 branch of GetStringValue, but always encodes as UTF-8 and has no
        /// dotted-part case.
        /// </summary>
        private static byte[] GetStringValueIODD(object dataValue, int dataTypeLength)
        {
            StringBuilder strData = new StringBuilder();
            strData.Append(dataValue);
            for (int j = strData.Length + 1; j <= dataTypeLength; j++)
            {
                strData.Append('\0');
            }
            return System.Text.Encoding.UTF8.GetBytes(strData.ToString());
        }

        #endregion



        /// <summary>
        /// Copies a value's unmanaged layout into a byte array through a temporary HGlobal buffer
        /// that is freed after the copy. It then reverses the bytes on little-endian hosts so the
        /// most significant byte comes first: a ushort 3 becomes 00 03, and an int 300 becomes 00
        /// 00 01 2C.
        /// </summary>
        public static byte[] ObjToArray(object obj)
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(obj);

            byte[] arr = new byte[size];

            IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            System.Runtime.InteropServices.Marshal.StructureToPtr(obj, ptr, false);
            System.Runtime.InteropServices.Marshal.Copy(ptr, arr, 0, size);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(arr); // Reverses the byte array
            }
            return arr;
        }

        #region Write Operation
        /// <summary>
        /// Write Modified Data
        /// </summary>
        public static void WriteModifiedData(ref List<byte> lstModifiedData)
        {
            // The caller's list is passed by ref to SendCommand with PARAM_WRITE_REQUEST; any
            // exception is logged, not rethrown.
            try
            {
                SerialComManager.Instance.SendCommand(ref lstModifiedData, DAL.Constants.Enums.CMDID.PARAM_WRITE_REQUEST);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

        }
        #endregion

        #region IODD
        /// <summary>
        /// The int is narrowed to short first, so the result is its 2 big-endian bytes whatever
        /// dataTypeLength is: 300 gives 01 2C.
        /// </summary>
        public static List<byte> CreateTRCForWriteIODDInstance(int dataValue, int dataTypeLength)
        {
            var result = new List<byte>();
            try
            {
                object data = (short)dataValue;
                byte[] dataBytes = GetBytesForDataValue(ref data, ref dataTypeLength);
                result.AddRange(dataBytes);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
            return result;
        }
        #endregion
    }
}
