/*
 * Builds and edits a growable byte buffer: Add appends numbers, arrays or digit strings, the Get
 * methods read multi-byte integers back from an index, and the Set methods overwrite bytes already
 * present without growing the buffer. The IsLittleEndian property picks the byte order for typed
 * Add and Set calls and for the Get overloads without a flag; the flag overloads ignore it. Writes
 * go through BitConverter, which uses the machine's order, and EndianUtil reverses the bytes only
 * when the requested order differs from the fixed isMachineLittleEndian value. Reads assemble
 * bytes with shifts, so they do not depend on machine order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace ixlaDor
{
    public class BytesBuilder
    {
        private List<byte> byteList = new List<byte>();
        private bool _isLittleEndian = true;

        /// <summary>
        /// Fixed at true, so a swap happens exactly when IsLittleEndian is false.
        /// </summary>
        private bool isMachineLittleEndian = true;     //Current implementation assunmed machine is little indian.

        public bool IsLittleEndian
        {
            get
            {
                return _isLittleEndian;
            }
            set
            {
                _isLittleEndian = value;
            }
        }

        public int Length
        {
            get
            {
                return byteList.Count;
            }
        }

        /// <summary>
        /// Copies the bytes only; the clone starts with IsLittleEndian true whatever this instance
        /// holds.
        /// </summary>
        public BytesBuilder Clone()
        {
            BytesBuilder clone = new BytesBuilder();
            foreach (byte b in byteList)
            {
                clone.Add(b);
            }
            return clone;
        }
        public void Add(byte data)
        {
            byteList.Add(data);
        }

        public void Add(short data)
        {
            short ordered = data;

            // Example with IsLittleEndian false and data 0x1234: the swap gives 0x3412, which
            // BitConverter writes as 12 34, big-endian.
            if (IsLittleEndian != isMachineLittleEndian)
            {
                ordered = EndianUtil.SwapInt16(data);
            }

            byte[] buffer = BitConverter.GetBytes(ordered);

            Add(buffer);
        }

        public void Add(ushort data)
        {
            // The cast keeps the 16-bit pattern, so 0xFFFF becomes -1 and still writes FF FF; the
            // uint and ulong overloads below do the same.
            Add((short)data);
        }

        public void Add(int data)
        {
            int ordered = data;
            if (IsLittleEndian != isMachineLittleEndian)
            {
                ordered = EndianUtil.SwapInt32(data);
            }

            byte[] buffer = BitConverter.GetBytes(ordered);
            Add(buffer);
        }

        public void Add(uint data)
        {
            Add((int)data);
        }

        public void Add(long data)
        {
            long ordered = data;
            if (IsLittleEndian != isMachineLittleEndian)
            {
                ordered = EndianUtil.SwapInt64(data);
            }

            byte[] buffer = BitConverter.GetBytes(ordered);
            Add(buffer);
        }

        public void Add(ulong data)
        {
            Add((long)data);
        }

        public void Add(byte[] data)
        {
            if (data == null)
                return;
            foreach (byte b in data)
                byteList.Add(b);
        }

        public void Add(byte[] data, int offset, int length)
        {
            if (data == null)
                return;
            // An out-of-range request is ignored without error; for example, a 4-byte array with
            // offset 2 and length 3 needs 5 bytes and adds nothing.
            if (data.Length < offset + length)
                return;
            for (int i = offset; i < (offset + length); i++)
            {
                byteList.Add(data[i]);
            }
        }

        /// <summary>
        /// Every two characters become one byte. Example, hex with isLittleEndian true: "12345" is
        /// padded to "012345" and added as 45 23 01. If a pair fails to parse, byte.Parse throws,
        /// and the bytes added before it stay in the buffer.
        /// </summary>
        public void Add(string data, bool IsHexString, bool isLittleEndian)
        {
            if (string.IsNullOrEmpty(data))
                return;
            string strValue = data;
            // Pair count, rounded up by the padding below; "12345" gives 3.
            int length = (strValue.Length / 2);

            //If it's not a multiple of 2, (like 5 digits for example),
            //we pad it with a leading zero and add 1 to the length.
            if ((strValue.Length % 2) != 0)
            {
                length++;
                strValue = "0" + strValue;
            }
            string strSubStr;

            //Read the bytes in order R to L.
            if (isLittleEndian)
            {
                // Uses the isLittleEndian argument, not the IsLittleEndian property.
                for (int i = 0; i < length; i++)
                {
                    // Takes pairs from the right end: for "012345", i = 0, 1, 2 start at 4, 2, 0.
                    strSubStr = strValue.Substring((strValue.Length - 2) - (i * 2), 2);

                    if (IsHexString)
                    {
                        byte b = byte.Parse(strSubStr, NumberStyles.AllowHexSpecifier,
                            CultureInfo.InvariantCulture);
                        byteList.Add(b);
                    }
                    else
                    {
                        // Without IsHexString each pair is read as decimal, so "99" gives 99 and
                        // "1F" throws FormatException.
                        byteList.Add(byte.Parse(strSubStr, CultureInfo.InvariantCulture));
                    }
                }
            }
            else //Same as above, but just move left to right.
            {
                for (int i = 0; i < length; i++)
                {
                    // Left to right, so "012345" adds 01 23 45.
                    strSubStr = strValue.Substring(i * 2, 2);
                    if (IsHexString)
                    {
                        byte b = byte.Parse(strSubStr, NumberStyles.AllowHexSpecifier,
                            CultureInfo.InvariantCulture);
                        byteList.Add(b);
                    }
                    else
                    {
                        byteList.Add(byte.Parse(strSubStr, CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        public byte GetByte(int idx)
        {
            // An index past the end throws ArgumentOutOfRangeException from the list, as it does
            // in the other getters and setters.
            return byteList[idx];
        }

        public Int16 GetInt16(int idx)
        {
            // Example: bytes 34 12 at idx give 0x1234 little-endian and 0x3412 big-endian; idx + 1
            // must also exist.
            if (IsLittleEndian)
                return (Int16)(byteList[idx] | (byteList[idx + 1] << 8));
            else
                return (Int16)((byteList[idx] << 8) | byteList[idx + 1]);
        }

        /// <summary>
        /// Reads in the given order and leaves IsLittleEndian untouched.
        /// </summary>
        public Int16 GetInt16(int idx, bool isLittleEndian)
        {
            if (isLittleEndian)
                return (Int16)(byteList[idx] | (byteList[idx + 1] << 8));
            else
                return (Int16)((byteList[idx] << 8) | byteList[idx + 1]);
        }

        public UInt16 GetUInt16(int idx)
        {
            // Reinterprets the signed result, so FF FF reads as -1 and then becomes 65535.
            return (UInt16)GetInt16(idx);
        }

        public UInt16 GetUInt16(int idx, bool isLittleEndian)
        {
            return (UInt16)GetInt16(idx, isLittleEndian);
        }

        public Int32 GetInt32(int idx)
        {
            // A top byte of 0x80 or more shifted left by 24 lands in the sign bit and gives a
            // negative Int32; GetUInt32 casts that back to its unsigned value.
            if (IsLittleEndian)
                return byteList[idx] | (byteList[idx + 1] << 8) | (byteList[idx + 2] << 16) | (byteList[idx + 3] << 24);
            else
                return (byteList[idx] << 24) | (byteList[idx + 1] << 16) | (byteList[idx + 2] << 8) | (byteList[idx + 3]);
        }
        public Int32 GetInt32(int idx, bool isLittleEndian)
        {
            if (isLittleEndian)
                return byteList[idx] | (byteList[idx + 1] << 8) | (byteList[idx + 2] << 16) | (byteList[idx + 3] << 24);
            else
                return (byteList[idx] << 24) | (byteList[idx + 1] << 16) | (byteList[idx + 2] << 8) | (byteList[idx + 3]);
        }

        public UInt32 GetUInt32(int idx)
        {
            return (UInt32)GetInt32(idx);
        }
        public UInt32 GetUInt32(int idx, bool isLittleEndian)
        {
            return (UInt32)GetInt32(idx, isLittleEndian);
        }


        public Int64 GetInt64(int idx)
        {
            Int32 low;
            Int32 high;

            if (IsLittleEndian)
            {
                low = byteList[idx] | (byteList[idx + 1] << 8) | (byteList[idx + 2] << 16) | (byteList[idx + 3] << 24);
                high = byteList[idx + 4] | (byteList[idx + 5] << 8) | (byteList[idx + 6] << 16) | (byteList[idx + 7] << 24);
                // The uint cast stops low from sign-extending: low = -1 and high = 0 give
                // 0x00000000FFFFFFFF, not -1.
                return (UInt32)low | ((long)high << 32);
            }
            else
            {
                // Big-endian, so the first four bytes are the high half.
                high = (byteList[idx] << 24) | (byteList[idx + 1] << 16) | (byteList[idx + 2] << 8) | (byteList[idx + 3]);
                low = (byteList[idx + 4] << 24) | (byteList[idx + 5] << 16) | (byteList[idx + 6] << 8) | (byteList[idx + 7]);
                return (UInt32)low | ((long)high << 32);
            }
        }

        public Int64 GetInt64(int idx, bool isLittleEndian)
        {
            Int32 low;
            Int32 high;
            if (isLittleEndian)
            {
                low = byteList[idx] | (byteList[idx + 1] << 8) | (byteList[idx + 2] << 16) | (byteList[idx + 3] << 24);
                high = byteList[idx + 4] | (byteList[idx + 5] << 8) | (byteList[idx + 6] << 16) | (byteList[idx + 7] << 24);
                return (UInt32)low | ((long)high << 32);
            }
            else
            {
                high = (byteList[idx] << 24) | (byteList[idx + 1] << 16) | (byteList[idx + 2] << 8) | (byteList[idx + 3]);
                low = (byteList[idx + 4] << 24) | (byteList[idx + 5] << 16) | (byteList[idx + 6] << 8) | (byteList[idx + 7]);
                return (UInt32)low | ((long)high << 32);
            }
        }

        public UInt64 GetUInt64(int idx)
        {
            return (UInt64)GetInt64(idx);
        }

        /// <summary>
        /// ToArray returns a new array, so changes to it do not reach the buffer.
        /// </summary>
        public byte[] GetBytes()
        {
            return byteList.ToArray();
        }

        public byte[] GetBytes(int startPostion, int length)
        {
            // Returns null for length <= 0 or for a range past the end; for example, Count 10 with
            // start 8 and length 3 needs 11 bytes and gets null.
            if ((byteList.Count < startPostion - 1) || (byteList.Count < startPostion + length) ||
                (length <= 0) || (byteList.Count< length))
                return null;
            byte[] return_value = new byte[length];
            for (int i = startPostion; i < startPostion + length; i++)
            {
                return_value[i - startPostion] = byteList[i];
            }
            return return_value;
        }

        public void SetByte(int idx, byte data)
        {
            // Replaces one existing byte and cannot extend the buffer.
            byteList[idx] = data;
        }

        /// <summary>
        /// Overwrites two existing bytes in IsLittleEndian order and never appends, so idx + 1 must
        /// be below Length.
        /// </summary>
        public void SetInt16(int idx, short data)
        {
            short ordered = data;
            if (IsLittleEndian != isMachineLittleEndian)
            {
                ordered = EndianUtil.SwapInt16(data);
            }

            byte[] buffer = BitConverter.GetBytes(ordered);
            for (int i = 0; i < buffer.Count(); i++)
            {
                byteList[idx + i] = buffer[i];
            }
        }

        public void SetInt32(int idx, int data)
        {
            int ordered = data;
            if (IsLittleEndian != isMachineLittleEndian)
            {
                ordered = EndianUtil.SwapInt32(data);
            }

            // Four bytes from BitConverter, swapped first when big-endian is requested.
            byte[] buffer = BitConverter.GetBytes(ordered);
            for (int i = 0; i < buffer.Count(); i++)
            {
                byteList[idx + i] = buffer[i];
            }
        }

        public void SetInt64(int idx, long data)
        {
            long ordered = data;
            if (IsLittleEndian != isMachineLittleEndian)
            {
                ordered = EndianUtil.SwapInt64(data);
            }

            byte[] buffer = BitConverter.GetBytes(ordered);
            for (int i = 0; i < buffer.Count(); i++)
            {
                byteList[idx + i] = buffer[i];
            }
        }

        /// <summary>
        /// Copies length bytes from source[sourceoffset] into this buffer at offset; if either
        /// range runs past its end, nothing is copied.
        /// </summary>
        public void SetBytes(byte[] source, int sourceoffset, int length, int offset)
        {
            if (source == null)
                return;
            if (source.Length < sourceoffset + length)
                return;
            if (Length < offset + length)
                return;
            for (int i = 0; i < length; i++)
            {
                byteList[offset + i] = source[sourceoffset + i];
            }
        }

        /// <summary>
        /// Reverses byte order by swapping each half and then exchanging the halves.
        /// </summary>
        protected class EndianUtil
        {
            public static Int16 SwapInt16(Int16 value)
            {
                // The & 0x00FF after the shift drops the sign bits that >> copies in for negative
                // values; 0x1234 becomes 0x3412.
                return (Int16)(((value & 0x00FF) << 8) | ((value >> 8) & 0x00FF));
            }

            public static UInt16 SwapUInt16(UInt16 value)
            {
                return (UInt16)(((value & 0x00FF) << 8) | ((value >> 8) & 0x00FF));
            }

            public static Int32 SwapInt32(Int32 value)
            {
                // Example 0x12345678: the low half 0x5678 swaps to 0x7856 and moves up, and the
                // high half 0x1234 swaps to 0x3412, giving 0x78563412. The 0xffff masks stop a
                // negative short from filling the upper bits.
                return ((SwapInt16((Int16)value) & 0xffff) << 0x10) | (SwapInt16((Int16)(value >> 0x10)) & 0xffff);
            }

            public static UInt32 SwapUInt32(UInt32 value)
            {
                return ((SwapUInt16((UInt16)value) & 0xffffu) << 0x10) | (SwapUInt16((UInt16)(value >> 0x10)) & 0xffffu);
            }

            public static Int64 SwapInt64(Int64 value)
            {
                // Same scheme at 32 bits; the uint casts and 0xffffffffL masks keep each half from
                // sign-extending into the other.
                return ((UInt32)SwapInt32((Int32)value) & 0xffffffffL) << 0x20 | ((UInt32)SwapInt32((Int32)(value >> 0x20)) & 0xffffffffL);
            }

            public static UInt64 SwapUInt64(UInt64 value)
            {
                return ((UInt64)SwapUInt32((UInt32)value) & 0xffffffffu) << 0x20 | ((UInt64)SwapUInt32((UInt32)(value >> 0x20)) & 0xffffffffu);
            }
        }
    }
}
