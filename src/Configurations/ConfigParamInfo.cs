/*
 * Holds the device's configuration profiles and which one is selected, and converts them to and
 * from the raw byte block. The byte form is a 4-byte big-endian selection index followed by
 * 48-byte profiles, each parsed and rebuilt by ConfigProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// all general TELID® configation parameters
/// </summary>
namespace TELID200_Configuration_Tool.Configurations
{
    public class ConfigParamInfo
    {
        public const int PROFILE_SIZE = 48;
        public int ProfileSelection;
        public List<ConfigProfile> Profiles;
        public ConfigParamInfo()
        {
            // -1 means no profile is selected; GetSelectedConfig throws until a valid index is
            // set.
            this.ProfileSelection = -1;
            this.Profiles = new List<ConfigProfile>();
        }
        //create a paramter with bytes list
        public ConfigParamInfo(List<byte> _configBytes):this()
        {
            // 148 bytes is the index plus three profiles (4 + 3 × 48). This constructor removes
            // every byte from the caller's list.
            if (_configBytes.Count < 148)
                throw new Exception("not enough config bytes");
            // Big-endian: bytes 00 00 00 02 give 2. A first byte of 0x80 or more gives a negative
            // value under unchecked arithmetic.
            this.ProfileSelection = _configBytes[0] * 0x1000000 + _configBytes[1] * 0x10000 + _configBytes[2] * 0x100 + _configBytes[3];
            _configBytes.RemoveRange(0, 4);
            while (_configBytes.Count>0)
            {
                // If the remainder is not a multiple of 48, GetRange throws on the last partial
                // profile.
                this.Profiles.Add(new ConfigProfile(_configBytes.GetRange(0, ConfigParamInfo.PROFILE_SIZE)));
                _configBytes.RemoveRange(0,ConfigParamInfo.PROFILE_SIZE);
            }
        }
        //get individual configuration params into byte list
        public List<byte> GetProfileConfigBytes()
        {
            List<byte> result = new List<byte>();
            // On a little-endian host, reversing BitConverter's bytes gives big-endian order,
            // matching the constructor's parsing.
            result.AddRange(BitConverter.GetBytes(this.ProfileSelection).Reverse());
            foreach (ConfigProfile profile in this.Profiles)
            {
                result.AddRange(profile.GetConfigBytes());
            }
            return result;
        }
        //get selected profile result
        public ConfigProfile GetSelectedConfig()
        {
            return this.Profiles.ElementAt(this.ProfileSelection);
        }
    }
}
