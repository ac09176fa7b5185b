using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES encryption of the settings files, with the key and initialization vector fixed in this
/// class, so a file written on one run is read on the next.
/// </summary>
public class SimpleAES
{
    private static readonly byte[] Key = { 123, 217, 19, 11, 24, 26, 85, 45, 114, 184, 27, 162, 37, 112, 222, 209, 241, 24, 175, 144, 173, 53, 196, 29, 24, 26, 17, 218, 131, 236, 53, 209 };
    private static readonly byte[] Vector = { 146, 64, 191, 111, 23, 3, 113, 119, 231, 121, 252, 112, 79, 32, 114, 156 };

    public byte[] Encrypt(string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            return aes.EncryptCbc(Encoding.UTF8.GetBytes(text), Vector);
        }
    }

    public string Decrypt(byte[] encrypted)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(encrypted, Vector));
        }
    }
}
