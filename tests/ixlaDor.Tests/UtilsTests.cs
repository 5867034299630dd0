/*
 * Covers Utils conversions between hex strings, integers and byte arrays at an offset in both
 * orders. It also checks string formatting and escaping, byte-array and date comparison, and
 * writing Content.txt to the roaming user isolated store.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Policy;
using Xunit;

namespace ixlaDor.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void ConvertH2StringToBytesWritesBothOrdersAtTheOffset()
        {
            byte[] big = new byte[5];
            byte[] little = new byte[5];

            // False copies the bytes in string order from index 1; true writes them reversed.
            Utils.ConvertH2StringToBytes("01020304", big, 1, false);
            Utils.ConvertH2StringToBytes("01020304", little, 1, true);

            Assert.Equal(new byte[] { 0, 1, 2, 3, 4 }, big);
            Assert.Equal(new byte[] { 0, 4, 3, 2, 1 }, little);
        }

        [Fact]
        public void StringHelpersFollowTheirFormats()
        {
            // An odd-length string is read as if a leading 0 were added, giving 0A BC.
            Assert.Equal(new byte[] { 0x0A, 0xBC }, Utils.GetBytes("ABC"));
            Assert.Equal("2.1 (Build 345)", Utils.BuildNumber("2.1.345"));
            // Each bracket, percent sign and asterisk is wrapped in brackets, and a single quote
            // is doubled.
            Assert.Equal("a[[]b[]][%][*]''", Utils.Escape("a[b]%*'"));
        }

        [Fact]
        public void ConvertIntToBytesWritesBothOrdersAndSkipsAShortArray()
        {
            byte[] bytes = new byte[6];

            // The uint overload writes 4 bytes and the ushort overload 2, each in the order
            // chosen.
            Utils.ConvertIntToBytes(0x01020304u, bytes, 0, true);
            Utils.ConvertIntToBytes((ushort)0x0506, bytes, 4, false);
            Assert.Equal(new byte[] { 0x04, 0x03, 0x02, 0x01, 0x05, 0x06 }, bytes);

            // Big-endian 01 02 03 04 overwrites indexes 2 to 5; then 06 05 replaces indexes 0 and
            // 1.
            Utils.ConvertIntToBytes(0x01020304u, bytes, 2, false);
            Utils.ConvertIntToBytes((ushort)0x0506, bytes, 0, true);
            Assert.Equal(new byte[] { 0x06, 0x05, 0x01, 0x02, 0x03, 0x04 }, bytes);

            // Offset 3 plus 4 and offset 5 plus 2 both exceed 6 bytes, so neither call writes or
            // throws.
            Utils.ConvertIntToBytes(0xFFFFFFFFu, bytes, 3, true);
            Utils.ConvertIntToBytes((ushort)0xFFFF, bytes, 5, true);
            Assert.Equal(new byte[] { 0x06, 0x05, 0x01, 0x02, 0x03, 0x04 }, bytes);
        }

        [Fact]
        public void ComparisonHelpersCompareEveryByteAndOnlyTheDate()
        {
            Assert.True(Utils.ByteArraysEquals(new byte[] { 1, 2 }, new byte[] { 1, 2 }));
            Assert.False(Utils.ByteArraysEquals(new byte[] { 1, 2 }, new byte[] { 1, 3 }));
            Assert.False(Utils.ByteArraysEquals(new byte[] { 1, 2 }, new byte[] { 1, 2, 3 }));
            // Only the date is compared, so 13:05 on 1 January 1970 still counts as the initial
            // value.
            Assert.True(Utils.IsDateTimeEqualInitialValue(new DateTime(1970, 1, 1, 13, 5, 0)));
            Assert.False(Utils.IsDateTimeEqualInitialValue(new DateTime(1970, 1, 2)));
        }

        [Fact]
        public void WriteToFileReplacesTheFileInTheRoamingUserStore()
        {
            // The same scope and assembly evidence, so the test opens the store that
            // Utils.WriteToFile writes to.
            IsolatedStorageScope scope = IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming;
            using (IsolatedStorageFile store = IsolatedStorageFile.GetStore(scope, null, new Url(typeof(Utils).Assembly.CodeBase)))
            {
                // Start without the file so the result depends only on the two writes below.
                if (store.FileExists("Content.txt"))
                    store.DeleteFile("Content.txt");

                Utils.WriteToFile("first content");
                // The shorter second write must replace the file, leaving no trailing text from
                // the first.
                Utils.WriteToFile("second");

                using (StreamReader reader = new StreamReader(store.OpenFile("Content.txt", FileMode.Open)))
                {
                    Assert.Equal("second", reader.ReadToEnd());
                }
            }
        }
    }
}
