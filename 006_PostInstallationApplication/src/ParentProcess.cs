/*
 * Declares a public class with only an empty constructor, holding no state or behavior.
 */
using System.Security.Cryptography;
using System.Management;
using System.ServiceProcess;
using System.Windows;
namespace PostInstallationApplication
{
    public class ParentProcess
    {
        public ParentProcess()
        {
        }
    }
}
