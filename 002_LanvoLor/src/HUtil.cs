using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace LanvoLor
{
    public class HUtil
    {
        /// <summary>
        /// Spells a whole amount in words on the Indian scale (crore, lakh, thousand, hundred).
        /// </summary>
        public string TOWORDS(double Nvalue)
        {
            String[] strones = new string[100];
            strones[1] = "One"; strones[2] = "Two"; strones[3] = "Three"; strones[4] = "Four";
            strones[5] = "Five"; strones[6] = "Six"; strones[7] = "Seven";
            strones[8] = "Eight"; strones[9] = "Nine"; strones[10] = "Ten";
            strones[11] = "Eleven"; strones[12] = "Twelve"; strones[13] = "Thirteen";
            strones[14] = "Fourteen"; strones[15] = "Fifteen"; strones[16] = "Sixteen";
            strones[17] = "Seventeen"; strones[18] = "Eighteen"; strones[19] = "Ninteen";
            strones[20] = "Twenty"; strones[30] = "Thirty"; strones[40] = "Fourty";
            strones[50] = "Fifty"; strones[60] = "Sixty"; strones[70] = "Seventy";
            strones[80] = "Eighty"; strones[90] = "Ninety";

            // The word after a group by the digits left with it: thousands, lakhs, crores.
            String[] Scale = { "", "", "", "", " thousand ", " thousand ", " Lakh ", " lakh ", " crore ", " crore " };

            int length = 0;
            string num = null;
            string word = "";
            string groups = "";
            int hundredNo = 0;
            string hundreds = "";
            int GroupNo = 0;

            length = Nvalue.ToString().Length;
            num = Nvalue.ToString();

            int completed = 1;
            // Each pass takes the leading group off num; only the one- and two-digit cases end it.
            while (completed == 1)
            {
                if (num == "0")
                {
                    length = 0;
                    completed = 2;
                }

                switch (length)
                {
                    case 1:
                        word = word + strones[System.Convert.ToInt32(num)];
                        completed = 2;
                        break;
                    case 2:
                        word = word + TwoDigitWords(strones, num);
                        completed = 2;
                        break;
                    case 3:
                        hundredNo = System.Convert.ToInt32(num.Substring(0, 1));
                        hundreds = strones[hundredNo];
                        num = num.Substring(1, num.Length - 1);
                        length = num.Length;
                        if (hundredNo > 0)
                        {
                            hundreds = hundreds + " hundred " + (System.Convert.ToInt32(num) > 0 ? " and " : "");
                        }
                        else
                        {
                            hundreds = "and";
                        }
                        break;
                    case 4:
                    case 6:
                    case 8:
                        // One digit of thousands, lakhs or crores.
                        GroupNo = System.Convert.ToInt32(num.Substring(0, 1));
                        if (GroupNo > 0)
                        {
                            groups = groups + strones[GroupNo] + Scale[length];
                        }
                        num = num.Substring(1, num.Length - 1);
                        length = num.Length;
                        break;
                    case 5:
                    case 7:
                    case 9:
                        // Two digits of thousands, lakhs or crores (23 in 23456).
                        GroupNo = System.Convert.ToInt32(num.Substring(0, 2));
                        if (GroupNo > 0)
                        {
                            groups = groups + TwoDigitWords(strones, num.Substring(0, 2)) + Scale[length];
                        }
                        num = num.Substring(2, num.Length - 2);
                        length = num.Length;
                        break;
                    default:
                        // Ten or more digits: all but the last seven are the crore count, spelled
                        // by this method, and the seven left go to case 7.
                        if (length > 9)
                        {
                            groups = groups + TOWORDS(System.Convert.ToDouble(num.Substring(0, length - 7))).Replace(" Only.", "") + " crore ";
                            num = num.Substring(length - 7, 7);
                            length = num.Length;
                        }
                        break;
                }
            }
            return groups + hundreds + " " + word + " Only.";
        }

        /// <summary>
        /// Up to twenty a number's own name, else its tens and units ("Fourty Five").
        /// </summary>
        private string TwoDigitWords(string[] strones, string Digits)
        {
            int No = System.Convert.ToInt32(Digits);
            return No <= 20 ? strones[No] : strones[No / 10 * 10] + " " + strones[No % 10];
        }

        /// <summary>
        /// Returns the chosen file path, or an empty string when the dialog is cancelled.
        /// </summary>
        public string OpenDialog(string Extension, string FilterString)
        {
            string openeddatabasename = string.Empty;
            Microsoft.Win32.OpenFileDialog objFileOpen = new Microsoft.Win32.OpenFileDialog();
            objFileOpen.DefaultExt = Extension;
            objFileOpen.Filter = FilterString;
            if (objFileOpen.ShowDialog() == true)
            {
                openeddatabasename = objFileOpen.FileName;
            }
            return openeddatabasename;
        }

        /// <summary>
        /// The search form of a name: upper case, letters and digits only ("ab-1.c" gives "AB1C").
        /// </summary>
        public string Listname(string FullName)
        {
            char EachChar;
            string AppliNameList = string.Empty;
            if (FullName != "")
            {
                for (int j = 0; j <= FullName.Length - 1; j++)
                {
                    EachChar = Convert.ToChar(FullName.Substring(j, 1).ToUpper());
                    if (char.IsLetterOrDigit(EachChar))
                    {
                        AppliNameList = AppliNameList + Convert.ToString(EachChar);
                    }
                }
            }
            return AppliNameList;
        }

        /// <summary>
        /// FULLRIGHTS and ADDMODIFY allow everything; ADDVIEW refuses only UPDATE and DELETE.
        /// </summary>
        public bool ValidateRights(string UserRight, string Action)
        {
            //FullRights,AddModify,AddView,None
            bool RetVal = false;
            if (UserRight == "FULLRIGHTS" || UserRight == "ADDMODIFY")
            {
                RetVal = true;
            }
            else if (UserRight == "ADDVIEW")
            {
                RetVal = !(Action.ToUpper() == "UPDATE" || Action.ToUpper() == "DELETE");
            }
            return RetVal;
        }

        /// <summary>
        /// A voucher date is valid inside the open financial year: from its first day to the day
        /// before the same date a year later.
        /// </summary>
        public bool ValidateInputDate(DateTime InputDate, DateTime FinYearBegining)
        {
            return InputDate.Date >= FinYearBegining.Date && InputDate.Date < FinYearBegining.Date.AddYears(1);
        }

        public string Removecomma(string Value)
        {
            return Value.Replace(",", "");
        }

        /// <summary>
        /// Reads the Config.INI the installer writes in the program folder (key=value lines; a line
        /// without '=' is a comment) into SftInfo, and the program's Version.INI into VerInfo.
        /// </summary>
        public void readconfig()
        {
            try
            {
                SoftwareInfo Sft = HorizonMainClass.SftInfo;
                Sft.HalfPageLineCount = 0;
                Sft.FullPageLineCount = 0;
                // The program folder, ending in a separator: the screens add file names to it. The
                // updater (004), run from its own folder, is told the program folder in ApplicationPath.
                Sft.AppPath = (HorizonMainClass.ApplicationPath != "" ? HorizonMainClass.ApplicationPath : AppDomain.CurrentDomain.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

                using (StreamReader strRead = File.OpenText(Sft.AppPath + "Config.INI"))
                {
                    string strReadLine = "";
                    while ((strReadLine = strRead.ReadLine()) != null)
                    {
                        int k = strReadLine.IndexOf('=');
                        if (k == -1)
                        {
                            continue;
                        }
                        string Value = strReadLine.Substring(k + 1).Trim();
                        switch (strReadLine.Substring(0, k).Trim().ToUpper())
                        {
                            case "SERVERNAME": Sft.ServerName = Value; break;
                            case "BACKUPPATH": Sft.BackupPath = Value; break;
                            case "LOGO": Sft.LogoPath = Value; break;
                            case "DBNAME": Sft.DBName = Value; break;
                            case "POS": Sft.Pos = Value; break;
                            case "TOUCHSCREEN": Sft.TouchScreen = Value; break;
                            case "AUTOLOADCOMPANY": Sft.AUTOLOADCOMPANY = Value; break;
                            case "HALFPAGELINECOUNT": Sft.HalfPageLineCount = Convert.ToInt32(Value); break;
                            case "FULLPAGELINECOUNT": Sft.FullPageLineCount = Convert.ToInt32(Value); break;
                            case "ISSERVER": Sft.IsServer = Convert.ToBoolean(Value); break;
                            case "ISLITE": Sft.IsLite = Convert.ToBoolean(Value); break;
                            case "CONNECTIONTIMEOUT": Sft.ConnectionTimeout = Convert.ToInt32(Value); break;
                            case "VASURL": Sft.VASUrl = Value; break;
                            case "REMOTELOGIN": Sft.RemoteLogin = Value; break;
                            case "REMOTERESOURCEURL": Sft.RemoteResourceURL = Value; break;
                            case "INNOVITIURL": Sft.InnovitiURL = Value; break;
                            case "INNOVITILEDGERNAME": Sft.InnovitiLedgerName = Value; break;
                            case "UPDATEURL": HorizonMainClass.AppConf.UpdateURL = Value; break;
                            case "EMAILSENDERHOST": HorizonMainClass.AppConf.EmailSenderHost = Value; break;
                            case "EMAILSENDERPORT": HorizonMainClass.AppConf.EmailSenderPort = Value; break;
                            case "EMAILSENDERENABLESSL": HorizonMainClass.AppConf.EmailSenderEnableSSl = Value; break;
                            case "EMAILSENDERID": HorizonMainClass.AppConf.EmailSenderId = Value; break;
                            case "EMAILSENDERPWD": HorizonMainClass.AppConf.EmailSenderPwd = Value; break;
                            case "SUPPORTEMAIL": HorizonMainClass.AppConf.SupportEmail = Value; break;
                            case "SMSURL": HorizonMainClass.SMSConf.Url = Value; break;
                        }
                    }
                }
                HorizonMainClass.VerInfo = ReadVersionFile(Sft.AppPath);
            }
            catch (System.Exception ex)
            {
                // A missing file or a count that is not a number stops the reading there; the
                // settings read before keep their values.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reads VERSION, RELEASEDATE and UPDATEURL from Path + "Version.INI"; with no file the
        /// version is "0.0".
        /// </summary>
        public VersionInfo ReadVersionFile(string Path)
        {
            VersionInfo VerInfo = new VersionInfo();
            try
            {
                string txtFile = Path + "Version.INI";
                if (File.Exists(txtFile))
                {
                    using (StreamReader sr = File.OpenText(txtFile))
                    {
                        string s = "";
                        while ((s = sr.ReadLine()) != null)
                        {
                            s = s.ToUpper();
                            int j = s.IndexOf('=');
                            if (j == -1)
                            {
                                continue;
                            }
                            if (s.IndexOf("VERSION") != -1)
                            {
                                VerInfo.Version = s.Substring(j + 1).Trim();
                            }
                            if (s.IndexOf("RELEASEDATE") != -1)
                            {
                                VerInfo.ReleaseDate = s.Substring(j + 1).Trim();
                            }
                            if (s.IndexOf("UPDATEURL") != -1)
                            {
                                VerInfo.UpdateUrl = s.Substring(j + 1).Trim();
                            }
                        }
                    }
                }
                else
                    VerInfo.Version = "0.0";
            }
            catch (Exception Ex)
            {
                ErrLogger(Ex.Message, "ReadVersionFile", true);
            }
            return VerInfo;
        }

        /// <summary>
        /// Adds one parameter per public property of DataStr, "@" plus its name, its SQL type taken
        /// from its value; a null, or a date before SQL Server's 1753, goes as DBNull. 002's SaveData
        /// and 005's sales import send their DataStructs classes this way.
        /// </summary>
        public void AddPropertyParameters(object DataStr, System.Data.SqlClient.SqlCommand StructToCommand)
        {
            foreach (PropertyInfo prop in DataStr.GetType().GetProperties())
            {
                object value = prop.GetValue(DataStr, null);
                StructToCommand.Parameters.AddWithValue("@" + prop.Name.Trim(), value == null || value is DateTime && (DateTime)value < System.Data.SqlTypes.SqlDateTime.MinValue.Value ? DBNull.Value : value);
            }
        }

        /// <summary>
        /// Adds one line to HErrorLog.txt in the program folder. IsError marks a fault (announced
        /// when RaiseMsgOnError is set); false is a plain progress note.
        /// </summary>
        public void ErrLogger(string ErrorTxt, string ErrorSource, bool IsError = true)
        {
            string Fpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HErrorLog.txt");
            string logdata = "Date :" + System.Convert.ToString(DateTime.Now) + " || " + (IsError ? "Error" : "Info") + " Source :" + ErrorSource + " || Message :" + ErrorTxt;
            using (StreamWriter sw = File.AppendText(Fpath))
            {
                sw.WriteLine(logdata);
            }
            if (IsError && HorizonMainClass.RaiseMsgOnError)
            {
                MessageBox.Show("Software Exception Logged");
            }
        }

        /// <summary>
        /// One column per public property (Nullable unwrapped), one row per item.
        /// </summary>
        public DataTable ToDataTable<T>(IEnumerable<T> l_oItems)
        {
            DataTable _oTable = new DataTable(typeof(T).Name);
            PropertyInfo[] _oProperties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo _oProperty in _oProperties)
            {
                _oTable.Columns.Add(_oProperty.Name, Nullable.GetUnderlyingType(_oProperty.PropertyType) ?? _oProperty.PropertyType);
            }
            foreach (T _oItem in l_oItems)
            {
                object[] _oValues = new object[_oProperties.Length];
                for (int i = 0; i < _oProperties.Length; i++)
                {
                    _oValues[i] = _oProperties[i].GetValue(_oItem, null) ?? DBNull.Value;
                }
                _oTable.Rows.Add(_oValues);
            }
            return _oTable;
        }

        public string DataTableToJSONWithJSONNet(DataTable Table)
        {
            return JsonConvert.SerializeObject(Table);
        }

        public DataTable JSONToDataTableWithJSONNet(string Json)
        {
            return JsonConvert.DeserializeObject<DataTable>(Json);
        }

        /// <summary>
        /// Saves an object as JSON (the screens' remembered defaults).
        /// </summary>
        public void CreateJSONFromGenericObject(object Data, string FilePath)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }

        /// <summary>
        /// Reads an object saved by CreateJSONFromGenericObject; with no file, a new one.
        /// </summary>
        public T ReadJSONObjectFromFile<T>(string FilePath) where T : new()
        {
            if (!File.Exists(FilePath))
            {
                return new T();
            }
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(FilePath));
        }

        /// <summary>
        /// Copies a table into a disconnected client-side recordset, the form the Excel export takes.
        /// </summary>
        public ADODB.Recordset ConvertToRecordset(DataTable inTable)
        {
            ADODB.Recordset result = new ADODB.Recordset();
            result.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
            ADODB.Fields resultFields = result.Fields;
            DataColumnCollection columns = inTable.Columns;

            foreach (DataColumn column in columns)
                resultFields.Append(column.ColumnName, TranslateType(column.DataType), column.MaxLength,
                    ADODB.FieldAttributeEnum.adFldUnspecified, System.Reflection.Missing.Value);

            result.Open(System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);

            foreach (DataRow row in inTable.Rows)
            {
                result.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
                    resultFields[columnIndex].Value = row[columnIndex];
            }
            return result;
        }

        private ADODB.DataTypeEnum TranslateType(Type columnType)
        {
            switch (columnType.UnderlyingSystemType.ToString())
            {
                case "System.Boolean": return ADODB.DataTypeEnum.adBoolean;
                case "System.Byte": return ADODB.DataTypeEnum.adUnsignedTinyInt;
                case "System.Char": return ADODB.DataTypeEnum.adChar;
                case "System.DateTime": return ADODB.DataTypeEnum.adDate;
                case "System.Decimal": return ADODB.DataTypeEnum.adCurrency;
                case "System.Double": return ADODB.DataTypeEnum.adDouble;
                case "System.Int16": return ADODB.DataTypeEnum.adSmallInt;
                case "System.Int32": return ADODB.DataTypeEnum.adInteger;
                case "System.Int64": return ADODB.DataTypeEnum.adBigInt;
                case "System.SByte": return ADODB.DataTypeEnum.adTinyInt;
                case "System.Single": return ADODB.DataTypeEnum.adSingle;
                case "System.UInt16": return ADODB.DataTypeEnum.adUnsignedSmallInt;
                case "System.UInt32": return ADODB.DataTypeEnum.adUnsignedInt;
                case "System.UInt64": return ADODB.DataTypeEnum.adUnsignedBigInt;
                default: return ADODB.DataTypeEnum.adVarChar;
            }
        }

        /// <summary>
        /// True when every character is a digit, or when the whole text is one of the culture's
        /// number symbols ("-", "." …). An empty text passes.
        /// </summary>
        public bool AreAllValidNumericChars(string str)
        {
            NumberFormatInfo Nf = NumberFormatInfo.CurrentInfo;
            if (str == Nf.CurrencyDecimalSeparator || str == Nf.CurrencyGroupSeparator || str == Nf.CurrencySymbol || str == Nf.NegativeSign || str == Nf.NegativeInfinitySymbol || str == Nf.NumberDecimalSeparator || str == Nf.NumberGroupSeparator || str == Nf.PercentDecimalSeparator || str == Nf.PercentGroupSeparator || str == Nf.PercentSymbol || str == Nf.PerMilleSymbol || str == Nf.PositiveInfinitySymbol || str == Nf.PositiveSign)
            {
                return true;
            }
            bool ret = true;
            foreach (char c in str)
            {
                ret &= Char.IsDigit(c);
            }
            return ret;
        }
    }
}
