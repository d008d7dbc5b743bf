/*
 * Builds framed transparent-command requests for the reader, each wrapping one ISO 15693 request
 * payload, and checks the status byte of a response. Each public builder assembles the payload as
 * a flags byte, a command byte from CommandBytes, then addresses, UID or data. It then passes the
 * payload to getTranspCMD with the same settings. getTranspCMD adds the header, the length byte
 * and the CRC, plus a trailer byte when IsBTconnection is true.
 */
using microsensys.DevTools;
using System.Collections.Generic;

namespace TELID200_Configuration_Tool.Communication
{
    // transparent commands to the reader
    public class TransparentCMD
    {
        public const byte TRANSPARENT_CMD = 0x7d;

        /// <summary>
        /// Frame layout: 0x01, 0x7d, length, 0x02, _mod, _TxCRC, _RxCheck, 0x00 0x0a, Param,
        /// _TranspData, CRC, then 0x33 only when IsBTconnection is true. The length counts the
        /// bytes after itself up to the CRC, which is 6 plus the lengths of Param and _TranspData.
        /// </summary>
        public static byte[] getTranspCMD(byte _mod, byte _TxCRC, byte _RxCheck, byte[] Param, byte[] _TranspData, bool IsBTconnection)
        {
            List<byte> trasp_cmd_buffer = new List<byte>();
            trasp_cmd_buffer.Add(0x01);
            trasp_cmd_buffer.Add(TRANSPARENT_CMD);
            trasp_cmd_buffer.Add(0x02);
            trasp_cmd_buffer.Add(_mod);
            trasp_cmd_buffer.Add(_TxCRC);
            trasp_cmd_buffer.Add(_RxCheck);
            trasp_cmd_buffer.AddRange(new byte[] { 0x00, 0x0a });
            trasp_cmd_buffer.AddRange(Param);
            trasp_cmd_buffer.AddRange(_TranspData);
            // Example: a single-block read has a two-byte Param and three payload bytes, so 13
            // bytes are listed and 13 - 2 gives 11 (0x0b). The cast keeps only the low 8 bits, so
            // a total above 255 does not fit.
            int data_length = trasp_cmd_buffer.Count - 2;
            trasp_cmd_buffer.Insert(0x02, (byte)data_length);
            // The CRC covers the whole frame including the inserted length byte, so the length
            // must be inserted first. The 0x33 trailer comes after the CRC and is not covered by
            // it.
            trasp_cmd_buffer.AddRange(Checksum.GetCRC16(trasp_cmd_buffer));
            if (IsBTconnection) {
                trasp_cmd_buffer.Add(0x33);
            }
            return trasp_cmd_buffer.ToArray();
        }

