/*
 * Binds this machine to a cloud account. The constructor reads the disk serial and seeds the
 * shared CloudAccessConf. ValidateCloudLicFile checks that saved config against the machine.
 * AuthenticateUser and AuthenticateClient look up server rows and verify scrypt hashes, leaving
 * CloudUserId, LicenseKey and the other fields set for later calls; the licence-list methods
 * return nothing until one of them has set a non-zero CloudUserId. CreateCloudUser fetches a fresh
 * key before hashing the password. MapClientToLic registers the machine's hash against a client
 * licence, and GenerateCloudAccessConfig writes the current field values to a file.
 */
using Newtonsoft.Json;
using Scrypt;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Management;
using System.Reflection;
using System.Windows;

namespace LanvoLor
{
    public class CloudAccessManager
    {
        /// <summary>
        /// Set only when an authentication method finds a matching hash. Zero means no
        /// authenticated account, and then GetDataBaseLicInfo and GetDataClientLicInfo return empty
        /// collections.
        /// </summary>
        private int CloudUserId = 0;
        string CloudUserName = "";
        HUtil Util = new HUtil();
        WebApiHandler WebFetch = new WebApiHandler("Horizon", 1, HorizonMainClass.UserInfo.MachineName);
        HardWareInfo DevInfo = new HardWareInfo();

        /// <summary>
        /// Filled at construction. Every client hash uses it, both when one is generated
        /// (MapClientToLic) and when one is checked (AuthenticateClient).
        /// </summary>
        string HardDiskSerial = "";
        string MacAddress = "";
        string LocalMachineName = Environment.MachineName;

        string ActivationDate = "";
        string ValidityFrom = "";
        string ValidityTo = "";

        /// <summary>
        /// Overwritten by ValidateCloudLicFile, GetNewCloudUserKey and AuthenticateUser. It is part
        /// of the password hash input, so it must hold the user's key before
        /// GeneratePasswordAuthString runs.
        /// </summary>
        string LicenseKey = "";
        string ClientAccessToken = "";

        public CloudAccessManager()
        {
            // Reads the hardware first, so HardDiskSerial is ready before any validation, hashing
            // or config writing.
            UpdateSystemVariables();
        }

        private void UpdateSystemVariables()
        {
            HardDiskSerial = DevInfo.GetHardSerial().Trim();
            // Fills only shared values that are still empty. Values already loaded are kept, so
            // ValidateCloudLicFile can compare them against this machine.
            if (HorizonMainClass.CloudAccessConf.HardDiskSerial == "")
                HorizonMainClass.CloudAccessConf.HardDiskSerial = HardDiskSerial;
            if (HorizonMainClass.CloudAccessConf.MacAddress == "")
                HorizonMainClass.CloudAccessConf.MacAddress = MacAddress;
        }

        public bool ValidateCloudLicFile()
        {
            bool IsValidated = true;

            // Any mismatch returns false at once. The licence key and token are copied from the
            // shared config only after both identifiers match.
            if (HorizonMainClass.CloudAccessConf.HardDiskSerial != HardDiskSerial)
            {
                return false;
            }
            if (HorizonMainClass.CloudAccessConf.MacAddress != MacAddress)
            {
                return false;
            }

            LicenseKey = HorizonMainClass.CloudAccessConf.LicenseKey;
            ClientAccessToken = HorizonMainClass.CloudAccessConf.ClientAccessToken;
            return IsValidated;
        }

        /// <summary>
        /// Hashes "key-LicenseKey-password", the same string AuthenticateUser later checks with
        /// ScryptEncoder.Compare. A stored hash verifies only while the user's key on the server
        /// equals the LicenseKey used here.
        /// </summary>
        private string GeneratePasswordAuthString(string Password)
        {
            string salt = string.Empty;
            string Key = string.Empty;
            ScryptEncoder encoder = new ScryptEncoder();
            Key = Horizon_Iris_GST_Connector.EncDecScrypt.strKey;
            salt = Key + "-" + LicenseKey + "-" + Password;
            return encoder.Encode(salt);
        }

        /// <summary>
        /// Hashes "key-HardDiskSerial". AuthenticateClient rebuilds this string on the current
        /// machine, so the hash verifies only on a machine reporting the same disk serial.
        /// </summary>
        private string GenerateClientAuthString()
        {
            string salt = string.Empty;
            string Key = string.Empty;
            ScryptEncoder encoder = new ScryptEncoder();
            Key = Horizon_Iris_GST_Connector.EncDecScrypt.strKey;
            salt = Key + "-" + HardDiskSerial;
            return encoder.Encode(salt);
        }

