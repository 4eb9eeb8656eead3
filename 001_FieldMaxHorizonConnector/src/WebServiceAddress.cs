/*
 * Builds the SOAP client that every sync class uses. Callers create an instance, call an
 * Initialize overload and then read FieldmaxHorizonWebservice. The property stays null until one
 * of the two overloads has run. The string overload builds its binding entirely in code. The
 * parameterless overload uses the binding from the configuration file and an address read from
 * appSettings.
 */
using FieldMaxHorizonConnector.FieldMaxWebService;
using System;
using System.Configuration;
using System.ServiceModel;

namespace FieldMaxHorizonConnector
{
    class WebServiceAddress
    {
        private FieldMaxServiceSoapClient fieldMaxServiceClient;

        /// <summary>
        /// Connect the FieldMaxWebservice using the given link
        /// </summary>
        public void Initialize(string WebServiceAddress)
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.Name = "FieldMaxServiceSoap";
            // Open, close and send time out after one minute, while receive allows ten minutes so
            // slow service replies can complete.
            binding.CloseTimeout = System.TimeSpan.Parse("00:01:00");
            binding.OpenTimeout = System.TimeSpan.Parse("00:01:00");
            binding.ReceiveTimeout = System.TimeSpan.Parse("00:10:00");
            binding.SendTimeout = System.TimeSpan.Parse("00:01:00");
            binding.AllowCookies = false;
            binding.BypassProxyOnLocal = false;
            binding.HostNameComparisonMode = System.ServiceModel.HostNameComparisonMode.StrongWildcard;
            // With Buffered transfer, WCF requires MaxBufferSize to equal MaxReceivedMessageSize,
            // so both must be raised together. A reply larger than 65536 bytes fails with a quota
            // error, which the calling class logs.
            binding.MaxBufferSize = 65536;
            binding.MaxBufferPoolSize = 524288;
            binding.MaxReceivedMessageSize = 65536;
            binding.MessageEncoding = System.ServiceModel.WSMessageEncoding.Text;
            binding.TextEncoding = System.Text.Encoding.UTF8;
            binding.TransferMode = System.ServiceModel.TransferMode.Buffered;
            binding.UseDefaultWebProxy = true;
            // Reader quotas limit the messages this client reads. For example, a reply containing
            // a string element longer than 8192 characters is rejected.
            binding.ReaderQuotas.MaxDepth = 32;
            binding.ReaderQuotas.MaxStringContentLength = 8192;
            binding.ReaderQuotas.MaxArrayLength = 16384;
            binding.ReaderQuotas.MaxBytesPerRead = 4096;
            binding.ReaderQuotas.MaxNameTableCharCount = 16384;
            // With security mode None, nothing is encrypted or authenticated, and the binding
            // accepts only http addresses; an https URL makes client creation throw.
            binding.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.None;
            binding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None;
            binding.Security.Transport.ProxyCredentialType = System.ServiceModel.HttpProxyCredentialType.None;
            binding.Security.Transport.Realm = "";
            binding.Security.Message.ClientCredentialType = System.ServiceModel.BasicHttpMessageCredentialType.UserName;
            binding.Security.Message.AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default;

            string endpoint = WebServiceAddress;
            
            // Passing the string through Uri rejects null, relative or malformed addresses with an
            // exception and normalizes the text, such as lower-casing the host.
            var uri = new Uri(endpoint).ToString();

            System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress(uri);

            //// Create Service Reference 
            fieldMaxServiceClient = new FieldMaxServiceSoapClient(binding, address);
        }

        /// <summary>
        /// Connect the FieldMaxWebservice using the link from The WebConfig
        /// </summary>
        public void Initialize()
        {
            // A missing WebServiceAddress key makes ToString throw NullReferenceException. The
            // default client constructor then takes its binding from the configuration file, and
            // only the address is replaced afterwards.
            string fieldMaxWebService = ConfigurationSettings.AppSettings["WebServiceAddress"].ToString();
            fieldMaxServiceClient = new FieldMaxServiceSoapClient();
            var uri = new Uri(fieldMaxWebService).ToString();
            System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress(uri);
            fieldMaxServiceClient.Endpoint.Address = address;
        }

        /// <summary>
        /// Returns whichever client the last Initialize call or the setter stored, and null before
        /// either has run.
        /// </summary>
        public FieldMaxServiceSoapClient FieldmaxHorizonWebservice
        {
            get
            {
                return fieldMaxServiceClient;
            }
            set
            {
                fieldMaxServiceClient = value;
            }
        }
    }
}
