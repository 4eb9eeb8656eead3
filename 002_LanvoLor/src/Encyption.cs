/*
 * RSA helpers built on BouncyCastle. They load a public key from a certificate file and a private
 * key from a PEM key pair, and they encrypt or decrypt text as a single PKCS#1 v1.5 block carried
 * in base64.
 */
using LanvoLor;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.X509;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;


using System.Management;
using System.Windows;

namespace LanvoLor
{
    public static class Encyption
    {
        #region Public Key-----------private key Encyption 
        /// <summary>
        /// Despite the parameter name, this reads a certificate. It strips the BEGIN and END lines,
        /// base64-decodes the rest (Convert ignores the line breaks), parses it as X.509 and
        /// returns the certificate's public key.
        /// </summary>
        public static AsymmetricKeyParameter readPublicKey(string privateKeyFileName)
        {
            X509Certificate cert;
            using (var stream = File.OpenText(privateKeyFileName))
            {
                string _publicKey = stream.ReadToEnd();
                _publicKey = _publicKey.Replace("-----BEGIN CERTIFICATE-----", "");
                _publicKey = _publicKey.Replace("-----END CERTIFICATE-----", "");
                var PublicPEM = Convert.FromBase64String(_publicKey);//reading from string
                cert = new X509CertificateParser().ReadCertificate(PublicPEM);
            }
            return cert.GetPublicKey();
        }

        /// <summary>
        /// The cast requires the PEM file to hold a key pair; any other object fails the cast with
        /// an exception.
        /// </summary>
        public static AsymmetricKeyParameter ReadAsymmetricKeyParameter(string pemFilename)
        {
            using (var reader = File.OpenText(pemFilename))
                return ((AsymmetricCipherKeyPair)new PemReader(reader).ReadObject()).Private;
        }
        /// <summary>
        /// Decodes the base64 input, decrypts exactly one RSA block with the private key and reads
        /// the result as UTF-8.
        /// </summary>
        public static string RsaDecryptNew(string base64Input, AsymmetricKeyParameter privKey)
        {
            byte[] bytesToDecrypt = Convert.FromBase64String(base64Input);
            Org.BouncyCastle.Crypto.Encodings.Pkcs1Encoding decryptEngine = new Org.BouncyCastle.Crypto.Encodings.Pkcs1Encoding(new Org.BouncyCastle.Crypto.Engines.RsaEngine());
            decryptEngine.Init(false, privKey);

            return Encoding.UTF8.GetString(decryptEngine.ProcessBlock(bytesToDecrypt, 0, bytesToDecrypt.Length));
        }
        /// <summary>
        /// Encodes the text as UTF-8 and encrypts it as one block. With PKCS#1 padding the input
        /// can be at most the key size in bytes minus 11, for example 245 bytes for a 2048-bit key;
        /// longer input throws.
        /// </summary>
        public static string RsaEncryptNew(string clearText, AsymmetricKeyParameter Publickey)
        {
            byte[] bytesToEncrypt = Encoding.UTF8.GetBytes(clearText);
            Pkcs1Encoding encryptEngine = new Pkcs1Encoding(new RsaEngine());

            encryptEngine.Init(true, Publickey);

            return Convert.ToBase64String(encryptEngine.ProcessBlock(bytesToEncrypt, 0, bytesToEncrypt.Length));

        }
        #endregion
    }
}
