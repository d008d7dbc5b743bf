/*
 * Models one 48-byte measurement profile and converts it between bytes and fields. The byte
 * constructor copies the raw bytes, keeps that copy, and parses every field from fixed offsets.
 * GetConfigBytes returns the kept copy when there is one and only otherwise encodes the fields.
 * Both directions use one layout: bytes 0-15 name, 16 magnitude, 17-20 units, 21-24 decimal
 * formats, 25 separator, 26 format, 27 count, 28 flags, 29 delay, 30-35 reserved, 36-39 sensor
 * settings, 40-47 reserved.
 */
using microsensys.DevTools.Converter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELID200_Configuration_Tool.Configurations
{
    // The mode of opeartion on when to measure data
    public enum MeasureMode
    {
        /// <summary>
        /// The values are the flag bits stored in profile byte 28: 2 is bit 1 and 4 is bit 2.
        /// GetConfigBytes adds them directly.
        /// </summary>
        Single = 2, // single measure per NFC field  - min NFC power for configuration 
        Average = 4 // average measurement 
    }

    //how to send the configuration dataset
    public enum DataSetType { 
        /// <summary>
        /// Stored as the raw value in profile byte 26; parsing casts any byte, including values not
        /// listed here.
        /// </summary>
        NDEF_Text_Plain = 0,
        NDEF_MSS_Type = 1,
        RAW = 2
    }
    //sensor magnitude
    public enum MeasureMagnitude { 
        Temp = 1,
        Hum = 2,
        Press = 3
    }
    // message type
    public enum SensorMessType
    {
        /// <summary>
        /// Stored as the raw value in profile byte 39.
        /// </summary>
        Single = 0,
        Average8 = 1
    }
    public class ConfigProfile
    {
#region Member
        /// <summary>
        /// Raw bytes kept by the byte constructor; empty for a profile built from defaults.
        /// </summary>
        private List<byte> m_configbytes;
        //profile name
        public string ProfileName;
        //Measurement Magnitude
        public byte MeasureMagnitude;
        //Dataset parameters for LCD Msg
        //unit_param1 for temperature or Humidity or Pressure sensor magnitude
        public MeasureParam Unit_param1;
        public MeasureParam Unit_param2;
        public MeasureParam Unit_param3;
        public MeasureParam Unit_param4;
        public string DigitsSeparator;
        public DataSetType OutputFormat;
        //measurement parameters
        public byte NumMeasure;
        public bool AutoMeasure;
        public MeasureMode OutuptMode;
        public bool SynchTrg1, SynchTrg2;
        public byte Delayms;
        //sampling rate
        public byte samplerate;
        public byte resolution;
        //measuremetn range
        public byte range;
        //messtype 
        public SensorMessType messtype;
        //reserved fileds
        public byte[] res_data;
        public byte[] res_data_2;
#endregion

#region Constructor
        public ConfigProfile()
        {
            this.m_configbytes = new List<byte>();
            this.ProfileName = "";
            this.MeasureMagnitude = 0;
            this.Unit_param1 = new MeasureParam();
            this.Unit_param2 = new MeasureParam();
            this.Unit_param3 = new MeasureParam();
            this.Unit_param4 = new MeasureParam();
            this.DigitsSeparator = ",";
            this.OutputFormat = DataSetType.NDEF_Text_Plain;
            this.NumMeasure = 1;
            this.AutoMeasure = true;
            this.SynchTrg1 = false;
            this.SynchTrg2 = false;
            this.Delayms = 0;
            this.OutuptMode = MeasureMode.Single;
            this.samplerate = 0;
            this.resolution = 0;
            this.range = 0;
            this.messtype = SensorMessType.Single;
            // Six reserved bytes for offsets 30-35, and eight for 40-47.
            this.res_data = new byte[6];
            this.res_data_2 = new byte[8];
        }
        //create a paramter with bytes list
        public ConfigProfile(List<byte> _rawData) : this()
        {
            if (_rawData.Count < ConfigParamInfo.PROFILE_SIZE)
                throw new Exception("not enough profile data bytes");
            // Copies the input, so later changes to the caller's list do not affect the profile.
            // Only the first 48 bytes are read, though the copy keeps any extra.
            this.m_configbytes = new List<byte>(_rawData.ToArray());
            this.ProfileName = ASCII.FromByteArray(this.m_configbytes.GetRange(0, 16).ToArray());
            this.MeasureMagnitude = this.m_configbytes[16];
            this.Unit_param1 = new MeasureParam(this.m_configbytes[17], this.m_configbytes[21]);
            this.Unit_param2 = new MeasureParam(this.m_configbytes[18], this.m_configbytes[22]);
            this.Unit_param3 = new MeasureParam(this.m_configbytes[19], this.m_configbytes[23]);
            this.Unit_param4 = new MeasureParam(this.m_configbytes[20], this.m_configbytes[24]);
            this.DigitsSeparator = ASCII.FromByteArray(new byte[] { this.m_configbytes[25] });
            this.OutputFormat = (DataSetType)this.m_configbytes[26];
            this.NumMeasure = this.m_configbytes[27];
            // Byte 28 bits: 0 is auto-measure, 1 is single, 2 is average, and 3 and 4 are the
            // synch triggers. If neither bit 1 nor bit 2 is set, the default Single stays; if both
            // are set, Single wins. Example: 0x0D gives auto-measure, Average and SynchTrg1.
            this.AutoMeasure = ((this.m_configbytes[28] & 0x01) == 0x01) ? true : false;
            if (((this.m_configbytes[28] & 0x02) >> 1) == 0x01)
                this.OutuptMode = MeasureMode.Single;
            else if (((this.m_configbytes[28] & 0x04) >> 2) == 0x01)
                this.OutuptMode = MeasureMode.Average;
            this.SynchTrg1 = ((this.m_configbytes[28] & 0x08) >> 3) == 0x01;
            this.SynchTrg2 = ((this.m_configbytes[28] & 0x10) >> 4) == 0x01;
            this.Delayms = _rawData[29];
            this.res_data = this.m_configbytes.GetRange(30, 6).ToArray();
            this.samplerate = this.m_configbytes[36];
            this.resolution = this.m_configbytes[37];
            this.range = this.m_configbytes[38];
            this.messtype = (SensorMessType)this.m_configbytes[39];
            this.res_data_2 = this.m_configbytes.GetRange(40, 8).ToArray();
        }
#endregion
        //get the 48bytes configuration complete in one list<byte>
        public List<byte> GetConfigBytes()
        {
            List<byte> result = new List<byte>();
            // A profile parsed from bytes returns its kept list itself rather than a copy. Field
            // changes made after parsing are therefore not encoded.
            if(this.m_configbytes!= null & this.m_configbytes.Count > 0)
            {
                return this.m_configbytes;
            }
            // The name is padded with spaces or cut to 16 characters, and the separator is 1 byte,
            // so the offsets below hold. The padding loop only fills at the end.
            result.AddRange(ASCII.ToByteArray(this.ProfileName.PadRight(16).Substring(0, 16)));
            result.Add(this.MeasureMagnitude);
            result.Add(this.Unit_param1.units);
            result.Add(this.Unit_param2.units);
            result.Add(this.Unit_param3.units);
            result.Add(this.Unit_param4.units);
            result.Add(this.Unit_param1.decformat);
            result.Add(this.Unit_param2.decformat);
            result.Add(this.Unit_param3.decformat);
            result.Add(this.Unit_param4.decformat);
            result.AddRange(ASCII.ToByteArray(this.DigitsSeparator));
            result.Add((byte)this.OutputFormat);
            result.Add(this.NumMeasure);
            // Rebuilds byte 28: 1 for auto-measure, plus the mode value, plus 0x08 and 0x10 for
            // the triggers. Example: auto-measure, Average and SynchTrg1 give 1 + 4 + 8 = 0x0D.
            byte val = 0x00;
            if (this.AutoMeasure) val++;
            val += (byte)this.OutuptMode;
            if (this.SynchTrg1) val+=0x08;
            if (this.SynchTrg2) val += 0x10;
            result.Add(val);
            result.Add(this.Delayms);
            // Reserved bytes 30-35 are written as zeros, not from res_data, and res_data_2 is not
            // written.
            result.AddRange(new byte[6]);
            result.Add(this.samplerate);
            result.Add(this.resolution);
            result.Add(this.range);
            result.Add((byte)this.messtype);
            // With a one-character separator the fields end at 40 bytes, so eight zero bytes are
            // added.
            while (result.Count < ConfigParamInfo.PROFILE_SIZE)
                result.Add(0x00);
            return result;
        }
    }
}
