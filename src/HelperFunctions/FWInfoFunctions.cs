/*
 * Splits firmware bytes into numbered 254-byte transfer blocks and passes each one through
 * Checksum.GetCRC16 before collecting it.
 */
using microsensys.DevTools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELID200_Configuration_Tool.HelperFunctions
{
    public class FWInfoFunctions
    {
        /// <summary>
        /// Consumes the input list, which is empty on return. Null or empty input throws.
        /// </summary>
        public static List<byte[]> GetTransferBlocks(List<byte> _fwbytes)
        {
            if (_fwbytes != null && _fwbytes.Count > 0)
            {
                List<byte[]> result = new List<byte[]>();
                byte indexer = 0;
                bool FirstTransfer = true;
                while (_fwbytes.Count>0)
                {
                    // Each block holds up to 248 data bytes, zero-padded. Byte 248 is 0x01, 249
                    // the block index, 250 the data length in 4-byte words and 251 a position
                    // flag. Example: 600 bytes give chunks of 248, 248 and 104, with word counts
                    // 62, 62 and 26 and flags 1, 0 and 2.
                    int copyLength = (_fwbytes.Count >= 248) ? 248 : _fwbytes.Count;
                    byte[] transferData = new byte[254];
                    transferData[248] = 0x01;
                    Array.Copy(_fwbytes.ToArray(), transferData, copyLength);
                    _fwbytes.RemoveRange(0, copyLength);
                    transferData[249] = indexer;
                    transferData[250] = (byte)(copyLength / 4);
                    // The first block gets 1 even when it is also the last, so a single block is
                    // never flagged 2.
                    if (FirstTransfer)
                    {
                        transferData[251] = 0x01;
                        FirstTransfer = false;
                    }
                    else if (_fwbytes.Count == 0)
                        transferData[251] = 0x02;
                    else
                        transferData[251] = 0x00;
                    result.Add(Checksum.GetCRC16(transferData, true));
                    // The byte index wraps to 0 after 256 blocks.
                    indexer++;
                } 
                return result;
            }
            throw new Exception("No FW data available!");
        }
    }
}
