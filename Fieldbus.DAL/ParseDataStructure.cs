using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;

namespace Fieldbus.DAL
{
    /// <summary>
    /// Turns the payload objects of one reply into a DataEventArgs, and decodes read-reply data
    /// into the DTOs field by field (big-endian, as CommandsManager encodes it).
    /// </summary>
    public class ParseDataStructure
    {
        /// <summary>
        /// SID of every later request and filter for incoming frames.
        /// </summary>
        public static byte SessionID { get; set; }

        public static byte[] WebVersion { get; set; }

        public static byte[] DatabaseVersion { get; set; }

        /// <summary>
        /// Raw associated IODD file name, NUL padding kept.
        /// </summary>
        public static string AssociatedIODDFileName { get; set; }

        /// <summary>
        /// One DTO per (ObjCode, Instance) for the life of this object, so a poll that reads a few
        /// rows updates those fields and keeps the rest.
        /// </summary>
        private readonly Dictionary<Tuple<ushort, ushort>, BaseDTO> _dtos = new Dictionary<Tuple<ushort, ushort>, BaseDTO>();

        public DataEventArgs ParseData(List<object> payload)
        {
            DataEventArgs args = new DataEventArgs();
            foreach (object item in payload)
            {
                switch (item)
                {
                    case ReadDataResponseFrame frame: AddReadData(frame, args.LstObjPayload); break;
                    case WriteDataResponseFrame write: args.LstAckPayload.Add(write); break;
                    case ACKNACKResponseFrame ackNack: args.LstAckNACKPayload.Add(ackNack); break;
                    case DeviceModeResponseFrame deviceMode: args.LstDeviceModePayload.Add(deviceMode); break;
                    case FileHeaderInfo fileHeader: args.LstIODDFileHeaderInfo.Add(fileHeader); break;
                    case LogsDataResponseFrame logs: args.LstLogsPayload.Add(logs); break;
                    case LogsUserActionDataResponse userAction: args.LstLogsUserActionData.Add(userAction); break;
                    case ReadTimeDate timeDate: args.LstTimeDate.Add(timeDate); break;
                    case ReadConfigurationData configuration: args.LstConfigurationData.Add(configuration); break;
                    case IODDFileData ioddFile: args.LstIODDFileData.Add(ioddFile); break;
                    case IOLinkMoreInfoParamResponse moreInfo: args.LstIOLinkMoreInfo.Add(moreInfo); break;
                    case IOLinkEventsDataResponseFrame ioLinkEvent: args.LstIOLinkEvents.Add(ioLinkEvent); break;
                    case IOLinkEventClearResponseFrame eventClear: args.LstIOLinkEventClear.Add(eventClear); break;
                    case ReadIODDParamDataResponseFrame ioddParam: args.LstIODDParamPayload.Add(ioddParam); break;
                    case ReadManageIODDParamDataResponseFrame manageIODD: args.LstManageIODDPayload.Add(manageIODD); break;
                }
            }
            return args;
        }

        /// <summary>
        /// Instance 0 carries all instances: its data is split into GetMaxInstanceCount equal parts
        /// for instances 1..n.
        /// </summary>
        private void AddReadData(ReadDataResponseFrame frame, List<ReadDataResponseFrame> output)
        {
            if (frame.Instance != 0)
            {
                AssignToDTO(frame, output);
                return;
            }
            int count = GetMaxInstanceCount((Enums.ConfigurationObject)frame.ObjCode);
            int partLength = Math.Min(frame.DataLengthOfParam, frame.Data.Length) / count;
            for (int i = 0; i < count; i++)
            {
                AssignToDTO(new ReadDataResponseFrame
                {
                    ObjCode = frame.ObjCode,
                    Instance = (ushort)(i + 1),
                    RowNo = frame.RowNo,
                    ColNo = frame.ColNo,
                    DataLengthOfParam = partLength,
                    Data = frame.Data.Skip(i * partLength).Take(partLength).ToArray()
                }, output);
            }
        }

        private void AssignToDTO(ReadDataResponseFrame frame, List<ReadDataResponseFrame> output)
        {
            var key = Tuple.Create(frame.ObjCode, frame.Instance);
            BaseDTO dto;
            if (!_dtos.TryGetValue(key, out dto))
            {
                dto = CreateDTO((Enums.ConfigurationObject)frame.ObjCode);
                if (dto == null)
                {
                    return;
                }
                _dtos[key] = dto;
            }
            dto.ParseBinaryData(frame);
            if (!output.Any(x => x.ObjCode == frame.ObjCode && x.Instance == frame.Instance))
            {
                frame.ConfigData = dto;
                output.Add(frame);
            }
        }

