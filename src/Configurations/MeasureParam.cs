using System.Collections.Generic;

namespace TELID200_Configuration_Tool.Configurations
{
    /// <summary>
    /// A unit code and its decimal-format byte for one display slot.
    /// </summary>
    public class MeasureParam
    {
        public byte units;
        public byte decformat;
        public MeasureParam()
        {
            this.units = 0x00;
            this.decformat = 0x00;
        }
        //create parameter with given values
        public MeasureParam(byte _unit, byte _format) : this()
        {
            this.units = _unit;
            this.decformat = _format;
        }
        //create parameter with value get from raw data
        public MeasureParam(List<byte> _bconfig):this()
        {
            // Reads only the first two bytes, so the list needs at least two.
            this.units = _bconfig[0];
            this.decformat = _bconfig[1];
        }
    }
}
