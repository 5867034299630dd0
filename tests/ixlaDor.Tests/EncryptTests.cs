/*
 * Exercises the DES helpers with the shared key and with a caller key, and checks key validation
 * and bad input. Also covers the serial-keyed data cipher for one- and two-byte values and the
 * date decoder.
 */
using System;
using Xunit;

namespace ixlaDor.Tests
{
    public class EncryptTests
    {
        private static readonly byte[] SerialNumber = new byte[] { 0x51, 0x00, 0x00, 0x00, 0x00, 0x20 };

        [Fact]
        public void DesRoundTripsWithTheSharedAndACustomKey()
        {
            // Without a key argument the shared Encrypt.Key is used, so the two ciphertexts
            // differ.
            string shared = Encrypt.EncryptDES("Battery 42");
            string custom = Encrypt.EncryptDES("Battery 42", "custom-key");

            Assert.NotEqual(shared, custom);
            Assert.Equal("Battery 42", Encrypt.DecryptDES(shared));
            Assert.Equal("Battery 42", Encrypt.DecryptDES(custom, "custom-key"));
        }

        [Fact]
        public void DesIgnoresAShortKeyAndGivesEmptyTextForBadBase64()
        {
            string key = Encrypt.Key;
            // A too-short key is rejected silently, and the earlier key stays in force.
            Encrypt.Key = "short";

            Assert.Equal(key, Encrypt.Key);
            // Input that is not Base64 yields an empty string instead of throwing, with either
            // key.
            Assert.Equal(string.Empty, Encrypt.DecryptDES("not base64!"));
            Assert.Equal(string.Empty, Encrypt.DecryptDES("not base64!", "custom-key"));
        }

        [Fact]
        public void DataRoundTripsForOneAndTwoBytes()
        {
            // The second argument is the value's width in bytes, and each width must round-trip.
            ushort one = Encrypt.EncryptData(0x7F, 1, SerialNumber);
            ushort two = Encrypt.EncryptData(0xBEEF, 2, SerialNumber);

            Assert.NotEqual(0x7F, one);
            Assert.NotEqual(0xBEEF, two);
            Assert.Equal(0x7F, Encrypt.DecryptData(one, 1, SerialNumber));
            Assert.Equal(0xBEEF, Encrypt.DecryptData(two, 2, SerialNumber));
        }

        [Fact]
        public void DecryptDateReadsYearMonthAndDayBits()
        {
            // ((2020 - 1980) << 9 | 6 << 5 | 15) + 0xD900 is 0x29CF; the serial's nibbles 1 and 2
            // give 3 rotations, so it is stored rotated left by 3.
            DateTime date = Encrypt.DecryptDate(0x4E79, SerialNumber);

            Assert.Equal(new DateTime(2020, 6, 15), date);
        }
    }
}
