/*
 * Checks how BytesBuilder stores and reads integers and strings in either byte order. An explicit
 * order argument overrides the IsLittleEndian property. Set calls overwrite in place without
 * growing the buffer, and ranges that run past the end add or return nothing.
 */
using System;
using Xunit;

namespace ixlaDor.Tests
{
    public class BytesBuilderTests
    {
        [Fact]
        public void ValuesAddedInBothOrdersReadBackAtTheirWidth()
        {
            BytesBuilder builder = new BytesBuilder();
            // A new builder is little-endian, so 0x0102 is stored as 02 01.
            builder.Add((short)0x0102);
            builder.Add(0x03040506);
            builder.Add(0x0708090A0B0C0D0EL);
            // Switching the order affects only later calls; the 14 bytes already added stay as
            // they are.
            builder.IsLittleEndian = false;
            builder.Add((ushort)0x0102);
            builder.Add(0x03040506u);
            builder.Add(0x0708090A0B0C0D0EUL);

            Assert.Equal(new byte[] { 0x02, 0x01, 0x06, 0x05, 0x04, 0x03, 0x0E, 0x0D, 0x0C, 0x0B, 0x0A, 0x09, 0x08, 0x07,
                0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E }, builder.GetBytes());
            // With no order argument the property (now big-endian) decides, so bytes 01 02 at
            // offset 14 read as 0x0102.
            Assert.Equal(0x0102, builder.GetUInt16(14));
            Assert.Equal(0x03040506u, builder.GetUInt32(16));
            Assert.Equal(0x0708090A0B0C0D0EUL, builder.GetUInt64(20));
            builder.IsLittleEndian = true;
            Assert.Equal(0x0102, builder.GetInt16(0));
            Assert.Equal(0x03040506, builder.GetInt32(2));
            Assert.Equal(0x0708090A0B0C0D0EL, builder.GetInt64(6));
            // The clone must hold the same content.
            Assert.Equal(builder.GetBytes(), builder.Clone().GetBytes());
        }

        [Fact]
        public void ExplicitOrderArgumentWinsOverTheProperty()
        {
            BytesBuilder builder = new BytesBuilder();

            builder.Add("0102", true, false);
            // The last argument chooses the order, so "0304" with true is stored reversed as 04
            // 03.
            builder.Add("0304", true, true);
            builder.Add("05060708090A0B0C", true, false);

            Assert.Equal(new byte[] { 0x01, 0x02, 0x04, 0x03 }, builder.GetBytes(0, 4));
            Assert.Equal(0x0102, builder.GetInt16(0, false));
            // Read big-endian, the bytes 01 02 04 03 give 0x01020403.
            Assert.Equal(0x01020403u, builder.GetUInt32(0, false));
            Assert.Equal(0x05060708090A0B0CL, builder.GetInt64(4, false));
            builder.IsLittleEndian = false;
            Assert.Equal((ushort)0x0201, builder.GetUInt16(0, true));
            // The same four bytes read little-endian give 0x03040201, even though the property is
            // false.
            Assert.Equal(0x03040201, builder.GetInt32(0, true));
        }

        [Fact]
        public void SetOverwritesInPlaceAndNeverGrows()
        {
            BytesBuilder builder = new BytesBuilder();
            builder.Add(new byte[8]);
            builder.IsLittleEndian = false;

            builder.SetInt16(0, 0x0102);
            builder.SetInt32(2, 0x03040506);
            builder.SetBytes(new byte[] { 0x07, 0x08 }, 0, 2, 6);
            // Offset 7 plus 2 bytes would reach index 8 of an 8-byte buffer, so nothing is
            // written; byte 7 keeps 0x08.
            builder.SetBytes(new byte[] { 0x09, 0x09 }, 0, 2, 7);

            Assert.Equal(new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 }, builder.GetBytes());
            // An 8-byte value at offset 4 needs indexes 4 to 11, and this overflow throws instead
            // of being skipped.
            Assert.Throws<ArgumentOutOfRangeException>(() => builder.SetInt64(4, 0L));
            Assert.Equal(8, builder.Length);
        }

        [Fact]
        public void RangesPastTheEndGiveNothing()
        {
            BytesBuilder builder = new BytesBuilder();
            // Offset 1 plus 4 bytes runs past the 4-byte source, so nothing is added.
            builder.Add(new byte[] { 0x01, 0x02, 0x03, 0x04 }, 1, 4);
            Assert.Equal(0, builder.Length);

            builder.Add(new byte[] { 0x01, 0x02, 0x03, 0x04 }, 1, 3);
            Assert.Equal(new byte[] { 0x03, 0x04 }, builder.GetBytes(1, 2));
            // Offset 1 plus 3 needs index 3 of a 3-byte buffer, so the result is null.
            Assert.Null(builder.GetBytes(1, 3));
        }
    }
}
