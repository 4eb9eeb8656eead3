/*
 * Pushes rows of local DataTables to a remote api.php endpoint as JSON arrays, and pulls orders
 * and payments back as DataTables. Login must succeed first. It stores the service base URL, the
 * merchant and the token the server returns, and sets loggedin, which every other public method
 * checks before doing any network work. Each sync method copies its table into a new DataSet,
 * writes one JSON object per row from fixed column positions, tags each object with the stored
 * merchant, and posts the array to a type-specific query with the token appended. All traffic goes
 * through SendRequest, which returns the raw response body as a string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;

namespace TouchBridge
{
    /// <summary>
    /// Holds the state of one session. The fields are public, so callers can read or overwrite them
    /// between calls.
    /// </summary>
    public class Bridge
    {
        /// <summary>
        /// Base service URL. Every request appends "/api.php?type=..." directly, so a base ending
        /// in a slash produces a doubled slash. Login sets it even when the login is rejected.
        /// </summary>
        public string server;
        /// <summary>
        /// Merchant written into every outgoing record. It is assigned only when a Login succeeds.
        /// </summary>
        public string merch;
        /// <summary>
        /// Gate checked by every method after Login. Nothing in this class sets it back to false,
        /// so a later rejected Login leaves an earlier session usable.
        /// </summary>
        public Boolean loggedin = false;
        /// <summary>
        /// Raw login response body, passed as the token query parameter on every later request.
        /// </summary>
        public string token;
       /// <summary>
       /// Posts the credentials as a one-element JSON array. The exact response "0" counts as
       /// rejection. Any other body, including an empty one, becomes the token. An exception from
       /// SendRequest propagates and leaves loggedin and merch unchanged.
       /// </summary>
       public  Boolean Login(string userid, string password,string merchant,string serviceurl)
        {
        // Stored before the request, so the URL is kept even if the login is rejected or throws.
        server = serviceurl;
            StringBuilder json = new StringBuilder();
            var jsonOut = new StringWriter(json);
            // The array is not ended explicitly. The body is read from jsonOut only after this
            // using block, once the writer has been disposed and its output flushed.
            using (JsonWriter jsonWriter = new JsonTextWriter(jsonOut))
            {
               
                jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                jsonWriter.WriteStartArray();

                jsonWriter.WriteStartObject();
                jsonWriter.WritePropertyName("uname");
                jsonWriter.WriteValue(userid);
                jsonWriter.WritePropertyName("password");
                jsonWriter.WriteValue(password);
                jsonWriter.WritePropertyName("merchant");
                jsonWriter.WriteValue(merchant);
                jsonWriter.WriteEndObject();
            }
            // The Uri constructor throws if serviceurl is not an absolute URL, before any request
            // is sent.
            Uri newUri = new Uri(server + "/api.php?type=login");
            var respone = SendRequest(newUri, Encoding.UTF8.GetBytes(jsonOut.ToString()), "application/json", "POST");
           
            // This is an exact string comparison. A reply of "0" followed by a newline or spaces
            // would be taken as a token.
            if (respone != "0")
            {
                token =(string)respone;
                loggedin = true;
                merch = merchant;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the server's reply text. If not logged in, it returns "0" without sending
        /// anything, so a caller sees the same value for that case and for a server that answers
        /// "0".
        /// </summary>
        public string SyncProducts(DataTable dtmobproduct)
        {
            // Merge copies the input table into a fresh DataSet, so Tables[0] below is that copy.
            // The copy is made on every call, before the login check.
            DataSet dsmobproduct = new DataSet();
            dsmobproduct.Merge(dtmobproduct);
            if (loggedin)
            {
                StringBuilder json = new StringBuilder();
                var jsonOut = new StringWriter(json);
                using (JsonWriter jsonWriter = new JsonTextWriter(jsonOut))
                {

                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartArray();
                    // Iterates from row 0 to Count-1. An empty table yields "[]", which is still
                    // posted.
                    for (int i = 0; i <= dsmobproduct.Tables[0].Rows.Count - 1; i++)
                    {
                        jsonWriter.WriteStartObject();
                        jsonWriter.WritePropertyName("iCode");
                        // Columns are read by position, not by name. The table needs at least ten
                        // columns: code at 9, name 1, description 2, make 8, unit 3, dimension 4.
                        // Cells go straight to WriteValue, so a DBNull cell becomes JSON null.
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][9]);
                        jsonWriter.WritePropertyName("iName");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][1]);
                        jsonWriter.WritePropertyName("idesc");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][2]);
                        jsonWriter.WritePropertyName("iMake");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][8]);
                        jsonWriter.WritePropertyName("unit");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][3]);
                        jsonWriter.WritePropertyName("dimension");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][4]);
                        jsonWriter.WritePropertyName("merchant");
                        jsonWriter.WriteValue(merch);
                        jsonWriter.WritePropertyName("extrinsic");
                        // Constant 1 on every product record. No column controls it.
                        jsonWriter.WriteValue(1);
                        jsonWriter.WriteEndObject();
                    }

               
                
                }
                // The token is concatenated without URL encoding, so it travels exactly as Login
                // received it.
                Uri newUri = new Uri(server + "/api.php?type=items&token="+token);
                var respone = SendRequest(newUri, Encoding.UTF8.GetBytes(jsonOut.ToString()), "application/json", "POST");
                return respone;
              
            }
            else
            {


                return "0";
            }
        }
        /// <summary>
        /// Same flow as SyncProducts with a three-field record. Code comes from column 0, average
        /// price from column 3 and tax category from column 4. Columns 1 and 2 are skipped, so at
        /// least five columns are required.
        /// </summary>
        public string SyncPrice(DataTable dtmobprice)
        {
            DataSet dsmobproduct = new DataSet();
            dsmobproduct.Merge(dtmobprice);
            if (loggedin)
            {
                StringBuilder json = new StringBuilder();
                var jsonOut = new StringWriter(json);
                using (JsonWriter jsonWriter = new JsonTextWriter(jsonOut))
                {

                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartArray();
                    for (int i = 0; i <= dsmobproduct.Tables[0].Rows.Count - 1; i++)
                    {
                        jsonWriter.WriteStartObject();
                        jsonWriter.WritePropertyName("iCode");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][0]);
                        jsonWriter.WritePropertyName("avgPrice");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][3]);
                        jsonWriter.WritePropertyName("taxCat");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][4]);
                        jsonWriter.WritePropertyName("merchant");
                        jsonWriter.WriteValue(merch);
                        jsonWriter.WriteEndObject();
                    }



                }
                Uri newUri = new Uri(server + "/api.php?type=price"+"&token=" + token);
                var respone = SendRequest(newUri, Encoding.UTF8.GetBytes(jsonOut.ToString()), "application/json", "POST");
                return respone;

            }
            else
            {


                return "0";
            }
        }

        /// <summary>
        /// Same flow with two fields per row: code from column 0 and balance from column 3. The
        /// table needs at least four columns.
        /// </summary>
        public string SyncStock(DataTable dtmobstock)
        {
            DataSet dsmobproduct = new DataSet();
            dsmobproduct.Merge(dtmobstock);
            if (loggedin)
            {
                StringBuilder json = new StringBuilder();
                var jsonOut = new StringWriter(json);
                using (JsonWriter jsonWriter = new JsonTextWriter(jsonOut))
                {

                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartArray();
                    for (int i = 0; i <= dsmobproduct.Tables[0].Rows.Count - 1; i++)
                    {
                        jsonWriter.WriteStartObject();
                        jsonWriter.WritePropertyName("iCode");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][0]);
                        jsonWriter.WritePropertyName("bal");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][3]);
                        jsonWriter.WritePropertyName("merchant");
                        jsonWriter.WriteValue(merch);
                        jsonWriter.WriteEndObject();
                    }



                }
                Uri newUri = new Uri(server + "/api.php?type=stock&token=" + token);
                var respone = SendRequest(newUri, Encoding.UTF8.GetBytes(jsonOut.ToString()), "application/json", "POST");
                return respone;

            }
            else
            {


                return "0";
            }
        }

        /// <summary>
        /// The largest record. Positions up to index 29 are read, so the table needs at least 30
        /// columns. custID comes from the last of them, while the name comes from column 0.
        /// </summary>
        public string SyncCustomers(DataTable dtmobcust)
        {
            DataSet dsmobproduct = new DataSet();
            dsmobproduct.Merge(dtmobcust);
            if (loggedin)
            {
                StringBuilder json = new StringBuilder();
                var jsonOut = new StringWriter(json);
                using (JsonWriter jsonWriter = new JsonTextWriter(jsonOut))
                {

                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartArray();
                    for (int i = 0; i <= dsmobproduct.Tables[0].Rows.Count - 1; i++)
                    {
                        jsonWriter.WriteStartObject();
                        jsonWriter.WritePropertyName("custID");
                        // Column order is not sequential: for example, creditDays is read from 25
                        // but creditlimit from 28. Moving a source column requires changing the
                        // index here.
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][29]);
                        jsonWriter.WritePropertyName("cName");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][0]);
                        jsonWriter.WritePropertyName("addr1");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][3]);
                        jsonWriter.WritePropertyName("addr2");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][5]);
                        jsonWriter.WritePropertyName("city");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][6]);
                        jsonWriter.WritePropertyName("district");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][7]);
                        jsonWriter.WritePropertyName("state");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][8]);
                        jsonWriter.WritePropertyName("ph1");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][14]);
                        jsonWriter.WritePropertyName("mob1");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][15]);
                        jsonWriter.WritePropertyName("email");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][16]);
                        jsonWriter.WritePropertyName("vat");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][18]);
                        jsonWriter.WritePropertyName("cst");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][19]);
                        jsonWriter.WritePropertyName("creditlimit");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][28]);
                        jsonWriter.WritePropertyName("creditDays");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][25]);
                        jsonWriter.WritePropertyName("postalcode");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][17]);
                        jsonWriter.WritePropertyName("route");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][21]);
                        jsonWriter.WritePropertyName("merchant");
                        jsonWriter.WriteValue(merch);
                        jsonWriter.WritePropertyName("creditBills");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][27]);
                        jsonWriter.WritePropertyName("active");
                        // Every customer posted is marked active, whatever the source row holds.
                        jsonWriter.WriteValue(1);
                        jsonWriter.WriteEndObject();
                    }



                }
                Uri newUri = new Uri(server + "/api.php?type=customers&token=" + token);
                var respone = SendRequest(newUri, Encoding.UTF8.GetBytes(jsonOut.ToString()), "application/json", "POST");
                return respone;

            }
            else
            {


                return "0";
            }
        }

        /// <summary>
        /// Posts the first five columns in order: date, voucher, customer, amount and update time.
        /// A DateTime cell is written in the writer's default ISO 8601 form.
        /// </summary>
        public string SyncOutstanding(DataTable dtmoboutstanding)
        {
            DataSet dsmobproduct = new DataSet();
            dsmobproduct.Merge(dtmoboutstanding);
            if (loggedin)
            {
                StringBuilder json = new StringBuilder();
                var jsonOut = new StringWriter(json);
                using (JsonWriter jsonWriter = new JsonTextWriter(jsonOut))
                {

                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartArray();
                    for (int i = 0; i <= dsmobproduct.Tables[0].Rows.Count - 1; i++)
                    {
                        jsonWriter.WriteStartObject();
                        jsonWriter.WritePropertyName("eDT");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][0]);
                        jsonWriter.WritePropertyName("voucher");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][1]);
                        jsonWriter.WritePropertyName("custID");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][2]);
                        jsonWriter.WritePropertyName("tAmt");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][3]);
                        jsonWriter.WritePropertyName("updateTime");
                        jsonWriter.WriteValue(dsmobproduct.Tables[0].Rows[i][4]);
                        jsonWriter.WritePropertyName("merchant");
                        jsonWriter.WriteValue(merch);
                        jsonWriter.WriteEndObject();
                    }



                }
                Uri newUri = new Uri(server + "/api.php?type=outstanding&token=" + token);
                var respone = SendRequest(newUri, Encoding.UTF8.GetBytes(jsonOut.ToString()), "application/json", "POST");
                return respone;

            }
            else
            {


                return "0";
            }
        }
        /// <summary>
        /// Sends only the merchant in the body and converts the JSON reply into a DataTable.
        /// Returns null, not an empty table, when not logged in.
        /// </summary>
        public DataTable getorders()
        {
            if (loggedin)
            {
                StringBuilder json = new StringBuilder();
                var jsonOut = new StringWriter(json);
                using (JsonWriter jsonWriter = new JsonTextWriter(jsonOut))
                {
                    
                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartArray();
                    jsonWriter.WriteStartObject();
                    jsonWriter.WritePropertyName("merchant");
                    jsonWriter.WriteValue(merch);
                    jsonWriter.WriteEndObject();
                }
                Uri newUri = new Uri(server + "/api.php?type=getorders&token=" + token);
                var ret = SendRequest(newUri, Encoding.UTF8.GetBytes(jsonOut.ToString()), "application/json", "POST");

               // Json.NET maps each object of the reply array to a row and its properties to
               // columns. A reply that is not such an array makes deserialization throw to the
               // caller.
               return  JsonConvert.DeserializeObject<System.Data.DataTable>(ret);



            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same request and conversion as getorders, using type getpayments. Returns null when not
        /// logged in.
        /// </summary>
        public DataTable getpayments()
        {

            if (loggedin)
            {
                StringBuilder json = new StringBuilder();
                var jsonOut = new StringWriter(json);
                using (JsonWriter jsonWriter = new JsonTextWriter(jsonOut))
                {

                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartArray();
                    jsonWriter.WriteStartObject();
                    jsonWriter.WritePropertyName("merchant");
                    jsonWriter.WriteValue(merch);
                    jsonWriter.WriteEndObject();
                }
                Uri newUri = new Uri(server + "/api.php?type=getpayments&token=" + token);
                var ret = SendRequest(newUri, Encoding.UTF8.GetBytes(jsonOut.ToString()), "application/json", "POST");
                // The column types come from the JSON values, not from any local schema, so
                // callers should not assume fixed column types.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(ret);
                return dt;



            }
            else
            {
                return null;
            }
        }

      

        /// <summary>
        /// Posts a clear request carrying only the stored merchant and returns the reply text
        /// unparsed. Returns "0" when not logged in.
        /// </summary>
        public String cleardata()
        {
            if (loggedin)
            {
                StringBuilder json = new StringBuilder();
                var jsonOut = new StringWriter(json);
                using (JsonWriter jsonWriter = new JsonTextWriter(jsonOut))
                {

                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartArray();
                    jsonWriter.WriteStartObject();
                    jsonWriter.WritePropertyName("merchant");
                    jsonWriter.WriteValue(merch);
                    jsonWriter.WriteEndObject();
                }
                Uri newUri = new Uri(server + "/api.php?type=clear&token=" + token);
                var ret = SendRequest(newUri, Encoding.UTF8.GetBytes(jsonOut.ToString()), "application/json", "POST");
                return ret;

               

            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// Synchronous helper behind every public call. It writes the whole body, then reads the
        /// complete response as text. A non-success HTTP status surfaces as a WebException from
        /// GetResponse, and no method here catches it.
        /// </summary>
        private string SendRequest(Uri uri, byte[] jsonDataBytes, string contentType, string method)
        {
            WebRequest req = WebRequest.Create(uri);
            req.ContentType = contentType;
            req.Method = method;
            // ContentLength must equal the number of bytes written below. Otherwise the request
            // stream rejects the write or the request is left incomplete.
            req.ContentLength = jsonDataBytes.Length;
            // WebRequest.Timeout is in milliseconds. 5000000 ms is 5000 seconds, about 83 minutes,
            // for getting the request stream and the response.
            req.Timeout = 5000000;
            var stream = req.GetRequestStream();
            stream.Write(jsonDataBytes, 0, jsonDataBytes.Length);
            // The request body must be closed before GetResponse, which completes sending the
            // request and waits for the reply.
            stream.Close();
            var response = req.GetResponse().GetResponseStream();
            var sr = new StreamReader(response);
            // Reads the entire response into memory. Large order or payment replies are held as
            // one string before deserialization.
            var jsonResponse = sr.ReadToEnd();
            sr.Close();
            response.Close();
            // Returned as-is. Callers compare it to "0" or hand it to Json.NET, so no trimming or
            // decoding happens in between.
            return jsonResponse;
        }


    }
}
