/*
 * Declares a class with only an empty constructor; it holds no state.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Web.Script.Serialization;


namespace LanvoLor
{
    public class HVASOnlineHandler
    {
        public HVASOnlineHandler()
        {
        }
    }
}
