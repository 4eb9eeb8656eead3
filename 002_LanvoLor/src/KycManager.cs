/*
 * Keeps a list of customer records read from a CSV file and finds one record by text search.
 * loadData replaces the whole list, and SearchList then picks the first record whose email, or
 * registered mobile when SearchByPhone is set, contains SearchString, and stores it in
 * SelectedCust. Every property setter raises PropertyChanged so bound views refresh.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;

namespace LanvoLor
{
    public class KycManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts empty, so SearchList called before loadData finds nothing and returns false.
        /// </summary>
        List<LicValidatorLst> _KYCList = new List<LicValidatorLst>();
        public List<LicValidatorLst> KYCList { get { return _KYCList; } set { _KYCList = value; OnPropertyChanged("KYCList"); } }

        LicValidatorLst _SelectedCust = new LicValidatorLst();

        bool _SearchByPhone = false;
        public bool SearchByPhone { get { return _SearchByPhone; } set { _SearchByPhone = value; OnPropertyChanged("SearchByPhone"); } }

        string _SearchString = string.Empty;
        public string SearchString { get { return _SearchString; } set { _SearchString = value; OnPropertyChanged("SearchString"); } }

        public LicValidatorLst SelectedCust { get { return _SelectedCust; } set { _SelectedCust = value; OnPropertyChanged("SelectedCust"); } }

        public void loadData(string FilePath)
        {
            // Skip(1) drops the header row and each later line becomes one record through FromCsv;
            // assigning the new list raises the KYCList change once.
            KYCList = File.ReadAllLines(FilePath).Skip(1).Select(v => LicValidatorLst.FromCsv(v)).ToList();
        }

        public bool SearchList()
        {
            if (SearchString != string.Empty)
            {
                if (!SearchByPhone)
                {
                    // Both sides are upper-cased, so the match ignores case and finds the text
                    // anywhere in the value: searching "ab" matches "xAByz@mail"; the first match
                    // in file order wins.
                    LicValidatorLst _lstChld = this.KYCList.Where(cus => cus.EMAIL.ToUpper().Contains(SearchString.ToUpper())).FirstOrDefault();
                    if (_lstChld != null)
                    {
                        SelectedCust = _lstChld;
                        return true;
                    }
                }
                else
                {
                    LicValidatorLst _lstChld = this.KYCList.Where(cus => cus.Registered_Mobile.ToUpper().Contains(SearchString.ToUpper())).FirstOrDefault();
                    if (_lstChld != null)
                    {
                        SelectedCust = _lstChld;
                        return true;
                    }
                }
            }
            // Reached for an empty search string or no match; SelectedCust then keeps its earlier
            // value.
            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