        private static BaseDTO CreateDTO(Enums.ConfigurationObject configObject)
        {
            switch (configObject)
            {
                case Enums.ConfigurationObject.SYSTEM: return new SystemDTO();
                case Enums.ConfigurationObject.MODULE: return new ModuleDTO();
                case Enums.ConfigurationObject.COMM: return new CommDTO();
                case Enums.ConfigurationObject.DI: return new DigitalInputDTO();
                case Enums.ConfigurationObject.DO: return new DigitalOutputDTO();
                case Enums.ConfigurationObject.VALVE: return new ValveDTO();
                case Enums.ConfigurationObject.IOLINK: return new IOLinkDTO();
                case Enums.ConfigurationObject.IOCONFIG: return new IOConfigDTO();
                default: return null;
            }
        }

        /// <summary>
        /// Instances per configuration object; never 0, callers divide by it.
        /// </summary>
        public int GetMaxInstanceCount(Enums.ConfigurationObject configObject)
        {
            switch (configObject)
            {
                case Enums.ConfigurationObject.COMM:
                case Enums.ConfigurationObject.IOCONFIG: return 3;
                case Enums.ConfigurationObject.MODULE: return 5;
                case Enums.ConfigurationObject.IOLINK: return 12;
                case Enums.ConfigurationObject.DI:
                case Enums.ConfigurationObject.DO: return 24;
                case Enums.ConfigurationObject.VALVE: return 32;
                default: return 1;
            }
        }

        /// <summary>
        /// The RowNumber properties of dtoType present in the frame: the one of its row, or all of
        /// them in row order for row 0.
        /// </summary>
        public ArrayList ParseBinaryData(ReadDataResponseFrame receivedData, Type dtoType)
        {
            // Row 0 asks for all rows, so a member numbered 0 (ValveDTO.Address, derived from
            // ChanNum) is no device row.
            var properties = dtoType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => new { Property = p, Row = p.GetCustomAttribute<RowNumberAttribute>() })
                .Where(x => x.Row != null && x.Row.RowNum > 0
                    && (receivedData.RowNo == 0 || x.Row.RowNum == receivedData.RowNo))
                .OrderBy(x => x.Row.RowNum)
                .Select(x => x.Property);
            return new ArrayList(properties.ToList());
        }

        /// <summary>
        /// Takes DataTypeLength bytes per property in list order and sets each decoded value
        /// through its setter. A property the data does not fully cover is left as is.
        /// </summary>
        public void AssignValue(object dto, ArrayList properties, Type dtoType, ReadDataResponseFrame receivedData)
        {
            int available = Math.Min(receivedData.DataLengthOfParam, receivedData.Data?.Length ?? 0);
            int offset = 0;
            foreach (PropertyInfo property in properties)
            {
                int length = property.GetCustomAttribute<RowNumberAttribute>().DataTypeLength;
                if (offset + length > available)
                {
                    break;
                }
                byte[] field = new byte[length];
                Array.Copy(receivedData.Data, offset, field, 0, length);
                offset += length;
                // IO-Link process data is raw bytes: one character a byte, zero bytes kept but for
                // the padding at the end.
                bool processData = property.Name == nameof(IOLinkDTO.InputData_32) || property.Name == nameof(IOLinkDTO.OutputData_32);
                property.SetValue(dto, processData ? Encoding.GetEncoding(28591).GetString(field).TrimEnd('\0') : Decode(field, property.PropertyType));
            }
        }

        private static object Decode(byte[] field, Type type)
        {
            if (type == typeof(string))
            {
                if (field.Length == 4)
                {
                    return string.Join(".", field);
                }
                if (field.Length == 6)
                {
                    return string.Join(":", field.Select(b => b.ToString("X2")));
                }
                string text = Encoding.Default.GetString(field);
                int end = text.IndexOf('\0');
                return end < 0 ? text : text.Substring(0, end);
            }
            // Big-endian field into a little-endian 8-byte buffer.
            byte[] buffer = new byte[8];
            for (int i = 0; i < field.Length && i < 8; i++)
            {
                buffer[i] = field[field.Length - 1 - i];
            }
            if (type == typeof(float))
            {
                return BitConverter.ToSingle(buffer, 0);
            }
            if (type == typeof(DateTime))
            {
                return new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local).AddSeconds(BitConverter.ToSingle(buffer, 0));
            }
            long value = BitConverter.ToInt64(buffer, 0);
            int shift = 64 - 8 * Math.Min(field.Length, 8);
            long signedValue = (value << shift) >> shift;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return value != 0;
                case TypeCode.Byte: return unchecked((byte)value);
                case TypeCode.SByte: return unchecked((sbyte)signedValue);
                case TypeCode.Int16: return unchecked((short)signedValue);
                case TypeCode.UInt16: return unchecked((ushort)value);
                case TypeCode.Int32: return unchecked((int)signedValue);
                case TypeCode.UInt32: return unchecked((uint)value);
                case TypeCode.Int64: return signedValue;
                default: return Convert.ChangeType(value, type);
            }
        }
    }
}
