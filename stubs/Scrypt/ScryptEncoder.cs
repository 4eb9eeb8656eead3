// Stand-in for Scrypt.ScryptEncoder: salted scrypt hashes through BouncyCastle's SCrypt, in this stand-in's own text form.
using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Generators;

namespace Scrypt
{
    public class ScryptEncoder
    {
        const int N = 16384, R = 8, P = 1, SaltLength = 32, HashLength = 32;

        /// <summary>Hashes the text with a fresh random salt: "$scrypt$N$r$p$salt$hash", salt and hash in Base64.</summary>
        public string Encode(string password)
        {
            byte[] salt = new byte[SaltLength];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            byte[] hash = SCrypt.Generate(Encoding.UTF8.GetBytes(password), salt, N, R, P, HashLength);
            return string.Join("$", "", "scrypt", N, R, P, Convert.ToBase64String(salt), Convert.ToBase64String(hash));
        }

        /// <summary>True when the hash was made by Encode from this text; any other text, or a hash not in that form, gives false.</summary>
        public bool Compare(string password, string hashedPassword)
        {
            string[] parts = (hashedPassword ?? string.Empty).Split('$');
            int n, r, p;
            if (parts.Length != 7 || parts[1] != "scrypt" || !int.TryParse(parts[2], out n) || !int.TryParse(parts[3], out r) || !int.TryParse(parts[4], out p))
                return false;
            byte[] salt, expected;
            try
            {
                salt = Convert.FromBase64String(parts[5]);
                expected = Convert.FromBase64String(parts[6]);
            }
            catch (FormatException)
            {
                return false;
            }
            if (expected.Length == 0)
                return false;
            byte[] actual = SCrypt.Generate(Encoding.UTF8.GetBytes(password ?? string.Empty), salt, n, r, p, expected.Length);
            int diff = 0;
            for (int i = 0; i < expected.Length; i++)
                diff |= actual[i] ^ expected[i];
            return diff == 0;
        }
    }
}
