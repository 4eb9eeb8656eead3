// Stand-in for the GST connector's constants: the service address, from the IrisGSTApiUrl app setting.
namespace Horizon_Iris_GST_Connector
{
    public static class ConstantsStore
    {
        public static string ApiUrl = System.Configuration.ConfigurationManager.AppSettings["IrisGSTApiUrl"] ?? "https://gsp.vendor.example/";
    }
}
