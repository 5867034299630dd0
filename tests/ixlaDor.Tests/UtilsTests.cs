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

            Utils.ConvertH2StringToBytes("01020304", big, 1, false);
            Utils.ConvertH2StringToBytes("01020304", little, 1, true);

            Assert.Equal(new byte[] { 0, 1, 2, 3, 4 }, big);
            Assert.Equal(new byte[] { 0, 4, 3, 2, 1 }, little);
        }

        [Fact]
        public void WriteToFileReplacesTheFileInTheRoamingUserStore()
        {
            IsolatedStorageScope scope = IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming;
            using (IsolatedStorageFile store = IsolatedStorageFile.GetStore(scope, null, new Url(typeof(Utils).Assembly.CodeBase)))
            {
                if (store.FileExists("Content.txt"))
                    store.DeleteFile("Content.txt");

                Utils.WriteToFile("first content");
                Utils.WriteToFile("second");

                using (StreamReader reader = new StreamReader(store.OpenFile("Content.txt", FileMode.Open)))
                {
                    Assert.Equal("second", reader.ReadToEnd());
                }
            }
        }
    }
}
