/*
 * Splits a stream of received bytes into application frames by counting field widths, without
 * checking any byte values. EnqueueReceivedFrame queues raw bytes. Each ProcessFrame call then
 * walks those bytes one at a time through Enums.AppFrameState, copying every consumed byte into
 * the current-frame buffer. On reaching the end byte it flags the frame valid and complete and
 * appends it to the multi-segment buffer. Once a frame is valid, further ProcessFrame calls
 * consume nothing until the caller clears IsFrameValid, for instance via ResetStateMachine; the
 * current-frame buffer is emptied only by ClearBuffer.
 */
using System;
using Fieldbus.LogUtility;
using System.Collections.Generic;
using System.Linq;
using Fieldbus.DAL.Constants;

namespace Fieldbus.Communication
{
    public class AppFrameSM
    {
        #region Variables
        /// <summary>
        /// True if frame is detected
        /// False if frame is not detected
        /// </summary>
        private bool _bIsFrameComplete;

        /// <summary>
        /// While true, ProcessFrame stops dequeuing, so bytes of a following frame stay queued.
        /// </summary>
        private bool _bIsFrameValid;

        /// <summary>
        /// Payload length read from the two length bytes; it decides whether the DATA and DATA_CRC
        /// states are visited at all.
        /// </summary>
        private ushort _usnDataLength;

        /// <summary>
        /// Every byte consumed for the frame in progress, starting with its first byte; neither
        /// ResetStateMachine nor reaching the end state empties it.
        /// </summary>
        private List<byte> _lstBufferData;

        /// <summary>
        /// Concatenation of each completed frame's bytes, grown once per frame at the end state
        /// until ClearMultiSegmentBuffer is called.
        /// </summary>
        private List<byte> _lstMultiSegmentBufferData;

        /// <summary>
        /// Received bytes not yet consumed, kept in arrival order across calls so one frame may
        /// span several EnqueueReceivedFrame calls.
        /// </summary>
        private Queue<byte> _lstTempBufferData;
        //AppFrame State Initialisation 
        private Enums.AppFrameState _etFrameState;
        /// <summary>
        /// Counts bytes within a multi-byte field (length, data, data CRC) and goes back to 0 when
        /// each such field ends.
        /// </summary>
        private int _intFieldCount;
        #endregion Variables

        #region Constructor & Destructor

        /// <summary>
        /// Starts in APP_FRAME_STATE_SOF with empty buffers, the same state ResetStateMachine restores.
        /// </summary>
        public AppFrameSM()
        {
            _bIsFrameComplete = false;
            _bIsFrameValid = false;
            _usnDataLength = 0;
            _lstBufferData = new List<byte>();
            _lstTempBufferData = new Queue<byte>();
            _lstMultiSegmentBufferData = new List<byte>();
            _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_SOF;
            _intFieldCount = 0;
        }

        #endregion Constructor & Destructor

        #region Properties

        public bool IsFrameComplete
        {
            get { return _bIsFrameComplete; }
            set { _bIsFrameComplete = value; }
        }