        //TELID transparent READ command
        public static byte[] ISO15_READ_Single_Block_TranspCMD(byte BAddress, bool _IsBT, byte Flags = 0x02)
        {
            // Payload: flags, command, one-byte block address. The default flags 0x02 set only the
            // ISO 15693 high-data-rate flag.
            byte[] app = new byte[3];
            app[0] = Flags;
            app[1] = CommandBytes.READ_SINGLE_BLOCK;
            app[2] = BAddress;
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, app, _IsBT);
        }
        public static byte[] ISO15_READ_Multiple_Block_TranspCMD(byte _startBlock, byte _Blocks, bool _IsBT, byte Flags = 0x02)
        {
            // Payload: flags, command, start block, then the _Blocks byte exactly as given.
            byte[] app = new byte[4];
            app[0] = Flags; ;
            app[1] = CommandBytes.READ_MULTIPLE_BLOCK;
            app[2] = _startBlock;
            app[3] = _Blocks;
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, app, _IsBT);
        }
        //select operation
        public static byte[] ISO15_SELECT_TranspCMD(byte Flags, byte[] _uid, bool _IsBT)
        {
            // The UID bytes follow the command as given; the caller must choose Flags to match an
            // addressed request.
            List<byte> data = new List<byte>();
            data.AddRange(new byte[] { Flags, CommandBytes.SELECT });
            data.AddRange(_uid);
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, data.ToArray(), _IsBT);
        }
        //Read Single block command
        public static byte[] ISO15_Ext_READ_SingleBlock_TranspCMD(byte Flags, byte[] BAddress, bool _IsBT)
        {
            // Only the first two bytes of BAddress are sent; an array with fewer than two bytes
            // throws an index exception.
            List<byte> data = new List<byte>() { Flags, CommandBytes.READ_EXT_SINGLE_BLOCK, BAddress[0], BAddress[1] };
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, data.ToArray(), _IsBT);
        }
        //write single block extended
        public static byte[] ISO15_Ext_WRITE_SingleBlock_TranspCMD(byte Flags, byte[] _BAddress, byte[] _data, bool _IsBT)
        {
            // All bytes of _BAddress and then _data are sent in that order, with no length check.
            List<byte> data = new List<byte>() { Flags, CommandBytes.WRITE_EXT_SINGLE_BLOCK };
            data.AddRange(_BAddress);
            data.AddRange(_data);
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, data.ToArray(), _IsBT);
        }
        //read mulitple block with extended addressing
        public static byte[] ISO15_Ext_READ_MultipleBlock_TranspCMD(byte Flags, byte[] _Baddress, byte _blocks, byte _startBlock, bool _IsBT)
        {
            // After the address bytes, _blocks is sent before _startBlock, in that order.
            List<byte> data = new List<byte>() { Flags, CommandBytes.READ_EXT_MULTIPLE_BLOCK };
            data.AddRange(_Baddress);
            data.Add(_blocks); data.Add(_startBlock);
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, data.ToArray(), _IsBT);
        }

        //TELID transparenet WRITE command
        public static byte[] ISO15_WRITE_Block_TranspCMD(byte BAddress, byte[] Data_Bytes, bool _IsBT, byte Flags = 0x02)
        {
            // Payload: flags, command, block address, then every data byte.
            List<byte> app = new List<byte>() { Flags, CommandBytes.WRITE_SINGLE_BLOCK, BAddress };
            app.AddRange(Data_Bytes);
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, app.ToArray(), _IsBT);
        }

        //reads the configuration registers from the device with the given manufacturer codes or a selected UID 
        //the total memory blocks on the telid from the given block address
        public static byte[] ISO15_READ_Config_TranspCMD(byte mfcode, byte BAddress, int NumBlocks, bool _IsBT, byte[] _selectUID = null, byte Flags = 0x02)
        {
            // Payload: flags, command, mfcode, the UID only when one is given, block address, then
            // block count. NumBlocks is cast to a byte, so only its low 8 bits are sent; for
            // example, 256 becomes 0.
            List<byte> app = new List<byte>() { Flags, CommandBytes.READ_CONFIG_REGISTER, mfcode};
            if(_selectUID != null)
            {
                app.AddRange(_selectUID);
            }
            app.Add(BAddress);
            app.Add((byte)NumBlocks);
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, app.ToArray(), _IsBT);
        }
        /// <summary>
        /// writes the configuration register from the device with the given manufacturer codes or a selected UID 
        /// </summary>
        public static byte[] ISO15_WRITE_Config_TranspCMD(byte mfcode, byte BAddress, byte[] Data_Bytes, bool _IsBT, byte[] _selectUID = null, byte Flags = 0x02)
        {
            // Same layout as the config read, with the data bytes in place of the block count.
            List<byte> app = new List<byte>() { Flags, CommandBytes.WRTIE_CONFIG_REGISTER, mfcode };
            if (_selectUID != null)
            {
                app.AddRange(_selectUID);
            }
            app.Add(BAddress);
            app.AddRange(Data_Bytes);
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, app.ToArray(), _IsBT);
        }
        //initiate the get random process
        public static byte[] ISO15_GET_RANDOM_TranspCMD(byte Flags, byte _mfc, bool _IsBT, byte[] _uid = null)
        {
            List<byte> cmd = new List<byte>();
            // The UID is appended only when given; without it the request carries no address.
            cmd.AddRange(new byte[] { Flags, CommandBytes.GET_RANDOM_NUMBER, _mfc });
            if (_uid != null)
                cmd.AddRange(_uid);
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, cmd.ToArray(), _IsBT);
        }
        //set password in the system
        public static byte[] ISO15_SET_PASSWORD_TranspCMD(byte Flags, byte _mfc, byte _id, byte[]  _XORpwd, bool _IsBT,  byte[] _uid = null)
        {
            List<byte> cmd = new List<byte>();
            // Field order: flags, command, manufacturer code, optional UID, password identifier,
            // then the password bytes when they are not null. The bytes are sent as given, and
            // this method does no XOR itself.
            cmd.AddRange(new byte[] { Flags, CommandBytes.SET_PASSWORD, _mfc });
            if (_uid != null)
                cmd.AddRange(_uid);
            cmd.Add(_id);
            if (_XORpwd != null)
                cmd.AddRange(_XORpwd);
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, cmd.ToArray(), _IsBT);
        }
        //writes a Block directly to sram 
        public static byte[] ISO15_WRITE_SRAM_TranspCMD(byte mfcode, byte BAddress, byte NumBlocks, byte[] data, bool _IsBT, byte[] _selectUID = null, byte Flags = 0x02)
        {
            // Payload: flags, command, mfcode, optional UID, block address, block count, then the
            // data bytes. NumBlocks is not checked against the data length.
            List<byte> app = new List<byte>() { Flags, CommandBytes.WRITE_SRAM, mfcode };
            if (_selectUID != null)
            {
                app.AddRange(_selectUID);
            }
            app.Add(BAddress);
            app.Add(NumBlocks);
            app.AddRange(data);
            return getTranspCMD(0x01, 0x01, 0x01, new byte[] { 0x00, 0x00 }, app.ToArray(), _IsBT);
        }

        //status checks from the result
        //check if transparent response status is ok
        public static bool IsTransparentStatusOk(List<byte> _dataBytes)
        {
            // Only the first byte is checked: 0x00 gives true, while null, an empty list or any
            // other first byte gives false.
            if (_dataBytes != null && _dataBytes.Count > 0)
            {
                if (_dataBytes[0] == 0x00)
                    return true;
            }
            return false;
        }

        
    }
}
