using System.IO;
using Xunit;

namespace ixlaDor.Tests
{
    public class HexFileTransformerTests
    {
        private static bool ReadInHex(byte[] buffer, params string[] lines)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            try
            {
                return new HexFileTransformer().ReadInHex(buffer, 0x20000, path);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ReadInHexPutsRecordsAtTheirAddressesAndFillsTheRest()
        {
            byte[] buffer = new byte[0x20000];

            bool ok = ReadInHex(buffer, ":020010001234B8", ":01010000AB53", ":00000001FF");

            Assert.True(ok);
            Assert.Equal(new byte[] { 0x12, 0x34 }, new[] { buffer[0x10], buffer[0x11] });
            Assert.Equal(0xAB, buffer[0x100]);
            for (int i = 0; i < buffer.Length; i++)
            {
                if (i != 0x10 && i != 0x11 && i != 0x100)
                    Assert.Equal(0xFF, buffer[i]);
            }
        }
    }
}
