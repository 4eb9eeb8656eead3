/*
 * Shared helpers for a desktop data import tool. They cover file dialogs, spelling a rupee amount
 * in words on the Indian scale, cleaning a name, checking a user right against an action, and
 * loading settings from an ini file next to the executable into the shared
 * HorizonMainClass.SftInfo. They also append errors to a log file and move data by reflection from
 * lists or structs into DataTables, then from a DataTable into an in-memory ADODB Recordset. Most
 * methods stand alone. readconfig has to run before code that reads the SftInfo values, and
 * ConvertToRecordset relies on the DataTable's column order matching the field order it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;
using System.Windows;
using System.IO;
using System.Data;
using System.Globalization;
using System.Reflection;
using ADODB;
using LanvoLor;

namespace WinBramezaDataImport
{
    /// <summary>
    /// Holds no fields, so each method depends only on its arguments, the dialogs it opens, the
    /// files it reads or writes, and the HorizonMainClass settings it reads or sets.
    /// </summary>
    class HUtil
    {
        /// <summary>
        /// Shows a save dialog preset with the given name, default extension and filter string, and
        /// returns the chosen path, or an empty string when the user cancels.
        /// </summary>
        public string SaveDialogue(string FileName, string Extension, string FilterString)
        {
            string EachUserName = string.Empty;
            var objFileSave = new SaveFileDialog();             
            objFileSave.FileName = FileName;
            objFileSave.DefaultExt = Extension; 
            objFileSave.Filter = FilterString; 
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel.
            var resultF = objFileSave.ShowDialog(); 
            if (resultF == true)
            {
                EachUserName = objFileSave.FileName;
            }
            return EachUserName;
        }
       
        /// <summary>
        /// Spells a whole amount in words on the Indian scale, reading the digits of the amount
        /// rounded to whole rupees from the left, with "Minus " before a negative one. The switch
        /// has cases for one to nine digits, and more digits give a crore count spelled the same
        /// way. For example, 12,34,56,789 is read as 12 crore, 34 lakh, 56 thousand, 7 hundred
        /// and 89.
        /// </summary>
        public string TOWORDS(double Nvalue)
        {

            // Only entries 1 to 20 and the multiples of ten are filled; every other slot stays
            // null. Concatenating a null string adds nothing in C#, so a zero digit such as
            // strones[0] drops out of the words silently.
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

            int length = 0;
            string num = null;
            string word = null;
            int crorNo = 0;
            string crores = null;
            int lakhNo = 0;
            string lakhs = null;
            int thousandNo = 0;
            string thousands = null;
            int hundredNo = 0;
            string hundreds = null;
            int tensNo = 0;
            string tens = null;
            int TenthNo = 0;
            string tenth = null;
            int crNo1 = 0;
            string crs = null;
            int lkNo1 = 0;
            string lks = null;
            int XNo = 0;
            string Xs = null;




            word = "";
            lakhs = "";
            thousands = "";
            hundreds = "";
            tens = "";
            tenth = "";
            crores = "";


            // The digit count picks the first case. For example, 123456 has six digits, so it
            // starts at case 6 (lakh), then goes to 5, then 3, then 2. The amount is rounded to
            // whole rupees and its sign is left off, so only digits reach the cases.
            num = Math.Abs(Math.Round(Nvalue)).ToString("0");
            length = num.Length;
            word = String.Empty;

            // The value 1 keeps the loop going. Cases 1 and 2 and the zero check set it to 2, so
            // the loop ends once the last two digits are spelled.
            int completed = 1;

            while (completed == 1)
            {

                // Case 3 always leaves two digits and cases 1 and 2 end the loop, so a remainder
                // never shrinks to "0". This fires only for an amount that rounds to zero. Length
                // 0 then falls to default, which does nothing for it, and every part stays empty.
                if (num == "0")
                {
                    length = 0;
                    completed = 2;

                }

                switch (length)
                {
                    // Reached only when the whole amount has one digit, e.g. 7 gives "Seven".
                    case 1:
                        word = word + strones[System.Convert.ToInt32(num)];
                        completed = 2;
                        break;
                    // Two-digit values up to 20 are looked up directly, including remainders such
                    // as "05", which Convert.ToInt32 reads as 5. Larger ones are split into tens
                    // and units, e.g. "89" gives strones[80] "Eighty", a space, then strones[9]
                    // "Nine". For "30" the units slot is null, so only "Thirty " is added.
                    case 2:
                        if (System.Convert.ToInt32(num) <= 20)
                        {
                            word = word + strones[System.Convert.ToInt32(num)];
                        }
                        else
                        {
                            tensNo = System.Convert.ToInt32(num.Substring(0, 1) + "0");
                            tens = strones[tensNo];
                            word = tens + " " + word + strones[System.Convert.ToInt32(num.Substring(1, 1))];
                        }
                        completed = 2;
                        break;
                    // Takes the hundreds digit and leaves two digits for case 2. " and " is added
                    // only when those two digits are not zero. A zero hundreds digit puts a bare
                    // "and" in place of the hundreds: 1005 runs case 4, then case 3, then case 2,
                    // and gives "One thousand and Five Only.".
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
                    // Reached only by four-digit amounts, since cases 5 to 9 consume digits in
                    // pairs or step down to 5 or 7. It spells one thousands digit and leaves three
                    // for case 3.
                    case 4:
                        thousandNo = System.Convert.ToInt32(num.Substring(0, 1));
                        thousands = strones[thousandNo];
                        num = num.Substring(1, num.Length - 1);
                        length = num.Length;
                        if (thousandNo > 0)
                        {
                            thousands = thousands + " thousand ";
                        }
                        break;
                    // Spells two thousands digits as one number up to 99 and leaves three digits
                    // for case 3. For example, with "56789" the value 56 is over 20 and becomes
                    // "Fifty Six thousand ". A pair "00", as in 1,00,000, leaves tenth empty.
                    case 5:
                        TenthNo = System.Convert.ToInt32(num.Substring(0, 2));
                        if (TenthNo <= 20)
                        {
                            Xs = strones[TenthNo];
                        }
                        else
                        {
                            XNo = System.Convert.ToInt32(num.Substring(0, 1) + "0");
                            Xs = strones[XNo];
                            Xs = Xs + " " + strones[System.Convert.ToInt32(num.Substring(1, 1))];
                        }

                        // Drops the two digits just spelled, so the next pass runs case 3.
                        num = num.Substring(2, num.Length - 2);
                        length = num.Length;
                        if (TenthNo > 0)
                        {
                            tenth = Xs + " thousand ";
                        }
                        break;
                    // A six-digit amount spells its single lakh digit into lakhs and leaves five
                    // digits for case 5.
                    case 6:

                        lakhNo = System.Convert.ToInt32(num.Substring(0, 1));
                        lakhs = strones[lakhNo];
                        num = num.Substring(1, num.Length - 1);
                        length = num.Length;
                        if (lakhNo > 0)
                        {
                            lakhs = lakhs + " Lakh ";
                        }
                        break;
                    // Used by seven-digit amounts and by the last seven digits after cases 8, 9
                    // and default. It spells two lakh digits into lks rather than lakhs, then
                    // leaves five digits for case 5.
                    case 7:

                        lkNo1 = System.Convert.ToInt32(num.Substring(0, 2));
                        if (lkNo1 <= 20)
                        {
                            Xs = strones[lkNo1];
                        }
                        else
                        {
                            XNo = System.Convert.ToInt32(num.Substring(0, 1) + "0");
                            Xs = strones[XNo];
                            Xs = Xs + " " + strones[System.Convert.ToInt32(num.Substring(1, 1))];
                        }

                        num = num.Substring(2, num.Length - 2);
                        length = num.Length;
                        if (lkNo1 > 0)
                        {
                            lks = Xs + " lakh ";
                        }
                        break;

                    // An eight-digit amount spells one crore digit and leaves seven digits for
                    // case 7.
                    case 8:
                        crorNo = System.Convert.ToInt32(num.Substring(0, 1));
                        crores = strones[crorNo];
                        num = num.Substring(1, num.Length - 1);
                        length = num.Length;
                        if (crorNo > 0)
                        {
                            crores = crores + " crore ";
                        }
                        break;
                    // A nine-digit amount spells two crore digits, e.g. "12" as "Twelve crore ",
                    // and leaves seven digits for case 7.
                    case 9:
                        crNo1 = System.Convert.ToInt32(num.Substring(0, 2));
                        if (crNo1 <= 20)
                        {
                            Xs = strones[crNo1];
                        }
                        else
                        {
                            XNo = System.Convert.ToInt32(num.Substring(0, 1) + "0");
                            Xs = strones[XNo];
                            Xs = Xs + " " + strones[System.Convert.ToInt32(num.Substring(1, 1))];
                        }

                        num = num.Substring(2, num.Length - 2);
                        length = num.Length;

                        if (crNo1 > 0)
                        {
                            crs = Xs + " crore ";
                        }
                        break;
                    default:
                        // Ten or more digits: all but the last seven are the crore count, spelled
                        // by this method, and the seven left go to case 7.
                        if (length > 9)
                        {
                            // The recursive call gets a positive value, so it adds no "Minus ";
                            // its trailing " Only." is stripped before " crore " is appended. For
                            // 12345678901 the first four digits, 1234, give "One thousand Two
                            // hundred and Thirty Four crore ", and "5678901" goes to case 7.
                            crs = TOWORDS(System.Convert.ToDouble(num.Substring(0, length - 7))).Replace(" Only.", "") + " crore ";
                            num = num.Substring(length - 7, 7);
                            length = num.Length;
                        }
                        break;
                }
            }

            // Only one of crs and crores, and one of lks and lakhs, can be set for a given digit
            // count, so the order here runs from crore down to units. The sign is tested on the
            // rounded value, which uses banker's rounding by default: -0.4 rounds to zero and gets
            // no "Minus ", and 2.5 rounds to 2.
            string TotalWords = (Math.Round(Nvalue) < 0 ? "Minus " : "") + crs + crores + lks + lakhs + tenth + thousands + hundreds + " " + word + " Only.";
            return TotalWords;
        }
        /// <summary>
        /// Shows an open dialog with the given default extension and filter. Returns the chosen
        /// path, or an empty string on cancel.
        /// </summary>
        public string OpenDialog(string Extension, string FilterString)
        {
            string openeddatabasename = string.Empty;
            System.Data.DataTable dt = new System.Data.DataTable();

            OpenFileDialog objFileOpen = new OpenFileDialog();
            objFileOpen.DefaultExt = Extension;
            objFileOpen.Filter = FilterString;
            var resultF = objFileOpen.ShowDialog();

            if (resultF == true)
            {
                openeddatabasename = objFileOpen.FileName;                
            }
            return openeddatabasename;
        }
        /// <summary>
        /// Builds an upper-case key that keeps only letters and digits, e.g. "ab-c.1 x" becomes
        /// "ABC1X". An empty input returns an empty string.
        /// </summary>
        public string Listname(string FullName)
        {
            char EachChar;
            string AppliNameList = string.Empty;
            int j = 0;

            if (FullName != "")
            {
                for (j = 0; j <= FullName.Length - 1; j++)
                {
                    // Each character is upper-cased as a one-character string before the
                    // letter-or-digit test.
                    EachChar = Convert.ToChar(FullName.Substring(j, 1).ToUpper());
                    if (char.IsLetterOrDigit(EachChar))
                    {
                        if (EachChar.ToString() != "-" && EachChar.ToString() != ".")
                        {
                            AppliNameList = AppliNameList + Convert.ToString(EachChar);
                        }
                    }
                }
            }
            return AppliNameList;
        }
       
        /// <summary>
        /// UserRight is compared exactly against upper-case names, so "FullRights" in mixed case
        /// gets false, while Action is upper-cased first and matches in any case.
        /// </summary>
        public bool ValidateRights(string UserRight, string Action)
        {
            //FullRights,AddModify,AddView,None

            bool RetVal = false;

            // FULLRIGHTS and ADDMODIFY allow every action. ADDVIEW allows every action except
            // UPDATE and DELETE. Any other right, including NONE or an empty string, allows
            // nothing.
            if (UserRight == "FULLRIGHTS" || UserRight == "ADDMODIFY")
            {
                RetVal = true;
            }
            else if (UserRight == "ADDVIEW")
            {
                if (Action.ToUpper() == "UPDATE" || Action.ToUpper() == "DELETE")
                {
                    RetVal = false;
                }
                else
                {
                    RetVal = true;
                }
            }
            else
            {
                RetVal = false;
            }

            return RetVal;
        }

        /// <summary>
        /// Reads WinDataImport.ini from the executable's folder into HorizonMainClass.SftInfo, one
        /// key per line in the form KEY=value. It has to run before any code that uses these
        /// settings.
        /// </summary>
        public void readconfig()
        {
            try
            {
                Int32 strcount;
                string Apppath;
                string stringData;

                // Both counts are reset first, so a key missing from the file leaves its count at
                // zero instead of an earlier value.
                HorizonMainClass.SftInfo.HalfPageLineCount = 0;
                HorizonMainClass.SftInfo.FullPageLineCount = 0;
               
                Apppath = System.Reflection.Assembly.GetEntryAssembly().Location;
                strcount = Apppath.IndexOf("WinBramezaDataImport.exe");
                // "WinBramezaDataImport.exe" is 24 characters long, so removing the last 24
                // characters of the entry assembly path keeps its folder with the trailing
                // separator, and the ini name is appended to that.
                HorizonMainClass.SftInfo.AppPath = Apppath.Substring(0, Apppath.Length - 24);
                stringData = Apppath.Substring(0, Apppath.Length - 24) + "WinDataImport.ini";

                using (StreamReader strRead = File.OpenText(stringData))
                {
                    string strReadLine = "";
                    while ((strReadLine = strRead.ReadLine()) != null)
                    {
                        // Each key is found anywhere in the line, not only at its start, and every
                        // key is tested against every line. A line whose text contains more than
                        // one key name sets each of them, and a later matching line overwrites an
                        // earlier value.
                        if (strReadLine.IndexOf("SERVERNAME") != -1)
                        {
                            for (Int32 k = 0; k <= strReadLine.Length; k++)
                            {
                                // The value is everything after the first '=' to the end of the
                                // line, with no trimming. For "DBNAME=Sales" the value is "Sales".
                                if (strReadLine.Substring(k, 1) == "=")
                                {
                                    HorizonMainClass.SftInfo.ServerName = strReadLine.Substring(k + 1, (strReadLine.Length - 1) - k);
                                    break;
                                }
                            }
                        }
                        if (strReadLine.IndexOf("BACKUPPATH") != -1)
                        {
                            for (Int32 k = 0; k <= strReadLine.Length; k++)
                            {
                                if (strReadLine.Substring(k, 1) == "=")
                                {
                                    HorizonMainClass.SftInfo.BackupPath = strReadLine.Substring(k + 1, (strReadLine.Length - 1) - k);
                                    break;
                                }
                            }
                        }
                        if (strReadLine.IndexOf("LOGOPATH") != -1)
                        {
                            for (Int32 k = 0; k <= strReadLine.Length; k++)
                            {
                                if (strReadLine.Substring(k, 1) == "=")
                                {
                                    HorizonMainClass.SftInfo.LogoPath = strReadLine.Substring(k + 1, (strReadLine.Length - 1) - k);
                                    break;
                                }
                            }
                        }
                        if (strReadLine.IndexOf("DBNAME") != -1)
                        {
                            for (Int32 k = 0; k <= strReadLine.Length; k++)
                            {
                                if (strReadLine.Substring(k, 1) == "=")
                                {
                                    HorizonMainClass.SftInfo.DBName = strReadLine.Substring(k + 1, (strReadLine.Length - 1) - k);
                                    break;
                                }
                            }
                        }
                        if (strReadLine.IndexOf("POS") != -1)
                        {
                            for (Int32 k = 0; k <= strReadLine.Length; k++)
                            {
                                if (strReadLine.Substring(k, 1) == "=")
                                {
                                    HorizonMainClass.SftInfo.Pos = strReadLine.Substring(k + 1, (strReadLine.Length - 1) - k);
                                    break;
                                }
                            }
                        }
                        if (strReadLine.IndexOf("HALFPAGELINECOUNT") != -1)
                        {
                            for (Int32 k = 0; k <= strReadLine.Length; k++)
                            {
                                if (strReadLine.Substring(k, 1) == "=")
                                {
                                    // The value must parse as an Int32; text such as "abc" throws
                                    // a FormatException, which the catch below handles.
                                    HorizonMainClass.SftInfo.HalfPageLineCount =Convert .ToInt32 (strReadLine.Substring(k + 1, (strReadLine.Length - 1) - k));
                                    break;
                                }
                            }
                        }
                        if (strReadLine.IndexOf("FULLPAGELINECOUNT") != -1)
                        {
                            for (Int32 k = 0; k <= strReadLine.Length; k++)
                            {
                                if (strReadLine.Substring(k, 1) == "=")
                                {
                                    HorizonMainClass.SftInfo.FullPageLineCount = Convert.ToInt32(strReadLine.Substring(k + 1, (strReadLine.Length - 1) - k));
                                    break;
                                }
                            }
                        }
                        if (strReadLine.IndexOf("PASSWORD") != -1)
                        {
                            for (Int32 k = 0; k <= strReadLine.Length; k++)
                            {
                                if (strReadLine.Substring(k, 1) == "=")
                                {
                                    HorizonMainClass.SftInfo.Password = Convert.ToString(strReadLine.Substring(k + 1, (strReadLine.Length - 1) - k));
                                    break;
                                }
                            }
                        }
                    }
                }



            }
            catch (System.Exception ex)
            {
                // Any exception stops the read: a missing file, a non-numeric count, or a matched
                // key line with no '=' whose scan steps past the end. Values set before it are
                // kept, and the only report is its message in a box.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Appends one line with the day, source and message to a fixed log file at the root of
        /// drive C, creating the file when it does not exist. It then shows a notice box if
        /// HorizonMainClass.RaiseMsgOnError is true.
        /// </summary>
        public void ErrLogger(string ErrorTxt, string ErrorSource)
        {
            string Fpath = "c:\\HErrorLog.txt";
            string logdata = string.Empty;
            // DateTime.Today has a midnight time part, so the logged text carries the date only,
            // formatted with the current culture.
            string Day = System.Convert.ToString(DateTime.Today);

            logdata = "Date :" + Day + " || Error Source :" + ErrorSource + " || Error Message :" + ErrorTxt;

            // Both branches write the same line; the only difference is whether the file is
            // created or appended to.
            if (!File.Exists(Fpath))
            {
                using (StreamWriter sw = File.CreateText(Fpath))
                {
                    sw.WriteLine(logdata);
                    sw.Close();                    
                    
                    // The notice is shown inside the using block, after Close has already flushed
                    // the line to disk.
                    if (HorizonMainClass.RaiseMsgOnError == true)
                    {
                        MessageBox.Show("Software Exception Logged");
                    }
                }

            }
            else
            {
                using (StreamWriter sw = File.AppendText(Fpath))
                {
                    sw.WriteLine(logdata);
                    sw.Close(); 

                     if (HorizonMainClass.RaiseMsgOnError == true)
                     {
                         MessageBox.Show("Software Exception Logged");
                     }
                }
            }
        }
       
                
        // Following used to create DataTable From List starts
        public System.Data.DataTable ToDataTable<T>(
        List<T> l_oItems)
        {
            // The table is named after T and gets one column per public instance property. An
            // empty list returns a table with columns and no rows.
            System.Data.DataTable _oTable = new System.Data.DataTable(typeof(T).Name);
            object[] _oValues;
            int i;

            PropertyInfo[] _oProperties =
                typeof(T).GetProperties(
                    BindingFlags.Public | BindingFlags.Instance);


            // DataColumn does not accept Nullable<> types, so BaseType gives each column the
            // underlying type instead, e.g. int? becomes int.
            foreach (PropertyInfo _oProperty in _oProperties)
            {
                _oTable.Columns.Add(_oProperty.Name,
                    BaseType(_oProperty.PropertyType));
            }



            // The values are filled in the same property order used for the columns, so each value
            // lands in its own column.
            foreach (T _oItem in l_oItems)
            {
                _oValues = new object[_oProperties.Length];
                for (i = 0; i < _oProperties.Length; i++)
                {
                    _oValues[i] = _oProperties[i].GetValue(_oItem, null);
                }

                _oTable.Rows.Add(_oValues);
            }

            return _oTable;
        }


        /// <summary>
        /// Returns the underlying type of a Nullable&lt;&gt; value type and any other type
        /// unchanged. For example, DateTime? gives DateTime, and string stays string because it is
        /// not a value type.
        /// </summary>
        Type BaseType(Type oType)
        {
            if (oType != null && oType.IsValueType &&
                oType.IsGenericType &&
                oType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return Nullable.GetUnderlyingType(oType);
            }
            else
            {
                return oType;
            }
        }

        //Structure to data Table
        public System.Data.DataTable GetStructToDataClmn(object DataStr, System.Data.DataTable StructToTable)
        {
            // Adds one column per public instance field of DataStr's runtime type, named after the
            // trimmed field name and typed by the field's type. It adds no rows and returns the
            // same table it was given. A field name already present as a column makes Add throw a
            // DuplicateNameException.
            System.Reflection.FieldInfo[] info = DataStr.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);

            foreach (FieldInfo PropFldname in info)
            {
                StructToTable.Columns.Add(PropFldname.Name.ToString().Trim(), PropFldname.FieldType);
            }

            return StructToTable;
        }

        private string getFldName(System.Reflection.FieldInfo Fld)
        {
            string fName = "";
            fName = Fld.Name.ToString();
            fName = "@" + fName.Trim();
            return fName;
        }

        /// <summary>
        /// Maps a field's type by its full name: String to NVarChar, Int32 to Int, Double to
        /// Decimal, Boolean to Bit. Every other type falls back to NVarChar.
        /// </summary>
        private System.Data.SqlDbType getFldType(System.Reflection.FieldInfo Fld)
        {
            System.Data.SqlDbType fType = System.Data.SqlDbType.NVarChar;
            string strType = "";
            strType = Fld.FieldType.ToString().Trim();

            if (strType == "System.String")
                fType = System.Data.SqlDbType.NVarChar;
            else if (strType == "System.Int32")
                fType = System.Data.SqlDbType.Int;
            else if (strType == "System.Double")
                fType = System.Data.SqlDbType.Decimal;
            else if (strType == "System.Boolean")
                fType = System.Data.SqlDbType.Bit;
            return fType;
        }


        /// <summary>
        /// Builds a disconnected ADODB Recordset with one field per DataTable column and one record
        /// per row. The fields are appended before Open because a recordset that is not backed by a
        /// connection takes its field list only while closed.
        /// </summary>
        public ADODB.Recordset ConvertToRecordset(
              System.Data.DataTable inTable)
        {


            ADODB.Recordset result = new ADODB.Recordset();

            // A client-side cursor keeps the whole recordset in memory, since no connection or
            // source is given to Open.
            result.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

            ADODB.Fields resultFields = result.Fields;
            System.Data.DataColumnCollection columns = inTable.Columns;

            // Each field takes the column's name, an ADO type from TranslateType and the column's
            // MaxLength as its defined size.
            foreach (DataColumn column in columns)
                resultFields.Append(column.ColumnName
                                   , TranslateType(column.DataType)
                                   , column.MaxLength
                                   , ADODB.FieldAttributeEnum.adFldUnspecified
                                   , System.Reflection.Missing.Value);


            // Opening with missing source and connection, a static cursor and optimistic locking
            // gives an empty in-memory recordset that AddNew can write to.
            result.Open(System.Reflection.Missing.Value,
                          System.Reflection.Missing.Value,
                         ADODB.CursorTypeEnum.adOpenStatic,
                         ADODB.LockTypeEnum.adLockOptimistic, 0);

            foreach (DataRow row in inTable.Rows)
            {
                result.AddNew(System.Reflection.Missing.Value,
                                          System.Reflection.Missing.Value);

                // Values are copied by column index, which works because the fields were appended
                // in the same order as the DataTable columns.
                for (int columnIndex = 0;
                     columnIndex < columns.Count;
                     columnIndex++)

                    resultFields[columnIndex].Value = row[columnIndex];
            }

            return result;
        }

        /// <summary>
        /// Maps a column's CLR type name to an ADO data type for ConvertToRecordset.
        /// </summary>
        private ADODB.DataTypeEnum TranslateType(Type columnType)
        {
            switch (columnType.UnderlyingSystemType.ToString())
            {
                case "System.Boolean":
                    return ADODB.DataTypeEnum.adBoolean;

                case "System.Byte":
                    return ADODB.DataTypeEnum.adUnsignedTinyInt;

                case "System.Char":
                    return ADODB.DataTypeEnum.adChar;

                case "System.DateTime":
                    return ADODB.DataTypeEnum.adDate;

                // Decimal columns become adCurrency rather than a decimal ADO type.
                case "System.Decimal":
                    return ADODB.DataTypeEnum.adCurrency;

                case "System.Double":
                    return ADODB.DataTypeEnum.adDouble;

                case "System.Int16":
                    return ADODB.DataTypeEnum.adSmallInt;

                case "System.Int32":
                    return ADODB.DataTypeEnum.adInteger;

                case "System.Int64":
                    return ADODB.DataTypeEnum.adBigInt;

                case "System.SByte":
                    return ADODB.DataTypeEnum.adTinyInt;

                case "System.Single":
                    return ADODB.DataTypeEnum.adSingle;

                case "System.UInt16":
                    return ADODB.DataTypeEnum.adUnsignedSmallInt;

                case "System.UInt32":
                    return ADODB.DataTypeEnum.adUnsignedInt;

                case "System.UInt64":
                    return ADODB.DataTypeEnum.adUnsignedBigInt;

                // String and every type not listed, such as Guid or byte[], become adVarChar.
                case "System.String":
                default:
                    return ADODB.DataTypeEnum.adVarChar;
            }
        }

        //Validate Numric characters - Start
        public bool AreAllValidNumericChars(string str)
        {
            // Starts as true, so an empty string has no characters to test and returns true.
            bool ret = true;

            // A string that is exactly one of the current culture's number symbols is accepted as
            // a whole. In en-US, "-", "." or "$" each return true, but "1.5" does not match any
            // symbol and goes on to the digit test.
            if (str == NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator || str == NumberFormatInfo.CurrentInfo.CurrencyGroupSeparator || str == NumberFormatInfo.CurrentInfo.CurrencySymbol || str == NumberFormatInfo.CurrentInfo.NegativeSign || str == NumberFormatInfo.CurrentInfo.NegativeInfinitySymbol || str == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator || str == NumberFormatInfo.CurrentInfo.NumberGroupSeparator || str == NumberFormatInfo.CurrentInfo.PercentDecimalSeparator || str == NumberFormatInfo.CurrentInfo.PercentGroupSeparator || str == NumberFormatInfo.CurrentInfo.PercentSymbol || str == NumberFormatInfo.CurrentInfo.PerMilleSymbol || str == NumberFormatInfo.CurrentInfo.PositiveInfinitySymbol || str == NumberFormatInfo.CurrentInfo.PositiveSign)
            {
                return ret;
            }
            // Every character must be a digit for the result to stay true. Char.IsDigit also
            // accepts Unicode decimal digits from other scripts, while a sign, separator or space
            // anywhere makes it false.
            int len = str.Length;
            for (int i = 0; i < len; i++)
            {
                char c = str[i];
                ret &= Char.IsDigit(c);
            }
            return ret;
        }



        //Validate Numric characters - End

    }
}
