/*
 * Holds what was read from, or will be written to, the tag's memory: the synch block, the decoded
 * NDEF messages, customer text and the configuration profiles. Each of the last three has a method
 * that turns it back into bytes.
 */
using microsensys.DevTools.Converter;
using microsensys.DevTools.DataStructures.NFC;
using microsensys.DevTools.DataStructures.NFC.TLV_Blocks;
using System.Collections.Generic;
using System.Linq;

namespace TELID200_Configuration_Tool.Configurations
{
    public class TELID200mMemMap
    {
        /// <summary>
        /// Two bytes, zeroed until filled.
        /// </summary>
        public byte[] SynchByteBlock;
        //NDEF message read from the system
        public NfcTlvDecoder NDEF_message;
        //Custom data
        public string customer_info;
        //cinfiguration profile read from the system
        public ConfigParamInfo ConfigProfile;
        public TELID200mMemMap()
        {
            this.NDEF_message = null;
            this.ConfigProfile = null;
            this.SynchByteBlock = new byte[2];
            this.customer_info = null;
        }
        //function to get the original ndef bytes
        public List<byte> GetNDEFmessageBytes()
        {
            List<byte> result = new List<byte>();
            if (NDEF_message != null)
            {
                // Each message's bytes are appended, then a terminator TLV is added unless the
                // whole result already ends with its bytes. With no messages the result is an
                // empty list; with no decoder it is null.
                foreach (NdefMessageTlv ndef in NDEF_message.GetNdefMessages())
                {
                    result.AddRange(ndef.ToByteArray());
                    // Needs at least two bytes in the result, otherwise GetRange throws.
                    List<byte> lastBytes = result.GetRange(result.Count - 2, 2);
                    if (!lastBytes.SequenceEqual(TerminatorTlv.GetAsByteArray()))
                        result.AddRange(TerminatorTlv.GetAsByteArray());
                }
                return result;
            } 
            return null;
        }
        //function to inetr bytes for the customer info
        public byte[] GetCustomerInfoBytes()
        {
            // Null or empty text gives null rather than an empty array.
            if(!string.IsNullOrEmpty(this.customer_info))
                return ASCII.ToByteArray(this.customer_info);
            return null;
        }
        //function to get the configuration bytes
        public List<byte> GetConfigurationBytes()
        {
            // Throws NullReferenceException while ConfigProfile is still null.
            return this.ConfigProfile.GetProfileConfigBytes();
        }
    }
}
