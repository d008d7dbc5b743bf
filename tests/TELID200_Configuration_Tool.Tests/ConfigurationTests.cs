/*
 * Checks that a 148-byte configuration area parses into a profile index and three profiles, that a
 * profile built from its fields writes the expected 48 bytes, that a parsed area writes back
 * unchanged, and that NDEF message bytes end in exactly one terminator. The fixtures are built by
 * hand, so every offset the assertions use follows from Profile and Area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using microsensys.DevTools.DataStructures.NFC;
using TELID200_Configuration_Tool.Configurations;
using Xunit;

namespace TELID200_Configuration_Tool.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// One 48-byte profile: 16 name bytes padded with spaces, 14 setting bytes with the flags
        /// byte thirteenth, then 18 bytes where 4, 2, 1, 1 sit at offsets 36 to 39 between filler
        /// bytes.
        /// </summary>
        private static List<byte> Profile(string name, byte flags)
        {
            List<byte> bytes = new List<byte>(System.Text.Encoding.ASCII.GetBytes(name.PadRight(16)));
            bytes.AddRange(new byte[] { 0x07, 10, 25, 1, 0, 0x21, 0x41, 0x31, 0, (byte)',', 1, 8, flags, 50 });
            bytes.AddRange(new byte[] { 1, 2, 3, 4, 5, 6, 4, 2, 1, 1, 9, 9, 9, 9, 9, 9, 9, 9 });
            return bytes;
        }

        private static List<byte> Area()
        {
            // Four index bytes and three profiles, 4 + 3 × 48 = 148; bytes 2 and 3 give
            // ProfileSelection 0x0102, high byte first.
            List<byte> area = new List<byte> { 0x00, 0x00, 0x01, 0x02 };
            area.AddRange(Profile("Temperature", 0x03));
            area.AddRange(Profile("Climate", 0x05));
            area.AddRange(Profile("User profile", 0x1A));
            return area;
        }

        [Fact]
        public void ReadConfiguration_ParsesIndexProfilesAndFlags()
        {
            ConfigParamInfo info = new ConfigParamInfo(Area());

            Assert.Equal(0x0102, info.ProfileSelection);
            Assert.Equal(new[] { "Temperature     ", "Climate         ", "User profile    " }, info.Profiles.Select(p => p.ProfileName));
            ConfigProfile single = info.Profiles[0], average = info.Profiles[1], triggers = info.Profiles[2];
            Assert.True(single.AutoMeasure);
            Assert.Equal(MeasureMode.Single, single.OutuptMode);
            Assert.False(single.SynchTrg1 || single.SynchTrg2);
            Assert.Equal(MeasureMode.Average, average.OutuptMode);
            Assert.False(triggers.AutoMeasure);
            Assert.True(triggers.SynchTrg1 && triggers.SynchTrg2);
            // Units sit at profile offsets 17 to 19 (10, 25, 1) and decimal formats at 21 to 23
            // (0x21, 0x41, 0x31); the separator is byte 25, the output format byte 26 and the
            // delay byte 29.
            Assert.Equal(0x21, triggers.Unit_param1.decformat);
            Assert.Equal(25, triggers.Unit_param2.units);
            Assert.Equal(",", triggers.DigitsSeparator);
            Assert.Equal(DataSetType.NDEF_MSS_Type, triggers.OutputFormat);
            Assert.Equal(50, triggers.Delayms);
            Assert.Equal(new byte[] { 4, 2, 1 }, new[] { triggers.samplerate, triggers.resolution, triggers.range });
            Assert.Equal(SensorMessType.Average8, triggers.messtype);
        }

        [Fact]
        public void ReadConfiguration_FewerThan148BytesThrows()
        {
            List<byte> area = Area();
            // Leaves 147 bytes, one short; Assert.Throws passes only for the exact type Exception.
            area.RemoveAt(147);

            Assert.Throws<Exception>(() => new ConfigParamInfo(area));
        }

        [Fact]
        public void WriteConfiguration_NewProfileGives48BytesWithFlags()
        {
            ConfigProfile profile = new ConfigProfile
            {
                ProfileName = "User profile    ",
                MeasureMagnitude = 0x07,
                Unit_param1 = new MeasureParam(10, 0x21),
                Unit_param3 = new MeasureParam(1, 0x31),
                DigitsSeparator = ".",
                OutputFormat = DataSetType.RAW,
                NumMeasure = 8,
                AutoMeasure = true,
                OutuptMode = MeasureMode.Average,
                SynchTrg1 = true,
                Delayms = 20,
                samplerate = 4,
                resolution = 2,
                range = 1,
                messtype = SensorMessType.Average8,
            };

            List<byte> bytes = profile.GetConfigBytes();

            Assert.Equal(48, bytes.Count);
            Assert.Equal("User profile    ", System.Text.Encoding.ASCII.GetString(bytes.Take(16).ToArray()));
            // Unit_param2 left unset writes zero units and format, RAW is written as 2, and 0x0D
            // is the flags byte expected for AutoMeasure, Average and SynchTrg1 together.
            Assert.Equal(new byte[] { 0x07, 10, 0, 1, 0, 0x21, 0, 0x31, 0, (byte)'.', 2, 8, 0x0D, 20 }, bytes.Skip(16).Take(14));
            Assert.Equal(new byte[] { 4, 2, 1, 1 }, bytes.Skip(36).Take(4));
            // A new profile has zeros at 30 to 35 and 40 to 47, where the parsed fixture has
            // filler bytes.
            Assert.All(bytes.Skip(30).Take(6).Concat(bytes.Skip(40)), b => Assert.Equal(0, b));
        }

        [Theory]
        [InlineData("", "                ")]
        [InlineData("A profile name of thirty chars", "A profile name o")]
        public void WriteConfiguration_NameIsPaddedOrCutTo16Bytes(string name, string stored)
        {
            ConfigProfile profile = new ConfigProfile { ProfileName = name };

            List<byte> bytes = profile.GetConfigBytes();

            Assert.Equal(48, bytes.Count);
            Assert.Equal(stored, System.Text.Encoding.ASCII.GetString(bytes.Take(16).ToArray()));
        }

        [Fact]
        public void WriteConfiguration_ParsedAreaComesBackByteForByte()
        {
            List<byte> area = Area();

            // The filler bytes must come back too; passing a copy keeps area itself unchanged for
            // the comparison.
            Assert.Equal(area, new ConfigParamInfo(new List<byte>(area)).GetProfileConfigBytes());
        }

        [Theory]
        [InlineData(new byte[] { 0x54, 0x41 })]
        [InlineData(new byte[] { 0xFE, 0x00 })]
        public void WriteConfiguration_NdefMessageEndsWithOneTerminator(byte[] payloadEnd)
        {
            // One text record, "en", whose payload ends with payloadEnd.
            byte[] record = new byte[] { 0xD1, 0x01, 0x05, 0x54, 0x02, 0x65, 0x6E }.Concat(payloadEnd).ToArray();
            // Header 0xD1 (MB, ME, SR, TNF 1), type length 1, payload length 5: status 0x02 for a
            // two-byte language code, "en" and the two end bytes; the message is TLV type 03 with
            // a one-byte length.
            byte[] message = new byte[] { 0x03, (byte)record.Length }.Concat(record).ToArray();
            TELID200mMemMap map = new TELID200mMemMap { NDEF_message = new NfcTlvDecoder(5) };
            map.NDEF_message.AddReadBytes(new byte[] { 0xE1, 0x40, 0x40, 0x01 }.Concat(message).Concat(new byte[] { 0xFE, 0x00 }).ToArray());

            List<byte> bytes = map.GetNDEFmessageBytes();

            // A terminator FE 00 is expected after the message unless the payload already ends in
            // FE 00.
            Assert.Equal(message.Concat(payloadEnd.SequenceEqual(new byte[] { 0xFE, 0x00 }) ? new byte[0] : new byte[] { 0xFE, 0x00 }), bytes);
        }
    }
}
