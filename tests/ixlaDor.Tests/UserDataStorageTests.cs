/*
 * Saves an entry through the shared storage instance, removes it from memory, then reloads it to
 * show that Load restores what Save wrote.
 */
using Xunit;

namespace ixlaDor.Tests
{
    public class UserDataStorageTests
    {
        [Fact]
        public void SavedEntriesComeBackAfterLoad()
        {
            UserDataStorage storage = UserDataStorage.Instance();
            storage.SetUserData("ixlaDor.Tests.Entry", new byte[] { 0x01, 0x02, 0x03 });
            storage.Save();

            storage.RemoveUserData("ixlaDor.Tests.Entry");
            // Removal alone clears the entry from memory.
            Assert.Null(storage.GetUserData("ixlaDor.Tests.Entry"));
            storage.Load();

            Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, storage.GetUserData("ixlaDor.Tests.Entry"));
        }
    }
}
