using System.Security.Cryptography;
using System.Text;

public static class MD5Wrapper
{
    /// <summary>
    /// The lower-case hex MD5 of the string's UTF-8 bytes.
    /// </summary>
    public static string Md5Sum(string strToEncrypt)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
        StringBuilder sb = new StringBuilder(32);
        foreach (byte b in hash)
        {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }
}
