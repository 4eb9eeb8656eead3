/*
 * Calls a remote web API over HTTP with JSON bodies and deserializes replies with
 * JavaScriptSerializer. The constructors fix header strings for the data store, the request
 * version and, optionally, the user and machine. Each fetch or save call builds its URL from
 * RemoteResourceURL, a controller name and an action, sends those headers and reads the whole
 * reply. Fetches keep the reply in the shared data field and, on an HTTP error reply, deserialize
 * the error body instead. Saves return the raw reply text and turn an error reply into an
 * exception carrying that body. A timeout anywhere logs, raises the connection-lost notice and
 * throws "Low Bandwidth". FileUpload and ExtendedWebClient send a file with an adjustable timeout.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace LanvoLor
{
    public class WebApiHandler
    {
        /// <summary>
        /// Pixel offsets that place the connection-lost notice 20 below the top of the work area
        /// and 360 left of its right edge.
        /// </summary>
        const double MsgtopOffset = 20;
        const double MsgleftOffset = 360;
        /// <summary>
        /// Read from SftInfo once, when the instance is created, and applied as
        /// HttpWebRequest.Timeout, which counts milliseconds. A later change to the setting reaches
        /// only new instances.
        /// </summary>
        int ConnectiontTimeout = HorizonMainClass.SftInfo.ConnectionTimeout;
        /// <summary>
        /// Holds the latest reply or error body. Every fetch overwrites it, so calls made on one
        /// instance at the same time share this field.
        /// </summary>
        string data = string.Empty;
        /// <summary>
        /// Base address for every fetch and save URL, captured at construction. FileUpload reads
        /// RemoteResourceURL afresh instead.
        /// </summary>
        string FetchDataURI = HorizonMainClass.SftInfo.RemoteResourceURL;
        /// <summary>
        /// Each header is kept as a "Name:Value" string, the form that
        /// WebHeaderCollection.Add(string) splits at the colon.
        /// </summary>
        string DataStoreHeader = string.Empty;
        string UserIdHeader = string.Empty;
        string LocalMachineNameHeader = string.Empty;
        string RequestVersionHeader = string.Empty;
        HUtil Util = new HUtil();
        /// <summary>
        /// The last URL built; it is used only to label log entries.
        /// </summary>
        string ResourceURL = string.Empty;

        //Constructors
        public WebApiHandler(string DbName)
        {
            // This constructor leaves UserIdHeader and LocalMachineNameHeader empty, although both
            // save methods add them to their requests.
            this.DataStoreHeader = "DataStore:" + DbName;
            this.RequestVersionHeader = "RequestVersion:" + HorizonMainClass.VerInfo.Version;
        }
        /// <summary>
        /// Stores user and machine headers for saves, but SaveDataService still replaces the user
        /// id from UserInfo on every call.
        /// </summary>
        public WebApiHandler(string DbName, int UserId, string LocalMachineName)
        {
            this.DataStoreHeader = "DataStore:" + DbName;
            this.UserIdHeader = "UserId:" + UserId.ToString();
            this.LocalMachineNameHeader = "LocalMachineName:" + LocalMachineName;
            this.RequestVersionHeader = "RequestVersion:" + HorizonMainClass.VerInfo.Version;
        }


        #region Fetch

        /// <summary>
        /// Sends a GET to base/controller/action?Params, with Params appended exactly as given. For
        /// example, Action "GetItems" with Params "id=5" ends in /FetchData/GetItems?id=5, while an
        /// empty Params leaves a trailing "?".
        /// </summary>
        public T FetchService<T>(string Action, string Params = "", string ControlerName = "FetchData")
        {
            JavaScriptSerializer JSSreturn = new JavaScriptSerializer();
            JSSreturn.MaxJsonLength = 2147483644;
            try
            {
                System.Uri URI = new Uri(FetchDataURI + "/" + ControlerName + "/" + Action + "?" + Params);

                ResourceURL = URI.ToString();
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(URI);
                req.Method = "GET";
                req.Timeout = ConnectiontTimeout;
                req.ContentType = "application/json";
                // Fetches send only the data-store and version headers; the user and machine
                // headers are never sent here.
                req.Headers.Add(DataStoreHeader);
                req.Headers.Add(RequestVersionHeader);
                using (StreamReader streamReader = new StreamReader(req.GetResponse().GetResponseStream()))
                {
                    // The reply goes into the field, not a local, and that field is what gets
                    // deserialized at the end.
                    data = streamReader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                // A timeout is recognised by its status. A call with no reply at all (refused, no
                // such host) rethrows its WebException; any other reads the server's error body.
                if (ex.Status != WebExceptionStatus.Timeout)
                {
                    // A call that got no reply at all leaves nothing to read, so the original
                    // WebException propagates to the caller unchanged.
                    if (ex.Response == null)
                        throw;
                    // An HTTP error reply, such as a 500 with a body, is read into data and then
                    // deserialized below exactly as a normal result would be.
                    using (StreamReader sr = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        data = sr.ReadToEnd();
                        Util.ErrLogger(ex.Message.ToString(), ResourceURL + " : Error Msg", true);
                    }
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), "Api Access : Error Msg", false);
                    ShowNotification(new Notification { Title = "HORIZON ERP", ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png", Message = "Connection Lost" });
                    // Every timeout reaches callers as a plain Exception with the message "Low
                    // Bandwidth", without the WebException attached.
                    throw new Exception("Low Bandwidth");
                }
            }
            // MaxJsonLength is narrowed to the reply's length. Math.Max keeps it at least 1
            // because JavaScriptSerializer rejects values below 1, so an empty reply of length 0
            // sets 1 instead of throwing here.
            JSSreturn.MaxJsonLength = Math.Max(data.Length, 1);
            return (T)Convert.ChangeType(JSSreturn.Deserialize<T>(data), typeof(T));
        }
        /// <summary>
        /// POSTs the id list as a JSON array, such as [3,7,9], to controller/action with no query
        /// string, and deserializes the reply as T. Unlike the GET overload, MaxJsonLength stays at
        /// its large value.
        /// </summary>
        public T FetchService<T>(List<int> BatchIdLst, string Action, string ControlerName = "FetchData")
        {
            JavaScriptSerializer JSSreturn = new JavaScriptSerializer();
            JavaScriptSerializer serialize = new JavaScriptSerializer();
            serialize.MaxJsonLength = 2147483644;
            JSSreturn.MaxJsonLength = 2147483644;
            // This local holds the request body and shadows the field, which is why the reply
            // below is written to this.data.
            string data = serialize.Serialize(BatchIdLst);
            try
            {
                System.Uri URI = new Uri(FetchDataURI + "/" + ControlerName + "/" + Action);

                ResourceURL = URI.ToString();
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(URI);
                req.Method = "POST";
                req.Timeout = ConnectiontTimeout;
                req.ContentType = "application/json";
                req.Headers.Add(DataStoreHeader);
                req.Headers.Add(RequestVersionHeader);
                // Disposing the writer flushes the body and closes the request stream before
                // GetResponse is called.
                using (StreamWriter streamWriter = new StreamWriter(req.GetRequestStream()))
                    streamWriter.Write(data);
                using (StreamReader streamReader = new StreamReader(req.GetResponse().GetResponseStream()))
                {
                    // The reply lands in the field, not in the local request body.
                    this.data = streamReader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                if (ex.Status != WebExceptionStatus.Timeout)
                {
                    if (ex.Response == null)
                        throw;
                    using (StreamReader sr = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        this.data = sr.ReadToEnd();
                        Util.ErrLogger(ex.Message.ToString(), ResourceURL + " : Error Msg", true);
                    }
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), "Api Access : Error Msg", false);
                    ShowNotification(new Notification { Title = "HORIZON ERP", ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png", Message = "Connection Lost" });
                    throw new Exception("Low Bandwidth");
                }
            }
            return (T)Convert.ChangeType(JSSreturn.Deserialize<T>(this.data), typeof(T));
        }
        /// <summary>
        /// Behaves like the List&lt;int&gt; overload, except for long ids; for example, 10000000000
        /// serializes as a bare JSON number.
        /// </summary>
        public T FetchService<T>(List<long> BatchIdLst, string Action, string ControlerName = "FetchData")
        {
            JavaScriptSerializer JSSreturn = new JavaScriptSerializer();
            JavaScriptSerializer serialize = new JavaScriptSerializer();
            serialize.MaxJsonLength = 2147483644;
            JSSreturn.MaxJsonLength = 2147483644;
            string data = serialize.Serialize(BatchIdLst);
            try
            {
                System.Uri URI = new Uri(FetchDataURI + "/" + ControlerName + "/" + Action);

                ResourceURL = URI.ToString();
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(URI);
                req.Method = "POST";
                req.Timeout = ConnectiontTimeout;
                req.ContentType = "application/json";
                req.Headers.Add(DataStoreHeader);
                req.Headers.Add(RequestVersionHeader);
                using (StreamWriter streamWriter = new StreamWriter(req.GetRequestStream()))
                    streamWriter.Write(data);
                using (StreamReader streamReader = new StreamReader(req.GetResponse().GetResponseStream()))
                {
                    this.data = streamReader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                if (ex.Status != WebExceptionStatus.Timeout)
                {
                    if (ex.Response == null)
                        throw;
                    using (StreamReader sr = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        this.data = sr.ReadToEnd();
                        Util.ErrLogger(ex.Message.ToString(), ResourceURL + " : Error Msg", true);
                    }
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), "Api Access : Error Msg", false);
                    ShowNotification(new Notification { Title = "HORIZON ERP", ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png", Message = "Connection Lost" });
                    throw new Exception("Low Bandwidth");
                }
            }
            return (T)Convert.ChangeType(JSSreturn.Deserialize<T>(this.data), typeof(T));
        }
        /// <summary>
        /// Serializes Obj with Newtonsoft.Json rather than JavaScriptSerializer, so Newtonsoft
        /// attributes on T's members shape the body. The reply comes back as a string instead of T.
        /// </summary>
        public string FetchService<T>(T Obj, string Action, string ControlerName = "FetchData")
        {
            JavaScriptSerializer JSSreturn = new JavaScriptSerializer();
            JSSreturn.MaxJsonLength = 2147483644;
            string data = string.Empty;
            data = Newtonsoft.Json.JsonConvert.SerializeObject(Obj);
            try
            {
                System.Uri URI = new Uri(FetchDataURI + "/" + ControlerName + "/" + Action);

                ResourceURL = URI.ToString();
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(URI);
                req.Method = "POST";
                req.Timeout = ConnectiontTimeout;
                req.ContentType = "application/json";
                req.Headers.Add(DataStoreHeader);
                req.Headers.Add(RequestVersionHeader);
                using (StreamWriter streamWriter = new StreamWriter(req.GetRequestStream()))
                    streamWriter.Write(data);
                using (StreamReader streamReader = new StreamReader(req.GetResponse().GetResponseStream()))
                {
                    this.data = streamReader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                if (ex.Status != WebExceptionStatus.Timeout)
                {
                    if (ex.Response == null)
                        throw;
                    using (StreamReader sr = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        this.data = sr.ReadToEnd();
                        Util.ErrLogger(ex.Message.ToString(), ResourceURL + " : Error Msg", true);
                    }
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), "Api Access : Error Msg", false);
                    ShowNotification(new Notification { Title = "HORIZON ERP", ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png", Message = "Connection Lost" });
                    throw new Exception("Low Bandwidth");
                }
            }
            // The reply has to be a JSON string literal. For example, a body of "OK" with its
            // quotes yields OK.
            return (string)JSSreturn.Deserialize(this.data, typeof(string));
        }

        #endregion

        #region Save

        /// <summary>
        /// POSTs Obj as Newtonsoft JSON to controller/action with all four headers and returns the
        /// raw reply text. "FALSE" is only the starting value, and any reply that is read replaces
        /// it.
        /// </summary>
        public string SaveDataService<T>(T Obj, string Action, string ControlerName = "SaveData")
        {
            string responsedata = "FALSE";
        string data = string.Empty;
            string ReturnMsg = string.Empty;

            data = Newtonsoft.Json.JsonConvert.SerializeObject(Obj);
 
            // The JSON is sent as UTF-8, and these same bytes are both counted and written.
            byte[] byteArray = Encoding.UTF8.GetBytes(data);
            try
            {
                // The user id header is rebuilt from the current UserInfo, overriding the
                // constructor's value. It stays in the field, so later SaveDataTableService calls
                // on this instance send it too.
                UserIdHeader = "UserId:" + HorizonMainClass.UserInfo.UserId;
                System.Uri URI = new Uri(FetchDataURI + "/" + ControlerName + "/" + Action);

                ResourceURL = URI.ToString();
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(URI);
                req.Method = "POST";
                req.Timeout = ConnectiontTimeout;
                req.ContentLength = byteArray.Length;
                req.ContentType = "application/json";
                req.Headers.Add(DataStoreHeader);
                req.Headers.Add(UserIdHeader);
                // LocalMachineNameHeader is set only by the three-argument constructor; with the
                // one-argument constructor it stays empty.
                req.Headers.Add(LocalMachineNameHeader);
                req.Headers.Add(RequestVersionHeader);

                Stream postData = req.GetRequestStream();
                // A failure while writing the body is logged and swallowed, and the method still
                // goes on to GetResponse.
                try
                {
                    postData.Write(byteArray, 0, byteArray.Length);
                    // The request stream is closed only when the write succeeds.
                    postData.Close();
                }
                catch (Exception ex)
                {
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                }
                using (StreamReader streamReader = new StreamReader(req.GetResponse().GetResponseStream()))
                {
                    responsedata = streamReader.ReadToEnd();
                }
            }
              
           
            catch (WebException ex)
            {
                if (ex.Status != WebExceptionStatus.Timeout)
                {
                    if (ex.Response == null)
                        throw;
                    // An HTTP error reply becomes an Exception whose message is the whole error
                    // body; the body is logged first.
                    using (StreamReader sr = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        
                        ReturnMsg = sr.ReadToEnd();
                        Util.ErrLogger(ReturnMsg, ResourceURL + " :", false);
                        throw new Exception(ReturnMsg);
                    }
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), "Api Access : Error Msg", false);
                    ShowNotification(new Notification { Title = "HORIZON ERP", ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png", Message = "Connection Lost" });
                    throw new Exception("Low Bandwidth");
                }
            }
            return responsedata;
        }

        /// <summary>
        /// Data is already a string, and Serialize wraps it as a JSON string literal. For example,
        /// abc is sent as "abc" with its quotes, 5 bytes, and any inner quotes or backslashes are
        /// escaped. The user id header is whatever the constructor or an earlier SaveDataService
        /// call left.
        /// </summary>
        public string SaveDataTableService(string Data, string Action, string ControlerName = "SaveData")
        {
            string responsedata = "FALSE";
         string data = string.Empty;
            string ReturnMsg = string.Empty;
            JavaScriptSerializer js = new JavaScriptSerializer();
            js.MaxJsonLength = 2147483644;
            data = js.Serialize(Data);
            // StreamWriter over a stream writes UTF-8 without a byte-order mark, so these bytes
            // match what is written and ContentLength is exact.
            byte[] byteArray = Encoding.UTF8.GetBytes(data);
            try
            {
                System.Uri URI = new Uri(FetchDataURI + "/" + ControlerName + "/" + Action);

                ResourceURL = URI.ToString();
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(URI);
                req.Method = "POST";
                req.Timeout = ConnectiontTimeout;
                req.ContentLength = byteArray.Length;
                req.ContentType = "application/json";
                req.Headers.Add(DataStoreHeader);
                // Unlike SaveDataService, this method does not refresh UserIdHeader before adding
                // it.
                req.Headers.Add(UserIdHeader);
                req.Headers.Add(LocalMachineNameHeader);
                req.Headers.Add(RequestVersionHeader);

                using (StreamWriter streamWriter = new StreamWriter(req.GetRequestStream()))
                {
                    streamWriter.Write(data);
                }
                using (StreamReader streamReader = new StreamReader(req.GetResponse().GetResponseStream()))
                {
                    responsedata = streamReader.ReadToEnd();
                }

            }
          
           
            catch (WebException ex)
            {
                if (ex.Status != WebExceptionStatus.Timeout)
                {
                    if (ex.Response == null)
                        throw;
                    using (StreamReader sr = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        
                        ReturnMsg = sr.ReadToEnd();
                        Util.ErrLogger(ReturnMsg, ResourceURL + " :", false);
                        // The caller gets the server's error text as the exception message, which
                        // ends the call without a return value.
                        throw new Exception(ReturnMsg);
                    }
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), "Api Access : Error Msg", false);
                    ShowNotification(new Notification { Title = "HORIZON ERP", ImageUrl = "/HorizonERP 2013;component/Resources/notification-icon.png", Message = "Connection Lost" });
                    throw new Exception("Low Bandwidth");
                }
            }
            return responsedata;
        }

        #endregion

        /// <summary>
        /// The connection-lost notice is made only when a call times out, so the handler itself
        /// needs no window.
        /// </summary>
        private void ShowNotification(Notification Msg)
        {
            SimpleMessageNotification simpleMessageNotification = new SimpleMessageNotification();
            // The notice is pinned near the top-right corner. For example, a work area starting at
            // 0,0 that is 1920 wide gives Top 20 and Left 1560.
            simpleMessageNotification.Top = SystemParameters.WorkArea.Top + MsgtopOffset;
            simpleMessageNotification.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - MsgleftOffset;
            simpleMessageNotification.AddNotification(Msg);
        }

        /// <summary>
        /// Uploads the file at FilePath to RemoteResourceURL + /CloudAdmin/ + Action through
        /// WebClient.UploadFile, which posts it as multipart/form-data. None of the data-store,
        /// user or version headers are sent.
        /// </summary>
        public string FileUpload(string Action,string FilePath)
        {
            string add = HorizonMainClass.SftInfo.RemoteResourceURL + "/CloudAdmin/" + Action;
          
            using (var wb = new ExtendedWebClient())
            {

                // -1 means no timeout, so a stalled upload blocks this call for as long as the
                // connection stays open.
                wb.Timeout = -1;
                // Buffering is turned on here because the property is false unless a caller sets
                // it.
                wb.AllowWriteStreamBuffering = true;

                var response = wb.UploadFile(add, FilePath);



                // Reply bytes are decoded as ASCII, so any byte above 127 turns into '?'.
                string responseInString = Encoding.ASCII.GetString(response);
                return responseInString;
            }
        }
    }

    /// <summary>
    /// WebClient exposes no timeout or buffering setting of its own, so this subclass applies its
    /// two properties to each request it creates.
    /// </summary>
    public class ExtendedWebClient : WebClient
    {
        public int Timeout { get; set; }
        public bool AllowWriteStreamBuffering { get; set; }

        public ExtendedWebClient()
        {
            // 100000 ms, or 100 seconds, applies until a caller changes Timeout.
            Timeout = 100000;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var result = base.GetWebRequest(address);
            if (result != null)
            {
                result.Timeout = Timeout;

                // AllowWriteStreamBuffering exists only on HttpWebRequest, so other request types
                // get only the timeout.
                if (result is HttpWebRequest)
                    ((HttpWebRequest)result).AllowWriteStreamBuffering = AllowWriteStreamBuffering;
            }

            return result;
        }
    }   
   
  
}
