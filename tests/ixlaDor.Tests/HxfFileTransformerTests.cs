/*
 * Loads small .hxf files through TestFiles and checks that the output starts at the first record's
 * address and fills gaps with 0xFF. A bad line checksum, a bad word sum or a missing file each
 * yields null.
 */
using System.IO;
using Xunit;

namespace ixlaDor.Tests
{
    public class HxfFileTransformerTests
    {
        // Two records with a two-byte gap; the words 0x1234, 0xFFFF and 0xEDCD sum to 0 mod 65536.
        private const string First = ":020100003412B7";
        private const string Second = ":02010400CDED3F";
        private const string End = ":00000001FF";

        private static byte[] Load(params string[] lines)
        {
            return TestFiles.WithFile(path => new HxfFileTransformer().LoadHxfFile(path), lines);
        }

        [Fact]
        public void LoadHxfFileFillsTheGapWithFF()
        {
            byte[] data = Load(First, Second, End);

            // Addresses 0x0100 to 0x0105 map to indexes 0 to 5, and 0x0102 and 0x0103 had no data.
            Assert.Equal(new byte[] { 0x34, 0x12, 0xFF, 0xFF, 0xCD, 0xED }, data);
        }

        [Fact]
        public void LoadHxfFileGivesNullForBadChecksumsAndAMissingFile()
        {
            // Only the line checksum is altered (3F to 3E), so that line fails its own check.
            Assert.Null(Load(First, ":02010400CDED3E", End));
            // Here the line checksum is valid for data CD EE, but the word 0xEECD breaks the zero
            // word sum.
            Assert.Null(Load(First, ":02010400CDEE3E", End));
            Assert.Null(new HxfFileTransformer().LoadHxfFile(Path.Combine(Path.GetTempPath(), "missing.hxf")));
        }
    }
}
