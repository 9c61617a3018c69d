using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace BRIVATRA.Server.UserAccountNew
{
    /// <summary>
    /// The "signature" header sent with every request to the vendor's servers: a SHA-512 digest
    /// (hex) of this assembly's name and version and the current UTC minute. It holds no secret;
    /// the server decides what it accepts.
    /// </summary>
    public static class AppVersion
    {
        public static string GenerateSignature()
        {
            AssemblyName name = typeof(AppVersion).Assembly.GetName();
            string text = name.Name + ";" + name.Version + ";" + DateTime.UtcNow.ToString("yyyyMMddHHmm");
            using (SHA512 sha = SHA512.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }
    }
}
