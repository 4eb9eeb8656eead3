using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Newtonsoft.Json;

namespace LanvoLor
{
    /// <summary>
    /// Backs the console's approval screen: the registrations waiting on the console, the one
    /// picked with its sync rules, and the approval sent back with the registration.
    /// </summary>
    public class ConsoleRegistrationApproval : INotifyPropertyChanged
    {
        ConsoleSync Sync = new ConsoleSync();
        HUtil Util = new HUtil();
        cnsGetRegistrationDetailType _Registration = new cnsGetRegistrationDetailType();
        DataTable _SyncRules = new DataTable();

        public ConsoleRegistrationApproval()
        {
            ConsoleUsers = new NameIdListObjList(Sync.GetInv_Name_Id_List("ConsoleRegistration"));
        }

        public NameIdListObjList ConsoleUsers { get; private set; }
        public int RegistrationId { get; set; }
        public cnsGetRegistrationDetailType Registration { get { return _Registration; } set { _Registration = value; OnPropertyChanged("Registration"); } }
        public DataTable SyncRules { get { return _SyncRules; } set { _SyncRules = value; OnPropertyChanged("SyncRules"); } }

        /// <summary>
        /// Loads the picked registration and the sync rules of its e-mail.
        /// </summary>
        public void LoadData()
        {
            List<cnsGetRegistrationDetailType> Det = JsonConvert.DeserializeObject<List<cnsGetRegistrationDetailType>>(Util.DataTableToJSONWithJSONNet(Sync.cnsGetRegistrationDetail(RegistrationId)));
            if (Det != null && Det.Count > 0)
            {
                Registration = Det[0];
                SyncRules = Sync.cnsGetSyncRuleforSync(Registration.Email);
            }
        }

        /// <summary>
        /// Sends the registration back with its approval flag as an update. "0" is a refusal.
        /// </summary>
        public void SaveData()
        {
            if (Registration.RegistrationId == 0)
                return;
            Registration.SaveMode = "UPDATE";
            WebApiHandler ConsoleWebFetch = new WebApiHandler(Sync.DbName, HorizonMainClass.UserInfo.UserId, HorizonMainClass.UserInfo.MachineName);
            if (ConsoleWebFetch.SaveDataService<cnsGetRegistrationDetailType>(Registration, "cnsSaveRegistration", "SaveData").Replace('"', ' ').Trim() == "0")
                throw new System.Exception("Transaction Failed");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
