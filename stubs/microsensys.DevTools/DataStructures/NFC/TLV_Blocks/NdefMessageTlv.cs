// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace microsensys.DevTools.DataStructures.NFC.TLV_Blocks
{
    /// <summary>
    /// An NDEF message TLV: type 03, its length (one byte, or FF and two bytes from 255 on), then
    /// the records.
    /// </summary>
    public class NdefMessageTlv
    {
        public const byte Type = 0x03;

        public List<NDEF_Record> Records { get; private set; }

        /// <summary>
        /// Reads the records of a message, the value of its TLV, up to the one marked message end.
        /// </summary>
        public NdefMessageTlv(byte[] message)
        {
            Records = new List<NDEF_Record>();
            int pos = 0;
            while (pos < message.Length)
            {
                NDEF_Record record = new NDEF_Record(message, ref pos);
                Records.Add(record);
                if (record.MessageEnd)
                    break;
            }
        }

        public byte[] ToByteArray()
        {
            List<byte> records = Records.SelectMany(r => r.ToByteArray()).ToList();
            List<byte> result = new List<byte> { Type };
            if (records.Count < 0xFF)
                result.Add((byte)records.Count);
            else
                result.AddRange(new byte[] { 0xFF, (byte)(records.Count >> 8), (byte)records.Count });
            result.AddRange(records);
            return result.ToArray();
        }

        /// <summary>
        /// One NDEF record: the header byte (MB 0x80, ME 0x40, SR 0x10, IL 0x08, TNF in the low three
        /// bits), the type length, the payload length (one byte with SR, else four, high first), the
        /// ID length with IL, then type, ID and payload.
        /// </summary>
        public class NDEF_Record
        {
            private byte header;
            private readonly byte[] type;
            private readonly byte[] id;

            public byte[] PayloadBytes { get; private set; }

            public uint PayloadLength
            {
                get { return (uint)PayloadBytes.Length; }
            }

            public bool MessageEnd
            {
                get { return (header & 0x40) != 0; }
            }

            internal NDEF_Record(byte[] data, ref int pos)
            {
                header = data[pos++];
                int typeLength = data[pos++];
                int payloadLength = data[pos++];
                if ((header & 0x10) == 0)
                {
                    for (int i = 0; i < 3; i++)
                        payloadLength = payloadLength << 8 | data[pos++];
                }
                int idLength = (header & 0x08) != 0 ? data[pos++] : 0;
                type = data.Skip(pos).Take(typeLength).ToArray();
                pos += typeLength;
                id = data.Skip(pos).Take(idLength).ToArray();
                pos += idLength;
                PayloadBytes = data.Skip(pos).Take(payloadLength).ToArray();
                pos += payloadLength;
            }

            /// <summary>
            /// For a text record (TNF 1, type "T") the text after the status byte and the language
            /// code, UTF-16 when bit 7 of the status byte is set (in the byte order MainWindow
            /// writes) and UTF-8 otherwise; any other record's payload as UTF-8.
            /// </summary>
            public string GetPayloadString()
            {
                if ((header & 0x07) != 0x01 || Encoding.ASCII.GetString(type) != "T" || PayloadBytes.Length == 0)
                    return Encoding.UTF8.GetString(PayloadBytes);
                byte status = PayloadBytes[0];
                int textStart = 1 + (status & 0x3F);
                Encoding encoding = (status & 0x80) != 0 ? Encoding.Unicode : Encoding.UTF8;
                return encoding.GetString(PayloadBytes, textStart, PayloadBytes.Length - textStart);
            }

            public void SetPayload(byte[] payload)
            {
                PayloadBytes = payload;
            }

            public byte[] ToByteArray()
            {
                bool shortRecord = PayloadBytes.Length < 0x100;
                header = (byte)((header & ~0x18) | (shortRecord ? 0x10 : 0) | (id.Length > 0 ? 0x08 : 0));
                List<byte> result = new List<byte> { header, (byte)type.Length };
                if (shortRecord)
                    result.Add((byte)PayloadBytes.Length);
                else
                    result.AddRange(new byte[] { (byte)(PayloadBytes.Length >> 24), (byte)(PayloadBytes.Length >> 16), (byte)(PayloadBytes.Length >> 8), (byte)PayloadBytes.Length });
                if (id.Length > 0)
                    result.Add((byte)id.Length);
                result.AddRange(type);
                result.AddRange(id);
                result.AddRange(PayloadBytes);
                return result.ToArray();
            }
        }
    }
}
