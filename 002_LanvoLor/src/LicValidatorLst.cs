/*
 * Holds one customer row as 21 string properties and builds it from one CSV line. Each property
 * has a backing field that starts as an empty string, and each setter raises PropertyChanged with
 * the property's own name, so views bound to a record refresh when a value changes. FromCsv splits
 * the line with a quote-aware parser and copies the columns by position, from column 0 into
 * FIRM_NAME through column 20 into UPDATEFlag18. The order of columns in the file must therefore
 * match this fixed order, and the name strings passed to OnPropertyChanged must match the property
 * names for bindings to work.
 */
using Microsoft.VisualBasic.FileIO;
using System.ComponentModel;
using System.IO;

namespace LanvoLor
{
    public class LicValidatorLst : INotifyPropertyChanged
    {
        /// <summary>
        /// Every backing field starts as string.Empty, so a record made with the plain constructor
        /// has no null text until a setter assigns one.
        /// </summary>
        private string _FIRM_NAME = string.Empty;
        /// <summary>
        /// The setter raises the change even when the new value equals the old one.
        /// </summary>
        public string FIRM_NAME { get { return _FIRM_NAME; } set { _FIRM_NAME = value; OnPropertyChanged("FIRM_NAME"); } }

        private string _LICENSE_DETAILS = string.Empty;
        public string LICENSE_DETAILS { get { return _LICENSE_DETAILS; } set { _LICENSE_DETAILS = value; OnPropertyChanged("LICENSE_DETAILS"); } }

        private string _LICENSE_USED = string.Empty;
        public string LICENSE_USED { get { return _LICENSE_USED; } set { _LICENSE_USED = value; OnPropertyChanged("LICENSE_USED"); } }

        private string _LAND_PHONE = string.Empty;
        public string LAND_PHONE { get { return _LAND_PHONE; } set { _LAND_PHONE = value; OnPropertyChanged("LAND_PHONE"); } }

        private string _Registered_Mobile = string.Empty;
        public string Registered_Mobile { get { return _Registered_Mobile; } set { _Registered_Mobile = value; OnPropertyChanged("Registered_Mobile"); } }

        private string _CONTACT_PERSON_NAME = string.Empty;
        public string CONTACT_PERSON_NAME { get { return _CONTACT_PERSON_NAME; } set { _CONTACT_PERSON_NAME = value; OnPropertyChanged("CONTACT_PERSON_NAME"); } }

        private string _CONTACT_PERSON_MOB_NO = string.Empty;
        public string CONTACT_PERSON_MOB_NO { get { return _CONTACT_PERSON_MOB_NO; } set { _CONTACT_PERSON_MOB_NO = value; OnPropertyChanged("CONTACT_PERSON_MOB_NO"); } }

        private string _CUSTOMER_CATEGORY = string.Empty;
        public string CUSTOMER_CATEGORY { get { return _CUSTOMER_CATEGORY; } set { _CUSTOMER_CATEGORY = value; OnPropertyChanged("CUSTOMER_CATEGORY"); } }

        private string _ADDRESS = string.Empty;
        public string ADDRESS { get { return _ADDRESS; } set { _ADDRESS = value; OnPropertyChanged("ADDRESS"); } }

        private string _BILLING_ADDRESS_CITY = string.Empty;
        public string BILLING_ADDRESS_CITY { get { return _BILLING_ADDRESS_CITY; } set { _BILLING_ADDRESS_CITY = value; OnPropertyChanged("BILLING_ADDRESS_CITY"); } }

        private string _DISTRICT = string.Empty;
        public string DISTRICT { get { return _DISTRICT; } set { _DISTRICT = value; OnPropertyChanged("DISTRICT"); } }

        private string _STATUS = string.Empty;
        public string STATUS { get { return _STATUS; } set { _STATUS = value; OnPropertyChanged("STATUS"); } }

