/*
 * Checks the transparent command frames: a three-byte prefix whose third byte counts the bytes
 * after it up to the CRC, the ISO 15693 command, a CRC16 over everything before it, 0x33 appended
 * for Bluetooth, and a UID placed for addressed reads.
 */
using System.Linq;
using microsensys.DevTools;
using TELID200_Configuration_Tool.Communication;
using Xunit;

namespace TELID200_Configuration_Tool.Tests
{
    public class TransparentCMDTests
    {
        [Fact]
        public void Frame_HasLengthAndCrcOverAllBytesBeforeIt()
        {
            byte[] frame = TransparentCMD.ISO15_READ_Single_Block_TranspCMD(0x40, false);

            // 14 bytes before the CRC minus the first three gives 11; the command ends with flags
            // 0x02, Read Single Block 0x20 and block 0x40.
            Assert.Equal(new byte[] { 0x01, 0x7D, 11, 0x02, 0x01, 0x01, 0x01, 0x00, 0x0A, 0x00, 0x00, 0x02, 0x20, 0x40 }, frame.Take(14));
            Assert.Equal(16, frame.Length);
            Assert.Equal(Checksum.GetCRC16(frame.Take(14).ToList()), frame.Skip(14));
        }

        [Fact]
        public void Frame_OverBluetoothEndsWith33AfterTheCrc()
        {
            byte[] plain = TransparentCMD.ISO15_READ_Single_Block_TranspCMD(0x40, false);

            Assert.Equal(plain.Concat(new byte[] { 0x33 }), TransparentCMD.ISO15_READ_Single_Block_TranspCMD(0x40, true));
        }

        [Fact]
        public void ReadConfig_PutsTheUidBetweenManufacturerCodeAndAddress()
        {
            byte[] uid = { 1, 2, 3, 4, 5, 6, 0x04, 0xE0 };

            byte[] general = TransparentCMD.ISO15_READ_Config_TranspCMD(0x04, 0x3F, 0, false);
            byte[] addressed = TransparentCMD.ISO15_READ_Config_TranspCMD(0x04, 0x3F, 0, false, uid, 0x22);

            // 11 + 5 + 2 CRC bytes = 18.
            Assert.Equal(new byte[] { 0x02, 0xC0, 0x04, 0x3F, 0x00 }, general.Skip(11).Take(5));
            Assert.Equal(18, general.Length);
            // Flags 0x22 add the addressed bit; the eight UID bytes follow 0x04, making the
            // command 13 bytes and the count byte 8 + 13.
            Assert.Equal(new byte[] { 0x22, 0xC0, 0x04 }.Concat(uid).Concat(new byte[] { 0x3F, 0x00 }), addressed.Skip(11).Take(13));
            Assert.Equal(8 + 13, addressed[2]);
        }
    }
}
