/*
 * Reads a hex-record text file into a contiguous firmware byte array and returns null on any
 * failure. ParseString splits each line into byte count, address and type. Records with a nonzero
 * count are appended in file order, padded with 0xFF up to their address, and each must pass an
 * 8-bit checksum. After the last line, the whole image must also sum to zero as 16-bit
 * little-endian words.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace ixlaDor
{
    public class HxfFileTransformer
    {   
        //Read the firmware content from a *.hxf file.
        public byte[] LoadHxfFile(String filename)
        {            
            try
            {
                List<byte> firmwareData = new List<byte>();

                FileInfo file = new FileInfo(filename);
                if (!file.Exists)
                {
                    return null;
                }
                using (StreamReader reader = file.OpenText())
                {
                    uint size = 0;
                    byte crc = 0;                    
                    string content = string.Empty;
                    uint length = 0;
                    uint address = 0;
                    uint type = 0;
                    while ((content = reader.ReadLine()) != null)
                    {
                        // The record type only feeds the checksum: any record with a nonzero count
                        // is treated as data, whatever its type.
                        ParseString(content, ref length, ref address, ref type);

                        // The checksum starts as the sum of count, address high byte, address low
                        // byte and type, kept to 8 bits. For count 02, address 1234, type 00 and
                        // data AA BB, the sum is 0xAD, so the record's checksum byte must be 0x53
                        // to bring it to zero.
                        crc = (byte)(length + (byte)(address >> 8) + (address & 0x00ff) + type);

                        if (length != 0)
                        {
                            // The first data record's address becomes the image start, so nothing
                            // is padded before it. Later records are padded with 0xFF from the
                            // current end up to their address. A record whose address lies below
                            // the current end is appended without moving back.
                            if (size == 0)
                            {
                                size = address;
                            }

                            //fill up with 0xFF
                            while (size < address)
                            {
                                firmwareData.Add(0xFF);
                                size++;
                            }

                            //Firmware code                            
                            for (int i = 0; i < length; i++)
                            {
                                byte code = byte.Parse(content.Substring(9 + 2 * i, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                                firmwareData.Add(code);
                                crc += code;
                                size++;
                            }

                            //verify crc
                            byte sCrc = byte.Parse(content.Substring(9 + 2 * (int)length, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                            crc += sCrc;
                            if (crc != 0)
                            {
                                return null;
                            }
                        }
                    }

                    //verify program crc
                    ushort pCrc = 0;
                    // Pairs bytes as little-endian words and adds them modulo 65536. An odd byte
                    // count makes firmwareData[i + 1] throw, which the outer catch turns into
                    // null.
                    for (int i = 0; i < firmwareData.Count; i += 2)
                    {
                        byte data1 = firmwareData[i];
                        byte data2 = firmwareData[i + 1];
                        pCrc += (ushort)((data2 << 8) | data1);
                    }
                    if (pCrc != 0) return null;
                }//using
                // A file with no data records passes the word check with a sum of 0 but still
                // yields null here.
                if (firmwareData.Count == 0) return null;
                return firmwareData.ToArray();
            }
            catch
            {
                return null;
            }
        }

        //Parse a string line of a *.hxf file
        private static void ParseString(string content, ref uint length, ref uint address, ref uint type)
        {
            // The outputs are reset first, so a line shorter than 10 characters comes back with
            // count 0 and the caller skips it. A parse failure partway keeps the fields already
            // parsed and leaves the rest at 0.
            length = 0;
            address = 0;
            type = 0;
            if (content.Length < 10)
            {
                return;
            }
            try
            {
                length = UInt32.Parse(content.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                address = UInt32.Parse(content.Substring(3, 4), System.Globalization.NumberStyles.AllowHexSpecifier);
                type = UInt32.Parse(content.Substring(7, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch 
            {
                // ignored
            }            
        }
    }
}
