/*
 * Feeds Intel HEX lines through a temporary file to ReadInHex with a 0x20000-byte buffer. It
 * checks where records land, that unwritten bytes become 0xFF, and that a record past the end
 * makes the read fail.
 */
using Xunit;

namespace ixlaDor.Tests
{
    public class HexFileTransformerTests
    {
        private static bool ReadInHex(byte[] buffer, params string[] lines)
        {
            return TestFiles.WithFile(path => new HexFileTransformer().ReadInHex(buffer, 0x20000, path), lines);
        }

        [Fact]
        public void ReadInHexPutsRecordsAtTheirAddressesAndFillsTheRest()
        {
            byte[] buffer = new byte[0x20000];

            // ":020010001234B8" is 2 data bytes (12 34) at address 0x0010, and ":00000001FF" is
            // the end-of-file record.
            bool ok = ReadInHex(buffer, ":020010001234B8", ":01010000AB53", ":00000001FF");

            Assert.True(ok);
            Assert.Equal(new byte[] { 0x12, 0x34 }, new[] { buffer[0x10], buffer[0x11] });
            Assert.Equal(0xAB, buffer[0x100]);
            // Every byte no record touched must be 0xFF, including bytes before the first record.
            for (int i = 0; i < buffer.Length; i++)
            {
                if (i != 0x10 && i != 0x11 && i != 0x100)
                    Assert.Equal(0xFF, buffer[i]);
            }
        }

        [Fact]
        public void EachSegmentRecordSetsANewBase()
        {
            byte[] buffer = new byte[0x20000];

            // Type 02 records set a segment base, 0x1000 × 16 = 0x10000 and then 0x8000, so offset
            // 0x10 lands at 0x10010 and then at 0x8010.
            bool ok = ReadInHex(buffer, ":020000021000EC", ":01001000AB44", ":020000020800F4", ":01001000CD22");

            Assert.True(ok);
            Assert.Equal(0xAB, buffer[0x10010]);
            Assert.Equal(0xCD, buffer[0x8010]);
            Assert.Equal(0xFF, buffer[0x10]);
        }

        [Fact]
        public void ARecordPastTheBufferStopsReadingAndFails()
        {
            byte[] buffer = new byte[0x20000];

            // With base 0x10000, the two bytes at 0xFFFF would need 0x1FFFF and 0x20000, one past
            // the buffer.
            bool ok = ReadInHex(buffer, ":020000021000EC", ":01001000AB44", ":02FFFF00CDCD66", ":01002000EFF0");

            Assert.False(ok);
            Assert.Equal(0xAB, buffer[0x10010]);
            // The overflowing record writes not even its first byte.
            Assert.Equal(0xFF, buffer[0x1FFFF]);
            // Reading stops there, so the later record for 0x10020 is never written.
            Assert.Equal(0xFF, buffer[0x10020]);
        }
    }
}
