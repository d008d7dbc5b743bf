/*
 * Checks that firmware is cut into 256-byte transfer blocks with a four-byte trailer, that empty
 * firmware throws, and that a .tff XML file loads into TELIDFWInfo with its base64 data and
 * version string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using microsensys.DevTools.Serializer;
using TELID200_Configuration_Tool.Configurations;
using TELID200_Configuration_Tool.HelperFunctions;
using Xunit;

namespace TELID200_Configuration_Tool.Tests
{
    public class FirmwareTests
    {
        [Fact]
        public void TransferBlocks_Split600BytesIntoThreeFlaggedBlocks()
        {
            // Values run 1 to 251 and are never zero, so the zero padding of the last block stands
            // apart from data.
            List<byte> firmware = Enumerable.Range(0, 600).Select(i => (byte)(i % 251 + 1)).ToList();
            List<byte> original = new List<byte>(firmware);

            List<byte[]> blocks = FWInfoFunctions.GetTransferBlocks(firmware);

            Assert.Equal(3, blocks.Count);
            Assert.All(blocks, block => Assert.Equal(256, block.Length));
            // 600 = 248 + 248 + 104 data bytes; at offset 248 each trailer holds 0x01, the block
            // index, the data length in four-byte words (248 / 4 = 62, 104 / 4 = 26) and 1 for the
            // first block, 0 for a middle one and 2 for the last.
            Assert.Equal(new byte[] { 0x01, 0, 62, 1 }, blocks[0].Skip(248).Take(4));
            Assert.Equal(new byte[] { 0x01, 1, 62, 0 }, blocks[1].Skip(248).Take(4));
            Assert.Equal(new byte[] { 0x01, 2, 26, 2 }, blocks[2].Skip(248).Take(4));
            Assert.Equal(original.Skip(496), blocks[2].Take(104));
            // Offsets 104 to 247 of the last block are padding.
            Assert.All(blocks[2].Skip(104).Take(144), b => Assert.Equal(0, b));
        }

        [Fact]
        public void TransferBlocks_EmptyFirmwareThrows()
        {
            Assert.Throws<Exception>(() => FWInfoFunctions.GetTransferBlocks(new List<byte>()));
        }

        [Fact]
        public void TffFile_LoadsIntoFirmwareInfo()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".tff");
            File.WriteAllText(path,
                "<?xml version=\"1.0\"?>\n<TELIDFWInfo>\n  <Description>Test image</Description>\n  <ProductName>TELID290m</ProductName>\n" +
                "  <PCode>OJ0</PCode>\n  <FwConfig>1</FwConfig>\n  <FwIndex>10</FwIndex>\n  <FwBuild>3</FwBuild>\n" +
                "  <FWData>AQIDBA==</FWData>\n  <MD5></MD5>\n</TELIDFWInfo>\n");
            try
            {
                TELIDFWInfo info;

                Assert.True(XML.LoadFromXML(path, out info));
                Assert.Equal("OJ0", info.PCode);
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, Convert.FromBase64String(info.FWData));
                // FwConfig 1, FwIndex 10 and FwBuild 3 are written as two hex digits each, joined
                // by underscores.
                Assert.Equal("01_0A_03", info.GetFWversionString());
            }
            finally
            {
                // Runs even when an assertion fails, so no temp file is left behind.
                File.Delete(path);
            }
        }
    }
}