        private string _EMAIL = string.Empty;
        public string EMAIL { get { return _EMAIL; } set { _EMAIL = value; OnPropertyChanged("EMAIL"); } }

        private string _WINDOWS_EDITION = string.Empty;
        public string WINDOWS_EDITION { get { return _WINDOWS_EDITION; } set { _WINDOWS_EDITION = value; OnPropertyChanged("WINDOWS_EDITION"); } }

        private string _INSTALLED_DATE = string.Empty;
        public string INSTALLED_DATE { get { return _INSTALLED_DATE; } set { _INSTALLED_DATE = value; OnPropertyChanged("INSTALLED_DATE"); } }

        private string _MOBILE_APP_STATUS = string.Empty;
        public string MOBILE_APP_STATUS { get { return _MOBILE_APP_STATUS; } set { _MOBILE_APP_STATUS = value; OnPropertyChanged("MOBILE_APP_STATUS"); } }

        private string _UPDATION_DATE = string.Empty;
        public string UPDATION_DATE { get { return _UPDATION_DATE; } set { _UPDATION_DATE = value; OnPropertyChanged("UPDATION_DATE"); } }

        private string _GST_UPDATION = string.Empty;
        public string GST_UPDATION { get { return _GST_UPDATION; } set { _GST_UPDATION = value; OnPropertyChanged("GST_UPDATION"); } }

        private string _GSTIN_ = string.Empty;
        public string GSTIN_ { get { return _GSTIN_; } set { _GSTIN_ = value; OnPropertyChanged("GSTIN_"); } }

        private string _UPDATEFlag = string.Empty;
        public string UPDATEFlag { get { return _UPDATEFlag; } set { _UPDATEFlag = value; OnPropertyChanged("UPDATEFlag"); } }

        private string _UPDATEFlag18 = string.Empty;
        public string UPDATEFlag18 { get { return _UPDATEFlag18; } set { _UPDATEFlag18 = value; OnPropertyChanged("UPDATEFlag18"); } }

        public static LicValidatorLst FromCsv(string csvLine)
        {
            // The parser reads only this one line, so each record must fit on a single line of the
            // file.
            TextFieldParser parser = new TextFieldParser(new StringReader(csvLine));
            // With quoted fields enabled, a field such as "Acme, Ltd" is kept as one value, Acme,
            // Ltd, without its quotes, instead of being cut at the comma.
            parser.HasFieldsEnclosedInQuotes = true;
            parser.SetDelimiters(",");
            // ReadFields returns the fields in column order; an unbalanced quote makes it throw
            // MalformedLineException.
            string[] values = parser.ReadFields();
            // Columns map by index: a line with fewer than 21 fields throws
            // IndexOutOfRangeException here, and any columns past index 20 are ignored. The
            // initializer goes through the setters, but the new object has no subscribers yet, so
            // nothing is notified.
            LicValidatorLst lst = new LicValidatorLst()
            {
                FIRM_NAME = values[0],
                LICENSE_DETAILS = values[1],
                LICENSE_USED = values[2],
                LAND_PHONE = values[3],
                Registered_Mobile = values[4],
                CONTACT_PERSON_NAME = values[5],
                CONTACT_PERSON_MOB_NO = values[6],
                CUSTOMER_CATEGORY = values[7],
                ADDRESS = values[8],
                BILLING_ADDRESS_CITY = values[9],
                DISTRICT = values[10],
                STATUS = values[11],
                EMAIL = values[12],
                WINDOWS_EDITION = values[13],
                INSTALLED_DATE = values[14],
                MOBILE_APP_STATUS = values[15],
                UPDATION_DATE = values[16],
                GST_UPDATION = values[17],
                GSTIN_ = values[18],
                UPDATEFlag = values[19],
                UPDATEFlag18 = values[20]

            };
            return lst;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called by every setter with the name of the property that changed; does nothing when no
        /// handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            // Taking a local copy keeps the null check and the call on the same delegate even if a
            // handler is removed in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
