// A plain stand-in for the TELID(R)290m transponder in the stand-in reader's field. Its memory at
// start is the data file StandInTag.txt, embedded in this library; writes change it for the run.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using microsensys.DevTools.Communication.Protocols;

namespace microsensys.DevTools.Communication.InterfaceControl
{
    internal class StandInTag
    {
        private const byte ManufacturerCode = 0x04;
        /// <summary>
        /// Blocks where the program stores a 3000 frame for the tag's firmware to run.
        /// </summary>
        private static readonly int[] CommandBlocks = { 472, 482 };

        private readonly byte[] memory = new byte[512 * 4];
        private readonly byte[] registers = new byte[256 * 4];
        private readonly Random random = new Random();
        private byte[] firmwareVersion;

        /// <summary>
        /// Eight bytes, least significant first.
        /// </summary>
        public byte[] UID { get; private set; }

        /// <summary>
        /// Reads the data file: lines "uid", "firmware", "block ADDRESS" or "register ADDRESS"
        /// followed by hex bytes; '#' starts a comment.
        /// </summary>
        public static StandInTag Load()
        {
            StandInTag tag = new StandInTag();
            using (Stream stream = typeof(StandInTag).Assembly.GetManifestResourceStream("StandInTag.txt"))
            using (StreamReader file = new StreamReader(stream))
            {
                string line;
                while ((line = file.ReadLine()) != null)
                {
                    string[] parts = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0)
                        continue;
                    switch (parts[0])
                    {
                        case "uid":
                            tag.UID = Hex(parts, 1);
                            break;
                        case "firmware":
                            tag.firmwareVersion = Hex(parts, 1);
                            break;
                        case "block":
                            Hex(parts, 2).CopyTo(tag.memory, int.Parse(parts[1], NumberStyles.HexNumber) * 4);
                            break;
                        case "register":
                            Hex(parts, 2).CopyTo(tag.registers, int.Parse(parts[1], NumberStyles.HexNumber) * 4);
                            break;
                    }
                }
            }
            return tag;
        }

        /// <summary>
        /// The answer to an ISO 15693 request (flags, command, the manufacturer code from command
        /// A0 on, the UID when flag 0x20 is set, then the parameters): 00 and its data, or null
        /// where the tag does not answer.
        /// </summary>
        public byte[] Execute(byte[] request)
        {
            try
            {
                return Answer(request);
            }
            catch (IndexOutOfRangeException)
            {
                // A request too short for its command gets no answer.
                return null;
            }
        }

        private byte[] Answer(byte[] request)
        {
            byte command = request[1];
            int pos = 2;
            if (command >= 0xA0 && request[pos++] != ManufacturerCode)
                return null;
            if ((request[0] & 0x20) != 0)
            {
                if (!request.Skip(pos).Take(8).SequenceEqual(UID))
                    return null;
                pos += 8;
            }
            byte[] p = request.Skip(pos).ToArray();
            switch (command)
            {
                case 0x20:
                    return Read(memory, p[0], 1);
                case 0x23:
                    return Read(memory, p[0], p[1] + 1);
                case 0x30:
                    return Read(memory, p[0] | p[1] << 8, 1);
                case 0x33:
                    return Read(memory, p[0] | p[1] << 8, (p[2] | p[3] << 8) + 1);
                case 0x21:
                    return Write(memory, p[0], p.Skip(1).ToArray());
                case 0x31:
                    return Write(memory, p[0] | p[1] << 8, p.Skip(2).ToArray());
                case 0xC0:
                    return Read(registers, p[0], p[1] + 1);
                case 0xC1:
                    return Write(registers, p[0], p.Skip(1).ToArray());
                case 0xB2:
                    byte[] randomBytes = new byte[2];
                    random.NextBytes(randomBytes);
                    return new byte[] { 0x00, randomBytes[0], randomBytes[1] };
                case 0x25:
                case 0xB3:
                case 0xD3:
                    return new byte[] { 0x00 };
                default:
                    return null;
            }
        }

        /// <summary>
        /// The tag's firmware runs while the field is off: a 3000 frame stored from one of the
        /// command blocks is replaced in place by its answer frame. F4 answers the firmware version;
        /// 20 with BL_START (42) answers 42 01 and the frame count it carried.
        /// </summary>
        public void FieldOff()
        {
            foreach (int block in CommandBlocks)
            {
                byte[] stored = memory.Skip(block * 4).Take(64).ToArray();
                byte[] data = stored[0] == 0x01 ? ProtocolCheck.GetFrameContent(stored, 3, true) : null;
                byte[] answer = null;
                if (data != null && stored[1] == 0xF4)
                    answer = firmwareVersion;
                else if (data != null && stored[1] == 0x20 && data.Length >= 3 && data[0] == 0x42)
                    answer = new byte[] { 0x42, 0x01, data[1], data[2] };
                if (answer != null)
                    StandInReader.Answer(stored[1], 0x00, answer).CopyTo(memory, block * 4);
            }
        }

        private static byte[] Read(byte[] area, int block, int count)
        {
            if ((block + count) * 4 > area.Length)
                return null;
            return new byte[] { 0x00 }.Concat(area.Skip(block * 4).Take(count * 4)).ToArray();
        }

        private static byte[] Write(byte[] area, int block, byte[] data)
        {
            if (data.Length < 4 || (block + 1) * 4 > area.Length)
                return null;
            Array.Copy(data, 0, area, block * 4, 4);
            return new byte[] { 0x00 };
        }

        private static byte[] Hex(string[] parts, int start)
        {
            return parts.Skip(start).Select(part => byte.Parse(part, NumberStyles.HexNumber)).ToArray();
        }
    }
}
