// Stand-in for the GST connector's EncDecScrypt: only the key 002's cloud sign-in prefixes to the strings it hashes (a placeholder).
namespace Horizon_Iris_GST_Connector
{
    public static class EncDecScrypt
    {
        public static string strKey = "<CLOUD_AUTH_KEY>";
    }
}
