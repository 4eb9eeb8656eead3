// Plain stand-in for the MTP device connector: no portable devices are attached here, so the list is empty and device calls report failure.
using System.Collections.ObjectModel;

namespace HorizonDeviceConnector
{
    public class PortableDevice
    {
        public PortableDevice(string deviceId)
        {
            DeviceId = deviceId;
        }

        public string DeviceId { get; private set; }
    }

    public class PortableDeviceCollection : Collection<PortableDevice>
    {
    }

    public class DeviceHandler
    {
        public PortableDeviceCollection GetDeviceList()
        {
            return new PortableDeviceCollection();
        }

        public bool LoadDevice(string deviceId)
        {
            return false;
        }

        public bool MapDeviceDataDir(string appFolder, string dataFolder)
        {
            return false;
        }

        public bool DownLoadDataFile(string fileName, string destinationPath)
        {
            return false;
        }

        public bool DeleteFile()
        {
            return false;
        }

        public bool UploadDataFile(string filePath)
        {
            return false;
        }

        public bool UnloadDevice()
        {
            return false;
        }
    }
}
