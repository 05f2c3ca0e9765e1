/*
 * Tests per-user refresh token storage on the real user profile: saving encrypted, reading back
 * through a new instance, listing across applications, and deleting, including what happens to
 * extra files and to files that cannot be decrypted. Each test uses its own application id so the
 * files do not collide, and each removes what it wrote.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage.Tests
{
    public class RefreshTokenStorageTests
    {
        [Fact]
        public async Task TokensAreStoredEncryptedReadBackListedAndDeleted()
        {
            var storage = new UserProfileRefreshTokenStorage("storage-tests");
            await storage.SaveAsync(new RefreshTokenStorageValue { RefreshToken = "refresh-1", AccessToken = "access-1" });
            try
            {
                // The plain token text must not appear in the file, so the storage encrypts what
                // it writes.
                Assert.DoesNotContain("refresh-1", File.ReadAllText(storage.GetCredentialsFilePath("storage-tests")));
                // A new instance with the same id reads the token back, so the value does not live
                // only in memory.
                Assert.Equal("refresh-1", (await new UserProfileRefreshTokenStorage("storage-tests").LoadAsync()).RefreshToken);
                // The parameterless instance lists the tokens of every application; Single picks
                // out this test's entry and fails if there is more than one.
                var listed = (await new UserProfileRefreshTokenStorage().GetAllRefreshTokens()).Single(t => t.ApplicationId == "storage-tests");
                Assert.Equal(("refresh-1", "access-1"), (listed.RefreshToken, listed.AccessToken));
            }
            finally
            {
                await storage.DeleteAsync();
            }

            // After deletion, loading gives null instead of throwing.
            Assert.Null(await storage.LoadAsync());
        }

        [Fact]
        public async Task ATokenIsListedOnceBesideAnotherFileOfItsApplication()
        {
            var storage = new UserProfileRefreshTokenStorage("listed-once-tests");
            await storage.SaveAsync(new RefreshTokenStorageValue { RefreshToken = "refresh-1" });
            // A second file is placed beside the credentials file, named with the application id
            // as its prefix.
            var other = Path.Combine(Path.GetDirectoryName(storage.GetCredentialsFilePath("listed-once-tests")), "listed-once-tests_backup");
            File.WriteAllText(other, "");
            try
            {
                // The extra file must not make the application appear twice in the listing.
                Assert.Single((await new UserProfileRefreshTokenStorage().GetAllRefreshTokens()).Where(t => t.ApplicationId == "listed-once-tests"));
            }
            finally
            {
                File.Delete(other);
                await storage.DeleteAsync();
            }
        }

        [Fact]
        public async Task AFileThisUserCannotDecryptIsDropped()
        {
            var storage = new UserProfileRefreshTokenStorage("undecryptable-tests");
            await storage.SaveAsync(new RefreshTokenStorageValue { RefreshToken = "refresh-1" });
            var file = storage.GetCredentialsFilePath("undecryptable-tests");
            // Replaces the saved, encrypted content with plain text that the storage cannot
            // decrypt.
            File.WriteAllText(file, "bm90IHByb3RlY3RlZCBkYXRh");

            // Loading such a file returns null and deletes the file, so this test needs no
            // cleanup.
            Assert.Null(await storage.LoadAsync());
            Assert.False(File.Exists(file));
        }
    }
}
