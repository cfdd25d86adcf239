using System;
using System.Collections.Generic;
using System.Linq;
using Fieldbus.Communication.BLE.Events.ATTClient;
using Fieldbus.Communication.BLE.Events.Connection;
using Fieldbus.Communication.BLE.Events.GAP;
using Fieldbus.Communication.BLE.Responses.ATTClient;
using Fieldbus.Communication.BLE.Responses.Connection;
using Fieldbus.Communication.BLE.Responses.GAP;

namespace Fieldbus.Communication
{
    /// <summary>
    /// Binary API of the BLE dongle: builds the command packets the adapter writes to the dongle's
    /// serial port and decodes the responses and events read from it. A packet is a 4-byte header
    /// (message type, technology and length bits 10..8; length bits 7..0; class ID; command or
    /// event ID) and a little-endian payload.
    /// </summary>
    public class BGLib
    {
        /// <summary>
        /// When true the caller writes one length byte before each command.
        /// </summary>
        public bool bgapiPacketMode = false;

        /// <summary>
        /// Set by the adapter once a connection is up.
        /// </summary>
        public byte connection_handle;

        /// <summary>
        /// Value bytes of the attribute-value events parsed so far; the reader clears it after
        /// handing them on.
        /// </summary>
        public List<byte> rcvdData = new List<byte>();

        /// <summary>
        /// Attribute handle and type of the last attribute-value event.
        /// </summary>
        public ushort att_Handle;
        public byte eventFlag;

        private volatile bool _busy;

        /// <summary>
        /// Bytes of a packet whose end has not been received yet.
        /// </summary>
        private readonly List<byte> _lstPending = new List<byte>();

        #region Events

        public event EventHandler<ScanResponseEventArgs> BLEEventGAPScanResponse;
        public event EventHandler<BLE.Events.Connection.StatusEventArgs> BLEEventConnectionStatus;
        public event EventHandler<DisconnectedEventArgs> BLEEventConnectionDisconnected;
        public event EventHandler<GroupFoundEventArgs> BLEEventATTClientGroupFound;
        public event EventHandler<FindInformationFoundEventArgs> BLEEventATTClientFindInformationFound;
        public event EventHandler<ProcedureCompletedEventArgs> BLEEventATTClientProcedureCompleted;
        /// <summary>
        /// Not raised by Parse: attribute values are collected in rcvdData instead.
        /// </summary>
        public event EventHandler<AttributeValueEventArgs> BLEEventATTClientAttributeValue;

        public event EventHandler<DisconnectEventArgs> BLEResponseConnectionDisconnect;
        public event EventHandler<ConnectDirectEventArgs> BLEResponseGAPConnectDirect;
        public event EventHandler<SetModeEventArgs> BLEResponseGAPSetMode;
        public event EventHandler<AttributeWriteEventArgs> BLEResponseATTClientAttributeWrite;

        #endregion

        #region Busy

        /// <summary>
        /// Set before a command is written; cleared when any response arrives.
        /// </summary>
        public void SetBusy(bool isBusy)
        {
            _busy = isBusy;
        }

        public bool IsBusy()
        {
            return _busy;
        }

        #endregion

        #region Commands

        public byte[] BLECommandConnectionDisconnect(byte connection)
        {
            return BuildCommand(3, 0, U8(connection));
        }

        public byte[] BLECommandATTClientReadByGroupType(byte connection, ushort start, ushort end, byte[] uuid)
        {
            return BuildCommand(4, 1, U8(connection), U16(start), U16(end), U8Array(uuid));
        }

        public byte[] BLECommandATTClientFindInformation(byte connection, ushort start, ushort end)
        {
            return BuildCommand(4, 3, U8(connection), U16(start), U16(end));
        }

        public byte[] BLECommandATTClientAttributeWrite(byte connection, ushort atthandle, byte[] data)
        {
            return BuildCommand(4, 5, U8(connection), U16(atthandle), U8Array(data));
        }

        public byte[] BLECommandGAPSetMode(byte discover, byte connect)
        {
            return BuildCommand(6, 1, U8(discover), U8(connect));
        }

        public byte[] BLECommandGAPDiscover(byte mode)
        {
            return BuildCommand(6, 2, U8(mode));
        }

        /// <summary>
        /// address is the 6-byte device address as the scan response delivered it.
        /// </summary>
        public byte[] BLECommandGAPConnectDirect(byte[] address, byte addr_type, ushort conn_interval_min,
            ushort conn_interval_max, ushort timeout, ushort latency)
        {
            return BuildCommand(6, 3, address, U8(addr_type), U16(conn_interval_min),
                U16(conn_interval_max), U16(timeout), U16(latency));
        }

        public byte[] BLECommandGAPEndProcedure()
        {
            return BuildCommand(6, 4);
        }

        public byte[] BLECommandGAPSetScanParameters(ushort scan_interval, ushort scan_window, byte active)
        {
            return BuildCommand(6, 7, U16(scan_interval), U16(scan_window), U8(active));
        }

        private static byte[] BuildCommand(byte classId, byte commandId, params byte[][] parameters)
        {
            List<byte> payload = new List<byte>();
            foreach (byte[] parameter in parameters)
                payload.AddRange(parameter);

            // Message type 0 (command) and technology 0 (Bluetooth Smart) leave only the length bits.
            List<byte> packet = new List<byte>
            {
                (byte)((payload.Count >> 8) & 0x07),
                (byte)(payload.Count & 0xFF),
                classId,
                commandId
            };
            packet.AddRange(payload);
            return packet.ToArray();
        }

        private static byte[] U8(byte value)
        {
            return new[] { value };
        }

