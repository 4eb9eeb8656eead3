/*
 * Decides whether the software is licensed. It does this by matching a line of the LIC file in
 * AppPath against a scrypt hash of a fixed message joined by a hyphen to this machine's hardware
 * serial. When the file is absent, CheckLic first opens the KYC dialog, then validates only if the
 * file exists afterwards.
 */
using System.Data.OleDb;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows;
using Scrypt;

namespace LanvoLor
{
    public class LocalLicValidation
    {
      
        public bool CheckLic()
        {
            string AppFilePath =  HorizonMainClass.SftInfo.AppPath + "\\LIC";
            
            if (! File.Exists(AppFilePath))
            {
                KYCValidation KYC = new KYCValidation();
                // ShowDialog blocks until the dialog closes, so the existence check below sees any
                // LIC file created in the meantime.
                KYC.ShowDialog();
            }

            // The && skips ValidateLicFile entirely when the file is still missing.
            return File.Exists(AppFilePath) && ValidateLicFile();
        }
        private bool ValidateLicFile()
        {
            string newMessage = string.Empty;
            string HardSerial = string.Empty;

            newMessage = "<LICENSE_SECRET>";
            HardWareInfo HWI = new HardWareInfo();
            ScryptEncoder encode = new ScryptEncoder();
            HardSerial = HWI.GetHardSerial().Trim();
            
            try
            {
                string AppFilePath = string.Empty;
                AppFilePath =  HorizonMainClass.SftInfo.AppPath + "\\LIC";
                if (File.Exists(AppFilePath))
                {
                   
                    using (StreamReader sr = File.OpenText(AppFilePath))
                    {
                        string s = "";
                        while ((s = sr.ReadLine()) != null)
                        {
                            // Each line is compared as a scrypt hash, and the first match returns
                            // true. For example, serial ABC123 is checked as the message followed
                            // by "-ABC123".
                            if(encode.Compare(newMessage + "-"+HardSerial, s) == true)
                            {
                                return true;
                            }
                        }
                    }
                    
                }
                
            }
            catch (System.Exception)
            {
              
            }

            // Reached when no line matches, when the file is gone, or when reading or comparing
            // threw, since the catch above swallows every exception.
            return false;
        }
    }
}
