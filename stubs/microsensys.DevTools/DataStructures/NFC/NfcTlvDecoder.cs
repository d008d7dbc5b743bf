// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using microsensys.DevTools.DataStructures.NFC.TLV_Blocks;

namespace microsensys.DevTools.DataStructures.NFC
{
    /// <summary>
    /// Collects the memory of an NFC Forum Type 5 tag as it is read, from block 0 on: the
    /// capability container (4 bytes, or 8 where its third byte is 0), then the TLV blocks.
    /// </summary>
    public class NfcTlvDecoder
    {
        private readonly List<byte> memory = new List<byte>();

        public NfcTlvDecoder(int tagType)
        {
            if (tagType != 5)
                throw new NotSupportedException("Only NFC Forum Type 5 tags are decoded");
        }

        /// <summary>
        /// Appends the next bytes read. Throws when block 0 holds no NDEF capability container.
        /// </summary>
        public void AddReadBytes(byte[] bytes)
        {
            memory.AddRange(bytes);
            if (memory.Count >= 4 && memory[0] != 0xE1 && memory[0] != 0xE2)
                throw new InvalidDataException("No NDEF capability container in block 0");
        }

        /// <summary>
        /// The bytes of the first NDEF message TLV that are not read yet.
        /// </summary>
        public int StillToRead
        {
            get
            {
                int[] first = Tlvs().FirstOrDefault(t => t[0] == NdefMessageTlv.Type);
                return first == null ? 0 : Math.Max(0, first[1] + first[2] - memory.Count);
            }
        }

        /// <summary>
        /// The NDEF message TLVs read completely, in memory order.
        /// </summary>
        public List<NdefMessageTlv> GetNdefMessages()
        {
            return Tlvs().Where(t => t[0] == NdefMessageTlv.Type && t[1] + t[2] <= memory.Count)
                .Select(t => new NdefMessageTlv(memory.GetRange(t[1], t[2]).ToArray())).ToList();
        }

        /// <summary>
        /// The records of the first NDEF message, or null when there is none.
        /// </summary>
        public NdefMessageTlv.NDEF_Record[] GetNdefRecordsOfFirstNdefMessage()
        {
            NdefMessageTlv first = GetNdefMessages().FirstOrDefault();
            return first == null ? null : first.Records.ToArray();
        }

        /// <summary>
        /// Each TLV after the capability container as { type, start of its value, its length },
        /// up to the terminator TLV (FE) or to a TLV whose length is not read yet.
        /// </summary>
        private IEnumerable<int[]> Tlvs()
        {
            int pos = memory.Count > 2 && memory[2] == 0 ? 8 : 4;
            while (pos < memory.Count && memory[pos] != 0xFE)
            {
                // A NULL TLV is one byte without a length.
                if (memory[pos] == 0x00) { pos++; continue; }
                if (pos + 1 >= memory.Count) yield break;
                int length = memory[pos + 1], valueStart = pos + 2;
                if (length == 0xFF)
                {
                    if (pos + 3 >= memory.Count) yield break;
                    length = memory[pos + 2] << 8 | memory[pos + 3];
                    valueStart = pos + 4;
                }
                yield return new int[] { memory[pos], valueStart, length };
                pos = valueStart + length;
            }
        }
    }
}
