/*
 * Checks the Encryption round trip and its failure answers. Encrypt changes the text, and Decrypt
 * with the matching secret gives it back. A different secret hands the input back unchanged. Input
 * that is not Base64 yields an empty string. CheckPID refuses both a made-up key and an empty one.
 */
using Xunit;

public class EncryptionTests
{
    [Fact]
    public void DecryptGivesTheEncryptedTextBack()
    {
        string cipher = Encryption.Encrypt("badge 0042 | ผู้ใช้");

        Assert.NotEqual("badge 0042 | ผู้ใช้", cipher);
        Assert.Equal("badge 0042 | ผู้ใช้", Encryption.Decrypt(cipher, "SECRET_KEY_PLACEHOLDER"));
    }

    [Fact]
    public void DecryptWithAWrongSecretReturnsTheInput()
    {
        string cipher = Encryption.Encrypt("text");

        Assert.Equal(cipher, Encryption.Decrypt(cipher, "other"));
    }

    [Fact]
    public void DecryptOfTextThatIsNotBase64ReturnsEmpty()
    {
        Assert.Equal(string.Empty, Encryption.Decrypt("not base64!", "SECRET_KEY_PLACEHOLDER"));
    }

    [Fact]
    public void CheckPIDRefusesAMadeUpKey()
    {
        Assert.False(Encryption.CheckPID("Viewer", "SN0001", "PK0001", "made-up-key"));
        Assert.False(Encryption.CheckPID("Viewer", "SN0001", "PK0001", string.Empty));
    }
}
