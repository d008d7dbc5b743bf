// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System.Collections.Generic;
using System.Linq;

namespace microsensys.DevTools.Communication.Protocols
{
    /// <summary>
    /// Reads reader answer frames: 01, command, length, status, data, CRC16, where the length
    /// counts the status and data bytes.
    /// </summary>
    public static class ProtocolCheck
    {
        public static byte GetResultInAnswer(byte[] answer)
        {
            return answer[3];
        }

        /// <summary>
        /// The data bytes of the answer; empty, never null, where there are none, or where checkCrc
        /// is set and the CRC does not match.
        /// </summary>
        public static byte[] GetDataInAnswer(byte[] answer, bool checkCrc)
        {
            byte[] content = GetFrameContent(answer, 3, checkCrc);
            return content == null ? new byte[0] : content.Skip(1).ToArray();
        }

        /// <summary>
        /// The bytes after the length byte, which is the last of headerLength bytes, and before the
        /// CRC; null when the frame is shorter than its length says or, with checkCrc, its CRC16
        /// over all bytes before it does not match.
        /// </summary>
        internal static byte[] GetFrameContent(byte[] frame, int headerLength, bool checkCrc)
        {
            if (frame.Length < headerLength)
                return null;
            int end = headerLength + frame[headerLength - 1];
            if (frame.Length < end + (checkCrc ? 2 : 0))
                return null;
            if (checkCrc && !Checksum.GetCRC16(frame.Take(end).ToList()).SequenceEqual(frame.Skip(end).Take(2)))
                return null;
            return frame.Skip(headerLength).Take(end - headerLength).ToArray();
        }
    }

    /// <summary>
    /// Frames a command for a PCAN port: CAN frames of up to 8 bytes, each sent as its byte count
    /// and its bytes.
    /// </summary>
    public static class ProtocolCheckPCan
    {
        public static byte[] GetCommandBytes(byte[] command)
        {
            List<byte> result = new List<byte>();
            for (int i = 0; i < command.Length; i += 8)
            {
                byte[] part = command.Skip(i).Take(8).ToArray();
                result.Add((byte)part.Length);
                result.AddRange(part);
            }
            return result.ToArray();
        }
    }

    /// <summary>
    /// Frames a command for a UDP port: its length, high byte first, then the command.
    /// </summary>
    public static class ProtocolCheckUdp
    {
        public static byte[] GetPCanCommandBytes(byte[] command)
        {
            List<byte> result = new List<byte> { (byte)(command.Length >> 8), (byte)command.Length };
            result.AddRange(command);
            return result.ToArray();
        }
    }
}
