// A plain stand-in for the HF RFID reader, a device that is not attached here. It holds one
// stand-in tag (StandInTag) and answers each frame by rule from that tag's memory.
using System.Collections.Generic;
using System.Linq;
using microsensys.DevTools.Communication.Protocols;
using microsensys.DevTools.Communication.Protocols.iIDv4;

namespace microsensys.DevTools.Communication.InterfaceControl
{
    internal class StandInReader
    {
        public const int ReaderID = 30001;
        /// <summary>
        /// The status of an answer to a frame the reader or its tag cannot serve.
        /// </summary>
        private const byte Failed = 0x03;

        private readonly StandInTag tag = StandInTag.Load();

        /// <summary>
        /// The answer frame to a 3000 frame (01, command, length, data, CRC16) or a v4 frame (02,
        /// address, command, length, data, CRC16); null, no answer, to anything else.
        /// </summary>
        public byte[] Send(byte[] frame)
        {
            if (frame.Length < 5 || frame[0] > 0x02)
                return null;
            int headerLength = frame[0] == 0x01 ? 3 : 4;
            byte[] data = ProtocolCheck.GetFrameContent(frame, headerLength, true);
            if (data == null)
                return null;
            byte command = frame[headerLength - 2];
            byte[] result = frame[0] == 0x01 ? Execute3000(command, data) : ExecuteV4(command, data);
            return result == null ? Answer(command, Failed, new byte[0]) : Answer(command, 0x00, result);
        }

        /// <summary>
        /// 01, command, length of status and data, status, data, CRC16, as ProtocolCheck reads it.
        /// </summary>
        internal static byte[] Answer(byte command, byte status, byte[] data)
        {
            List<byte> frame = new List<byte> { 0x01, command, (byte)(data.Length + 1), status };
            frame.AddRange(data);
            frame.AddRange(Checksum.GetCRC16(frame));
            return frame.ToArray();
        }

        private byte[] Execute3000(byte command, byte[] data)
        {
            switch (command)
            {
                case 0x20:
                    // Search: the UID of the tag in the field.
                    return data.Length == 0 ? tag.UID : null;
                case 0xF5:
                    return new byte[0];
                case 0x7D:
                    // Transparent: 02, mode, Tx CRC, Rx check, 00 0A and two parameter bytes come
                    // before the ISO 15693 request.
                    return data.Length > 9 ? tag.Execute(data.Skip(8).ToArray()) : null;
                default:
                    return null;
            }
        }

        private byte[] ExecuteV4(byte command, byte[] data)
        {
            switch (command)
            {
                case Reader_CMDs.GetHardwareInformation:
                    // 8 header bytes (the reader ID, low byte first, and four reserved), a count,
                    // and one entry: its length, the module, the frequency bits (0x02: HF), 0.
                    return new byte[] { ReaderID & 0xFF, ReaderID >> 8, 0, 0, 0, 0, 0, 0, 1, 3, 1, 0x02, 0 };
                case Reader_CMDs.GetSetRFState:
                    // 30 sets the field: 00 off, when the tag runs its stored command.
                    if (data.Length == 2 && data[0] == 0x30 && data[1] == 0x00)
                        tag.FieldOff();
                    return new byte[0];
                case Reader_CMDs.StopScript:
                case Reader_CMDs.GetReaderID:
                    return new byte[0];
                default:
                    return null;
            }
        }
    }
}