        /// <summary>
        /// Stores the UKey of the last row returned in LicenseKey. With no rows a message is shown;
        /// on an exception the error is logged. In both cases LicenseKey keeps its earlier value.
        /// </summary>
        private void GetNewCloudUserKey()
        {
            DataTable dt = new DataTable();
            string UKey = "";
            try
            {
                dt = Util.JSONToDataTableWithJSONNet(WebFetch.FetchService<string>("CloudAdmin_GetUserUniqueKey", "", "CloudAdmin"));
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        UKey = row["UKey"].ToString().Trim();
                        LicenseKey = UKey;
                    }
                }
                else
                    MessageBox.Show("Err Occured");
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

            }
        }

        public int AuthenticateUser(string UserName, string UserPassword)
        {
            // This local shadows the field and is returned. It stays 0 unless some row's hash
            // matches the password.
            int CloudUserId = 0;
            string Key = string.Empty;
            DataTable dt = new DataTable();
            ScryptEncoder encoder = new ScryptEncoder();
            int _CloudUserId = 0;
            string AuthString = "";
            Key = Horizon_Iris_GST_Connector.EncDecScrypt.strKey;
            try
            {
                // The name is stored in the field before the lookup, so it is kept even when login
                // fails.
                CloudUserName = UserName;
                dt = Util.JSONToDataTableWithJSONNet(WebFetch.FetchService<string>("CloudAdmin_GetUserAthenticity", "CloudUserName=" + CloudUserName, "CloudAdmin"));
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        AuthString = row["UserAuthString"].ToString().Trim();
                        // LicenseKey takes the row's UserKey whether or not the password then
                        // matches.
                        LicenseKey = row["UserKey"].ToString().Trim();
                        _CloudUserId = Convert.ToInt32(row["CloudUserId"].ToString().Trim());
                        // Each row is checked in turn. A match sets both the field and the return
                        // value, and a later non-matching row only shows a message without
                        // resetting them.
                        if (encoder.Compare(Key + "-" + LicenseKey + "-" + UserPassword, AuthString))
                        {
                            this.CloudUserId = _CloudUserId;
                            CloudUserId = this.CloudUserId;
                            HorizonMainClass.CloudAccessConf.CloudUserName = CloudUserName;
                        }
                        else
                        {
                            MessageBox.Show("Login Failed");
                        }
                    }
                }
                else
                    MessageBox.Show("User Not Found");
            }
            catch (Exception ex)
            {
                // Errors such as a non-numeric CloudUserId are logged, and the id found so far is
                // returned.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

            }
            return CloudUserId;
        }


        public int AuthenticateClient(string LicenseString)
        {
            // Shadows the field, as in AuthenticateUser, and is returned; it stays 0 unless a
            // row's hash matches this machine's disk serial.
            int CloudUserId = 0;
            string Key = string.Empty;
            DataTable dt = new DataTable();
            ScryptEncoder encoder = new ScryptEncoder();

            int _CloudUserId = 0;
            string AuthString = "";
            Key = Horizon_Iris_GST_Connector.EncDecScrypt.strKey;
            try
            {
                // The given licence string becomes the client token before the lookup, whatever
                // the outcome.
                ClientAccessToken = LicenseString;
                dt = Util.JSONToDataTableWithJSONNet(WebFetch.FetchService<string>("CloudAdmin_GetCloudUserID", "LicenseString=" + LicenseString, "CloudAdmin"));
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        AuthString = row["AuthString"].ToString().Trim();
                        row["UAccessKey"].ToString().Trim();
                        _CloudUserId = Convert.ToInt32(row["CloudUserId"].ToString().Trim());
                        if (encoder.Compare(Key + "-" + HardDiskSerial, AuthString))
                        {
                            this.CloudUserId = _CloudUserId;
                            CloudUserId = this.CloudUserId;
                        }
                        else
                        {
                            MessageBox.Show("Login Failed");
                        }
                    }
                }
                else
                    MessageBox.Show("User Not Found");
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);

            }
            return CloudUserId;
        }

        public string GetLocalMachineName()
        {
            return LocalMachineName;
        }

        public void GenerateCloudAccessConfig(string Path)
        {
            string ConfigFile = string.Empty;
            // Path is joined directly, so it needs a trailing separator: "C:\\Lic\\" gives
            // "C:\\Lic\\CloudAccessLicense.Config".
            ConfigFile = Path + "CloudAccessLicense.Config";
            String CloudAccessConfigString = "";
            CloudAccessConfigString = CloudAccessConfigString + "CloudUserName=" + CloudUserName + "\r\n";
            CloudAccessConfigString = CloudAccessConfigString + "HardDiskSerial=" + HardDiskSerial + "\r\n";
            CloudAccessConfigString = CloudAccessConfigString + "MacAddress=" + MacAddress + "\r\n";
            CloudAccessConfigString = CloudAccessConfigString + "LocalMachineName=" + LocalMachineName + "\r\n";
            CloudAccessConfigString = CloudAccessConfigString + "ActivationDate=" + ActivationDate + "\r\n";
            CloudAccessConfigString = CloudAccessConfigString + "ValidityFrom=" + ValidityFrom + "\r\n";
            CloudAccessConfigString = CloudAccessConfigString + "ValidityTo=" + ValidityTo + "\r\n";
            CloudAccessConfigString = CloudAccessConfigString + "LicenseKey=" + LicenseKey + "\r\n";
            CloudAccessConfigString = CloudAccessConfigString + "ClientAccessToken=" + ClientAccessToken + "\r\n";

            // An existing file is removed first, so the file is replaced rather than appended to.
            // Each value goes on its own "Name=value" CRLF line.
            if (File.Exists(ConfigFile))
            {
                File.Delete(ConfigFile);
            }



            if (!File.Exists(ConfigFile))
            {

                using (StreamWriter sw = File.CreateText(ConfigFile))
                {
                    sw.WriteLine(CloudAccessConfigString);
                    sw.Close();
                }
            }

        }

        public Boolean CreateCloudUser(string _CloudUserName, string UserPassword)
        {
            Boolean Flag = false;
            CloudUser CloudUserObj = new CloudUser();
            // The new key must be fetched before the password hash is built, because the hash
            // includes LicenseKey.
            GetNewCloudUserKey();
            CloudUserName = _CloudUserName;
            CloudUserObj.CloudUserName = CloudUserName;
            CloudUserObj.UserKey = LicenseKey;
            CloudUserObj.UserAuthString = GeneratePasswordAuthString(UserPassword);
            CloudUserObj.MachineName = LocalMachineName;
            CloudUserObj.SaveMode = "SAVE";
            try
            {
                // With an empty key nothing is saved and false is returned.
                if (CloudUserObj.UserKey != "")
                {
                    // The reply has its quotes replaced and is trimmed: a reply of "\"0\"" becomes
                    // "0", which raises the failure. That exception is logged and rethrown, so the
                    // caller gets an exception, not false.
                    if (WebFetch.SaveDataService<CloudUser>(CloudUserObj, "SaveCloudUser", "CloudAdmin").Replace('"', ' ').Trim() == "0")
                        throw new Exception("Transaction Failed");
                    Flag = true;
                }
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), "Method Name: " + MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                throw;
            }
            return Flag;
        }

        public ObservableCollection<DatabaseLicenseInfo> GetDataBaseLicInfo()
        {
            var result = new System.Collections.Generic.List<DatabaseLicenseInfo>();
            // Asks the server only when an account is authenticated; otherwise the collection is
            // empty.
            if (CloudUserId != 0)
                result = WebFetch.FetchService<System.Collections.Generic.List<DatabaseLicenseInfo>>("CloudAdmin_GetCloudDatabaseLicenseInfo", "CloudUserId=" + CloudUserId, "CloudAdmin");
            return new ObservableCollection<DatabaseLicenseInfo>(result);
        }

        public ObservableCollection<ClientAccessLicenseInfo> GetDataClientLicInfo()
        {
            var result = new System.Collections.Generic.List<ClientAccessLicenseInfo>();
            // Same rule as GetDataBaseLicInfo: no request while CloudUserId is 0.
            if (CloudUserId != 0)
                result = WebFetch.FetchService<System.Collections.Generic.List<ClientAccessLicenseInfo>>("CloudAdmin_GetCloudClientAccessLicenseInfo", "CloudUserId=" + CloudUserId, "CloudAdmin");
            return new ObservableCollection<ClientAccessLicenseInfo>(result);
        }

        public Boolean MapClientToLic(ClientAccessLicenseInfo ClientLicInf)
        {
            Boolean Flag = false;
            Activation_CloudClientAccessActivation CloudClientObj = new Activation_CloudClientAccessActivation();
            CloudClientObj.CloudClientLicId = ClientLicInf.CloudClientLicId;
            // Sends this machine's disk-serial hash, which AuthenticateClient later verifies on
            // the same machine.
            CloudClientObj.AuthString = GenerateClientAuthString();
            CloudClientObj.HardDiskSerial = HardDiskSerial;
            CloudClientObj.MacAddress = MacAddress;
            CloudClientObj.LocalMachineName = LocalMachineName;
            try
            {
                if (WebFetch.SaveDataService<Activation_CloudClientAccessActivation>(CloudClientObj, "Activation_CloudClientAccessActivation", "CloudAdmin").Replace('"', ' ').Trim() == "0")
                    throw new Exception("Transaction Failed");
                Flag = true;
                // Runs only after a successful save. It stores the licence string in both the
                // field and the shared config, where GenerateCloudAccessConfig and
                // ValidateCloudLicFile pick it up.
                ClientAccessToken = ClientLicInf.LicenseString;
                HorizonMainClass.CloudAccessConf.ClientAccessToken = ClientAccessToken;
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), "Method Name: " + MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                throw;
            }
            return Flag;
        }

    }



}
