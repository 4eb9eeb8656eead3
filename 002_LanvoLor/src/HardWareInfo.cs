/*
 * Reads machine identifiers through Windows WMI queries. GetHardSerial finds the disk index of the
 * running OS in its Name, then follows that Win32_DiskDrive to the serial of its related
 * Win32_PhysicalMedia. GetMACAddress picks the IP-enabled adapter with the lowest
 * IPConnectionMetric and looks up its MAC again by that adapter's description. Errors in the disk
 * lookup are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Reflection;

namespace LanvoLor
{
    public class HardWareInfo
    {
        HUtil Util = new HUtil();
        /// <summary>
        /// Filled by HardDriveSerialNumber. It is a field, so entries accumulate if that method
        /// runs more than once.
        /// </summary>
        List<HardDrive> hdCollection = new List<HardDrive>();


        public String GetHardSerial()
        {

            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_OperatingSystem");
            string PhysHardDisk = "";
            string volumeSerial = "";
            try
            {
                foreach (ManagementObject wmi_HD in searcher.Get())
                {
                    PhysHardDisk = wmi_HD["Name"].ToString();

                }
                int HDIndex;
                short HDNumber;
                // Adding 8, the length of "Harddisk", lands on the character after it. A Name
                // containing "Harddisk0" gives HDNumber 0. Only that one character is read.
                HDIndex = PhysHardDisk.IndexOf("Harddisk") + 8;
                HDNumber = Convert.ToInt16(PhysHardDisk.Substring(HDIndex, 1));

                searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE Index=" + HDNumber);
                foreach (ManagementObject wmi_HD in searcher.Get())
                {
                    foreach (ManagementObject managementObject in wmi_HD.GetRelated("Win32_PhysicalMedia"))
                    {
                        // If the disk has several related media entries, the serial of the last
                        // one is kept.
                        volumeSerial = ((string)managementObject["SerialNumber"]).Trim();
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with the flag false, and whatever serial was found so far
                // is returned, empty if none.
                Util.ErrLogger(ex.Message.ToString(), MethodBase.GetCurrentMethod().Name + ":", false);
            }
            return volumeSerial;
        }

        public String GetMACAddress()
        {
            string mac = string.Empty;
            string macAndDescription = GetMacAndDescription();
            // The text after the first ';' is the adapter description. MAC addresses contain no
            // ';', so the split falls on the separator. With no adapters the combined string is
            // just ";", the description is "", and the lookup returns null.
            return GetMacByDescription(macAndDescription.Substring(macAndDescription.IndexOf(';') + 1));
        }


        void HardDriveSerialNumber()
        {
            // Query for model and interface type of each disk
            ManagementObjectSearcher diskDrives = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");

            // Builds one entry per disk, holding its model and interface type.
            foreach (ManagementObject drive in diskDrives.Get())
            {
                HardDrive hd = new HardDrive();
                hd.Model = drive["Model"].ToString();
                hd.Type = drive["InterfaceType"].ToString();
                hdCollection.Add(hd);
            }

            ManagementObjectSearcher physicalMedia = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");

            int i = 0;
            // Serials are paired with disks by enumeration position: the i-th physical media entry
            // updates the i-th disk entry. If there are more media entries than disks, the indexer
            // throws.
            foreach (ManagementObject drive in physicalMedia.Get())
            {
                // Get corresponding HardDrive object to add serial number to it
                HardDrive hd = hdCollection[i];

                // There may not be any serial number at all
                if (drive["SerialNumber"] == null)
                    hd.SerialNo = "None";
                else
                    hd.SerialNo = drive["SerialNumber"].ToString();

                i++;
            }
        }

        private String GetMacAndDescription()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration where IPEnabled=true");
            var mos = searcher.Get().Cast<ManagementObject>();
            // Adapters are sorted by IPConnectionMetric ascending. The first one's MAC, stored in
            // downloadSpeed, is joined with its description by ';'.
            string downloadSpeed = mos.OrderBy(o => o["IPConnectionMetric"]).Select(o => o["MACAddress"].ToString()).FirstOrDefault();
            string strAdapter = mos.OrderBy(o => o["IPConnectionMetric"]).Select(o => o["Description"].ToString()).FirstOrDefault();

            return downloadSpeed + ";" + strAdapter;
        }

        private String GetMacByDescription(string description)
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration where IPEnabled=true");
            var mos = searcher.Get().Cast<ManagementObject>();
            // Returns the MAC of the first IP-enabled adapter whose description matches exactly,
            // or null if none does.
            return mos.Where(o => o["Description"].ToString() == description).Select(o => o["MACAddress"].ToString()).FirstOrDefault();
        }

    }

    /// <summary>
    /// Holds one disk's model, interface type and serial as filled by HardDriveSerialNumber. The
    /// serial is "None" when WMI reports none.
    /// </summary>
    class HardDrive
    {
        private string model = null;
        private string type = null;
        private string serialNo = null;

        public string Model
        {
            get { return model; }
            set { model = value; }
        }
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        public string SerialNo
        {
            get { return serialNo; }
            set { serialNo = value; }
        }
    }
}
