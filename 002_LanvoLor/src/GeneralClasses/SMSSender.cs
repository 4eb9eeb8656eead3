using System;
using System.Net;

namespace LanvoLor
{
    /// <summary>
    /// Sends one text message through the SMS gateway named in HorizonMainClass.SMSConf.Url. The
    /// URL is a template: #PhoneNo# and #Message# are replaced with the URL-encoded number and text,
    /// and the gateway is called with a GET. A failed call throws to the caller.
    /// </summary>
    public class VRInfoSMSSender
    {
        public void SendSingleSms(string PhoneNo, string Message)
        {
            string Url = HorizonMainClass.SMSConf.Url.Replace("#PhoneNo#", Uri.EscapeDataString(PhoneNo)).Replace("#Message#", Uri.EscapeDataString(Message));
            using (WebClient Client = new WebClient())
            {
                Client.DownloadString(Url);
            }
        }
    }
}