        public bool IsFrameValid
        {
            get { return _bIsFrameValid; }
            set { _bIsFrameValid = value; }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so the caller sees bytes added by later
        /// ProcessFrame calls.
        /// </summary>
        public List<byte> LstBufferData 
        {
            get { return _lstBufferData; }
        }

        public List<byte> LstMultiSegmentData
        {
            get { return _lstMultiSegmentBufferData; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns to the start state and clears the flags, length and counter but leaves all three
        /// buffers, so queued bytes are kept and the next byte consumed is read as a frame start.
        /// </summary>
        public void ResetStateMachine()
        {
            _bIsFrameComplete = false;
            _bIsFrameValid = false;
            _usnDataLength = 0;
            _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_SOF;
            _intFieldCount = 0;
        }

        public void ClearMultiSegmentBuffer()
        {
            _lstMultiSegmentBufferData.Clear();
        }

        public void ClearBuffer()
        {
            _lstBufferData.Clear();
        }

        /// <summary>
        /// Checks only the queue of unconsumed bytes, not the frame buffers.
        /// </summary>
        public bool IsBufferEmpty()
        {
            return _lstTempBufferData.Count() == 0;
        }

        /// <summary>
        /// Logs the raw bytes, then appends them to the pending queue; nothing is parsed until
        /// ProcessFrame runs.
        /// </summary>
        public void EnqueueReceivedFrame(byte[] rcvdData)
        {
            Log.Instance.Log(NLog.LogLevel.Info, "Received Frame: " + BitConverter.ToString(rcvdData.ToArray()));

            for (int i = 0; i < rcvdData.Length; i++)
            {
                _lstTempBufferData.Enqueue(rcvdData[i]);
            }
        }

        /// <summary>
        /// Returns true once a complete frame has been read, including one finished in an earlier
        /// call if IsFrameValid was left set. Returns false when the queue runs out mid-frame,
        /// keeping the state so the next call resumes at the same field.
        /// </summary>
        public bool ProcessFrame()
        {
            // Stops at an empty queue or as soon as a frame is valid, so at most one frame
            // finishes per call.
            while (_lstTempBufferData.Count > 0 && _bIsFrameValid == false)
            {
                byte bByteBuffer = _lstTempBufferData.Dequeue();

                // Added before the state switch so the buffer holds the whole frame, header and
                // end byte included.
                _lstBufferData.Add(bByteBuffer);

                switch (_etFrameState)
                {
                    //Start Of The Frame
                    case Enums.AppFrameState.APP_FRAME_STATE_SOF:
                        {
                            // Clears any length or counter left over from a previous frame before
                            // this frame's header is counted.
                            ResetStateMachine();

                            _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_SID;

                        }
                        break;
                    //Session ID
                    case Enums.AppFrameState.APP_FRAME_STATE_SID:
                        {
                            _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_CMDID;
                        }
                        break;
                    case Enums.AppFrameState.APP_FRAME_STATE_CMDID:
                        {
                            _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_EQB;
                        }
                        break;
                    //End of Query
                    case Enums.AppFrameState.APP_FRAME_STATE_EQB:
                        {
                            _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_LENGTH;
                        }
                        break;
                    case Enums.AppFrameState.APP_FRAME_STATE_LENGTH:
                        {
                            // Both bytes handled in this state form the length as a big-endian
                            // value, using _intFieldCount to tell them apart. For example, 0x01
                            // then 0x02 gives 0x0102 = 258.
                            if (_intFieldCount == 0)
                            {
                                _usnDataLength = 0;
                                _usnDataLength = (ushort)(bByteBuffer * 0x100);
                                _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_LENGTH;
                                _intFieldCount++;
                            }
                            else if (_intFieldCount == 1)
                            {
                                _usnDataLength += bByteBuffer;
                                _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_HEADER_CRC;
                                _intFieldCount = 0;
                            }
                        }
                        break;
                    //Header CRC
                    case Enums.AppFrameState.APP_FRAME_STATE_HEADER_CRC:
                        {
                            // A zero length skips both DATA and DATA_CRC, so an empty frame is 8
                            // bytes: seven header bytes plus the end byte.
                            if (_usnDataLength > 0)
                            {
                                _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_DATA;
                            }
                            else
                            {
                                _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_EOF;
                            }
                        }
                        break;
                    //Data
                    case Enums.AppFrameState.APP_FRAME_STATE_DATA:
                        {
                            _intFieldCount++;

                            // The counter starts at 0 here because the length state reset it. With
                            // length 3, the third data byte makes it 3 and moves on to the CRC
                            // bytes, so such a frame is 7 + 3 + 4 + 1 = 15 bytes.
                            if (_intFieldCount >= _usnDataLength)
                            {
                                _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_DATA_CRC;
                                _intFieldCount = 0;
                            }
                            else
                            {
                                _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_DATA;
                            }
                        }
                        break;
                    //CRC Check
                    case Enums.AppFrameState.APP_FRAME_STATE_DATA_CRC:
                        {
                            _intFieldCount++;

                            // The data CRC is a fixed four bytes, whatever the data length.
                            if (_intFieldCount >= 4)
                            {
                                _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_EOF;
                                _intFieldCount = 0;
                            }
                            else
                            {
                                _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_DATA_CRC;
                            }
                        }
                        break;
                    //Delimiter Check
                    case Enums.AppFrameState.APP_FRAME_STATE_EOF:
                        {
                            // Any byte value ends the frame. The state returns to APP_FRAME_STATE_SOF,
                            // but _lstBufferData is not cleared here.
                            _etFrameState = Enums.AppFrameState.APP_FRAME_STATE_SOF;
                            _bIsFrameValid = true;
                            _bIsFrameComplete = true;
                            _intFieldCount = 0;

                            // Copies the whole current-frame buffer, which still holds bytes of
                            // earlier frames unless ClearBuffer ran in between.
                            _lstMultiSegmentBufferData.AddRange(_lstBufferData);
                        }
                        break;
                }
            }

            return _bIsFrameValid;
        }

        #endregion Methods

    }
}
