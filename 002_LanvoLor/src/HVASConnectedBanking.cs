/*
 * Sends an object to the VAS service as RSA-encrypted JSON and returns the decrypted reply as
 * text. The object is serialized with JavaScriptSerializer, encrypted with a key read from
 * comout.dll, and wrapped in quotes so the body is a JSON string, then POSTed. The whole reply is
 * read and decrypted with a key read from comin.dll.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.IO;
using System.Web.Script.Serialization;

namespace LanvoLor
{
    public class HVASConnectedBanking
    {
        public HVASConnectedBanking()
        {
        }
        /// <summary>
        /// UrlSuffix is appended to the VASURL setting after a single slash, so neither part should carry that
        /// slash itself.
        /// </summary>
        public string PostRequestToVAS<T>(T Obj, string UrlSuffix)
        {
            string PrivateKeyPath = HorizonMainClass.SftInfo.AppPath + "comout.dll";
            string PublicKeypath = HorizonMainClass.SftInfo.AppPath + "comin.dll";
            // SftInfo.VASUrl is used when it is non-empty; an empty value falls back to
            // AppConf.VASUrl. For example, suffix "Pay" with an empty SftInfo value gives
            // AppConf.VASUrl + "/Pay".
            string URI = (HorizonMainClass.SftInfo.VASUrl != "" ? HorizonMainClass.SftInfo.VASUrl : HorizonMainClass.AppConf.VASUrl) + "/" + UrlSuffix;
            JavaScriptSerializer serialize = new JavaScriptSerializer
            {
                MaxJsonLength = 2147483644
            };
            string data = serialize.Serialize(Obj);
            var publickey = Encyption.readPublicKey(PrivateKeyPath);
            string endata = Encyption.RsaEncryptNew(data, publickey);
            // The quotes turn the cipher text into a JSON string literal, which matches the
            // application/json content type set below.
            endata = "\"" + endata + "\"";
            // ContentLength is counted from ASCII bytes, but the StreamWriter writes UTF-8. The
            // two counts agree only while endata holds nothing but ASCII characters.
            byte[] byteArray = Encoding.ASCII.GetBytes(endata);
            // These ServicePointManager settings are process-wide, so they stay in effect for
            // every later connection, not just this request.
            ServicePointManager.DefaultConnectionLimit = 10;
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(URI));
            httpWebRequest.Accept = "*/*";
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentLength = (long)byteArray.Length;
            httpWebRequest.ContentType = "application/json";
            // Disposing the writer flushes the body and closes the request stream, which has to
            // happen before GetResponse is called.
            using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                streamWriter.Write(endata);
            StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream());
            string EncryptedData = responseReader.ReadToEnd();
            var PrivateKey = Encyption.ReadAsymmetricKeyParameter(PublicKeypath);
            string DecryptedData = Encyption.RsaDecryptNew(EncryptedData, PrivateKey);
            responseReader.Close();
            return DecryptedData;
        }
    }
}