        private static byte[] U16(ushort value)
        {
            return new[] { (byte)(value & 0xFF), (byte)(value >> 8) };
        }

        private static byte[] U8Array(byte[] value)
        {
            List<byte> field = new List<byte> { (byte)value.Length };
            field.AddRange(value);
            return field.ToArray();
        }

        #endregion

        #region Parse

        /// <summary>
        /// Decodes every complete packet in the bytes received so far and raises its event. The
        /// bytes of an unfinished packet are kept for the next call.
        /// </summary>
        /// <returns>The number of packets decoded from this chunk.</returns>
        public ushort Parse(byte[] data)
        {
            ushort packets = 0;
            _lstPending.AddRange(data);
            while (_lstPending.Count >= 4)
            {
                int length = ((_lstPending[0] & 0x07) << 8) | _lstPending[1];
                if (_lstPending.Count < 4 + length)
                    break;

                byte[] packet = _lstPending.Take(4 + length).ToArray();
                // The packet leaves the buffer before it is handled, so a handler that throws does
                // not leave it to be decoded again.
                _lstPending.RemoveRange(0, 4 + length);
                packets++;

                PayloadReader payload = new PayloadReader(packet);
                if ((packet[0] & 0x80) == 0)
                    HandleResponse(packet[2], packet[3], payload);
                else
                    HandleEvent(packet[2], packet[3], payload);
            }
            return packets;
        }

        private void HandleResponse(byte classId, byte commandId, PayloadReader p)
        {
            SetBusy(false);

            if (classId == 3 && commandId == 0)
            {
                EventHandler<DisconnectEventArgs> handler = BLEResponseConnectionDisconnect;
                if (handler != null)
                {
                    handler(this, new DisconnectEventArgs(p.U8(), p.U16()));
                }
            }
            else if (classId == 4 && commandId == 5)
            {
                EventHandler<AttributeWriteEventArgs> handler = BLEResponseATTClientAttributeWrite;
                if (handler != null)
                {
                    handler(this, new AttributeWriteEventArgs(p.U8(), p.U16()));
                }
            }
            else if (classId == 6 && commandId == 1)
            {
                EventHandler<SetModeEventArgs> handler = BLEResponseGAPSetMode;
                if (handler != null)
                {
                    handler(this, new SetModeEventArgs(p.U16()));
                }
            }
            else if (classId == 6 && commandId == 3)
            {
                EventHandler<ConnectDirectEventArgs> handler = BLEResponseGAPConnectDirect;
                if (handler != null)
                {
                    handler(this, new ConnectDirectEventArgs(p.U16(), p.U8()));
                }
            }
        }

        private void HandleEvent(byte classId, byte eventId, PayloadReader p)
        {
            if (classId == 3 && eventId == 0)
            {
                EventHandler<BLE.Events.Connection.StatusEventArgs> handler = BLEEventConnectionStatus;
                if (handler != null)
                {
                    handler(this, new BLE.Events.Connection.StatusEventArgs(p.U8(), p.U8(), p.Bytes(6), p.U8(),
                        p.U16(), p.U16(), p.U16(), p.U8()));
                }
            }
            else if (classId == 3 && eventId == 4)
            {
                EventHandler<DisconnectedEventArgs> handler = BLEEventConnectionDisconnected;
                if (handler != null)
                {
                    handler(this, new DisconnectedEventArgs(p.U8(), p.U16()));
                }
            }
            else if (classId == 4 && eventId == 1)
            {
                EventHandler<ProcedureCompletedEventArgs> handler = BLEEventATTClientProcedureCompleted;
                if (handler != null)
                {
                    handler(this, new ProcedureCompletedEventArgs(p.U8(), p.U16(), p.U16()));
                }
            }
            else if (classId == 4 && eventId == 2)
            {
                EventHandler<GroupFoundEventArgs> handler = BLEEventATTClientGroupFound;
                if (handler != null)
                {
                    handler(this, new GroupFoundEventArgs(p.U8(), p.U16(), p.U16(), p.U8Array()));
                }
            }
            else if (classId == 4 && eventId == 4)
            {
                EventHandler<FindInformationFoundEventArgs> handler = BLEEventATTClientFindInformationFound;
                if (handler != null)
                {
                    handler(this, new FindInformationFoundEventArgs(p.U8(), p.U16(), p.U8Array()));
                }
            }
            else if (classId == 4 && eventId == 5)
            {
                // connection, atthandle, type, value: the value is collected for the reader of
                // rcvdData rather than raised.
                p.U8();
                att_Handle = p.U16();
                eventFlag = p.U8();
                rcvdData.AddRange(p.U8Array());
            }
            else if (classId == 6 && eventId == 0)
            {
                EventHandler<ScanResponseEventArgs> handler = BLEEventGAPScanResponse;
                if (handler != null)
                {
                    handler(this, new ScanResponseEventArgs(p.I8(), p.U8(), p.Bytes(6), p.U8(),
                        p.U8(), p.U8Array()));
                }
            }
        }

        /// <summary>
        /// Reads the little-endian fields of one packet's payload in order.
        /// </summary>
        private class PayloadReader
        {
            private readonly byte[] _packet;
            private int _index = 4;

            public PayloadReader(byte[] packet)
            {
                _packet = packet;
            }

            public byte U8()
            {
                return _packet[_index++];
            }

            public sbyte I8()
            {
                return unchecked((sbyte)U8());
            }

            public ushort U16()
            {
                return (ushort)(U8() | (U8() << 8));
            }

            public byte[] Bytes(int count)
            {
                byte[] value = _packet.Skip(_index).Take(count).ToArray();
                _index += count;
                return value;
            }

            public byte[] U8Array()
            {
                return Bytes(U8());
            }
        }

        #endregion
    }
}
