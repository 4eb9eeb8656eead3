// Stand-in for the GST filing service client: signs in, then posts the sales return as JSON to ConstantsStore.ApiUrl.
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Horizon_Iris_GST_Connector
{
    public class IrisGSTApi
    {
        string UserName;
        string Password;
        string GSTIN;
        string Token;

        public IrisGSTApi(string UserName, string Password, string GSTIN)
        {
            this.UserName = UserName;
            this.Password = Password;
            this.GSTIN = GSTIN;
        }

        /// <summary>
        /// True when the service answers the sign-in with a token; the token goes with every upload.
        /// </summary>
        public bool Login()
        {
            string Reply = Post("login", new { username = UserName, password = Password, gstin = GSTIN });
            Token = Reply == null ? null : (string)JObject.Parse(Reply)["token"];
            return !string.IsNullOrEmpty(Token);
        }

        /// <summary>
        /// Uploads the invoices of the return period (MMyyyy) for this GSTIN; false without a sign-in
        /// or when the service refuses them.
        /// </summary>
        public bool UploadSalesInvoices(string ReturnPeriod, List<InvoiceDetails> Invoices)
        {
            if (string.IsNullOrEmpty(Token))
                return false;
            return Post("gstr1", new { gstin = GSTIN, fp = ReturnPeriod, invoices = Invoices }) != null;
        }

        private string Post(string Action, object Body)
        {
            using (WebClient Client = new WebClient())
            {
                Client.Headers[HttpRequestHeader.ContentType] = "application/json";
                if (Token != null)
                    Client.Headers["auth-token"] = Token;
                try
                {
                    return Client.UploadString(ConstantsStore.ApiUrl.TrimEnd('/') + "/" + Action, JsonConvert.SerializeObject(Body));
                }
                catch (WebException)
                {
                    return null;
                }
            }
        }
    }
}
