using System;
using System.IO;
using System.Net;
using System.Web.Script.Serialization;

namespace LanvoLor
{
    /// <summary>
    /// Queries the card-payment service at InnovitiURL, passing a single value parameter.
    /// </summary>
    public class InnovitiApiHandler
    {
        string data = string.Empty;
        string FetchDataURI = HorizonMainClass.SftInfo.InnovitiURL;

        HUtil Util = new HUtil();
        string ResourceURL = string.Empty;

        /// <summary>
        /// Params is appended after "?value=" without encoding, and the request never times out. On
        /// a WebException the error is logged and the server's error body is deserialized as if it
        /// were the normal reply; when there is no response at all, default(T) is returned.
        /// </summary>
        public T FetchService<T>(string Params = "")
        {
            JavaScriptSerializer JSSreturn = new JavaScriptSerializer();
            JSSreturn.MaxJsonLength = 2147483644;
            try
            {
                System.Uri URI = new Uri(FetchDataURI + "?value=" + Params);

                ResourceURL = URI.ToString();
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(URI);
                req.Method = "GET";
                req.Timeout = -1;
                using (StreamReader streamReader = new StreamReader(req.GetResponse().GetResponseStream()))
                {
                    data = streamReader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                {
                    Util.ErrLogger(ex.Message.ToString(), ResourceURL + " : Error Msg", true);
                    return default(T);
                }
                using (StreamReader sr = new StreamReader(ex.Response.GetResponseStream()))
                {
                    data = sr.ReadToEnd();
                    Util.ErrLogger(ex.Message.ToString(), ResourceURL + " : Error Msg", true);
                }
            }
            JSSreturn.MaxJsonLength = data.Length;
            return (T)Convert.ChangeType(JSSreturn.Deserialize<T>(data), typeof(T));
        }
    }

}
