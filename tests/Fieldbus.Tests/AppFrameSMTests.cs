/*
 * Checks that AppFrameSM rebuilds whole frames from a byte stream cut at arbitrary points. Each
 * chunk is queued and ProcessFrame is polled until the buffer is empty. Each finished frame is
 * copied out before the machine is reset and its buffer cleared.
 */
using System.Collections.Generic;
using System.Linq;
using Fieldbus.Communication;
using Xunit;

namespace Fieldbus.Tests
{
    public class AppFrameSMTests
    {
        [Fact]
        public void SplitsTwoFramesArrivingAcrossThreeChunks()
        {
            byte[] dataFrame = { 0x02, 0x05, 0x02, 0x00, 0x00, 0x08, 0xAB, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00, 0x00, 0x03, 0x62, 0x1D, 0x92, 0x1C, 0x03 };
            byte[] ackFrame = { 0x02, 0x05, 0x01, 0x00, 0x00, 0x00, 0xA9, 0x03 };
            byte[] stream = dataFrame.Concat(ackFrame).ToArray();
            var sm = new AppFrameSM();
            var frames = new List<byte[]>();

            // Cuts after 9 and 23 bytes: the middle chunk ends the 20-byte first frame and also
            // holds the first 3 bytes of the 8-byte second frame.
            foreach (byte[] chunk in new[] { stream.Take(9), stream.Skip(9).Take(14), stream.Skip(23) }.Select(c => c.ToArray()))
            {
                sm.EnqueueReceivedFrame(chunk);
                do
                {
                    if (sm.ProcessFrame())
                    {
                        frames.Add(sm.LstBufferData.ToArray());
                        sm.ResetStateMachine();
                        sm.ClearBuffer();
                    }
                }
                while (!sm.IsBufferEmpty());
            }

            Assert.Equal(new[] { dataFrame, ackFrame }, frames);
            // LstMultiSegmentData still holds all 28 received bytes after the resets and clears.
            Assert.Equal(stream, sm.LstMultiSegmentData);
        }
    }
}
