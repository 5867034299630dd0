/*
 * Loads an Intel HEX text file into a caller's 128 KiB image. The buffer is first filled with
 * 0xFF. Each data record is then written at its offset plus the current extended segment base,
 * which type 2 records set. Types 1 and 3 are accepted without effect, and other types are
 * reported as unsupported. Errors are shown in message boxes, and the method returns true only if
 * no check failed.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
namespace ixlaDor
{
    /// <summary>
    /// Summary description for HexFileTransformer
    /// </summary>
    public class HexFileTransformer
    {
        /// <summary>
        /// Read data from the specified file and load into buffer reference param.
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="bufSize"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Boolean ReadInHex(byte[] buf, UInt32 bufSize, String fileName)
        {
            Boolean bRet = true;
            // Only a size of exactly 0x20000 (131072 bytes) is accepted. buf must hold at least
            // that many bytes, or the fill below throws and the catch reports it.
            if (bufSize != 0x20000)
            {
                MessageBox.Show("Error: The buffer size should be 0x20000!");
                bRet = false;
                return bRet;
            }

            try
            {
                UInt32 n;
                UInt32 hiAddr = 0;
                UInt32 lowOffset;
                UInt32 recType;
                FileInfo file = new FileInfo(fileName);
                if (false == file.Exists)
                {                    
                    MessageBox.Show("Error: Failed to open USB HEX File!");
                    bRet = false;
                    return bRet;
                }

                using (StreamReader r = file.OpenText())
                {
                    // Bytes no record writes stay 0xFF, so gaps between records read back as 0xFF.
                    for (int i = 0; i < bufSize; i++)
                        buf[i] = 0xff;

                    string content = "";                    
                    while ((content = r.ReadLine()) != null)
                    {
                        // Each line is read as a leading character, then two hex digits of byte
                        // count, four of offset and two of record type, with data from column 9. A
                        // line too short for this throws and ends the load through the catch
                        // below.
                        n = UInt32.Parse(content.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                        lowOffset = UInt32.Parse(content.Substring(3, 4), System.Globalization.NumberStyles.AllowHexSpecifier);
                        recType = UInt32.Parse(content.Substring(7, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                        // With a base of 0x10000 and a record offset of 0x0100, the record's bytes
                        // start at 0x10100. The check below then allows a 16-byte record at
                        // 0x1FFF0, ending exactly at 0x20000, but not a 17-byte one.
                        lowOffset += hiAddr;

                        // A record running past the buffer ends reading and fails the load; bytes
                        // loaded so far stay.
                        if (lowOffset + n > bufSize)
                        {                            
                            bRet = false;
                            break;
                        }

                        string data = "";

                        switch (recType)
                        {
                            case 0:
                                // Each data byte takes two hex digits: byte i comes from columns
                                // 9+2i and 10+2i.
                                for (int i = 0; i < n; i++)
                                {
                                    data = content.Substring(9 + 2 * i, 2);
                                    buf[lowOffset + i] = byte.Parse(data, System.Globalization.NumberStyles.AllowHexSpecifier);
                                }
                                break;
                            case 1:
                                //end of file
                                break;
                            case 2:
                                // lowOffset already includes hiAddr, so the record's own offset
                                // is 0 when lowOffset equals hiAddr.
                                if ((hiAddr == lowOffset) && (2 == n))
                                {
                                    // The four data digits are a segment value, and multiplying by
                                    // 16 gives the byte base, so "1000" gives 0x10000. The base
                                    // applies to every later record until the next type 2 record.
                                    data = content.Substring(9, 4);
                                    hiAddr = UInt32.Parse(data, System.Globalization.NumberStyles.AllowHexSpecifier);
                                    hiAddr *= 16;
                                }
                                else
                                {
                                    // A format error clears the result, but reading goes on with
                                    // the next line, so one file can raise several messages.
                                    MessageBox.Show("ERROR:  Hex File Format Error.\n");
                                    bRet = false;
                                }
                                break;
                            case 3:
                                //goto address
                                break;
                            // Type 5 has no statements of its own and shares the default branch.
                            case 5:
                                //goto address
                            default:
                                MessageBox.Show("ERROR:  Hex File Format Not Supported.\n");
                                bRet = false;
                                break;
                        }
                    }//while
                }//using
            }
            catch (Exception )
            {
                // Any exception, such as bad hex digits, a line too short or an unreadable file,
                // shows this message and fails the load. Bytes already written stay in buf.
                MessageBox.Show("Error: Exception happend during the operation!\nPlease make sure you have chosen the correct firmware file!");
                bRet = false;
            }
            return bRet;
        }
    }
}
