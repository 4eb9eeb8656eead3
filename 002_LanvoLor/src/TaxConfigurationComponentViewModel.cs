/*
 * Represents one tax component as a bindable row that saves itself through the
 * SaveTaxConfigComponent procedure, with each two-argument tagged property becoming a named
 * parameter. Rows built from a data row keep their id and save as UPDATE. Rows built with no
 * arguments keep id 0 and save as SAVE. Validation covers only the name: each Name change, and
 * Save's pass over every property, sets DataValidated from whether the trimmed name is empty.
 */
using System;
using System.Data;

namespace LanvoLor
{
    /// <summary>
    /// One tax component row of frmTaxConfigManager, saved on its own through the procedure named
    /// below. Rows added in the grid start in SAVE mode; loaded rows are updates.
    /// </summary>
    public class TaxConfigurationComponentViewModel : ViewModelBaseClass
    {
        private string _Code = string.Empty;
        private string _Name = string.Empty;
        private string _ShortName = string.Empty;
        private double _Rate = 0;

        /// <summary>
        /// The one-argument attribute marks this property as carrying the procedure name rather
        /// than a parameter value.
        /// </summary>
        [ObjectPropertyAttributes("SaveTaxConfigComponent")]
        public string DbProcName { get { return "SaveTaxConfigComponent"; } }
        [ObjectPropertyAttributes("@TaxComponentId", SqlDbType.Int)]
        public int TaxComponentId { get; set; }
        [ObjectPropertyAttributes("@Code", SqlDbType.NVarChar)]
        public string Code { get { return _Code; } set { _Code = value; OnPropertyChanged("Code"); } }
        [ObjectPropertyAttributes("@Name", SqlDbType.NVarChar)]
        public string Name { get { return _Name; } set { _Name = value; OnPropertyChanged("Name"); } }
        [ObjectPropertyAttributes("@ShortName", SqlDbType.NVarChar)]
        public string ShortName { get { return _ShortName; } set { _ShortName = value; OnPropertyChanged("ShortName"); } }
        [ObjectPropertyAttributes("@Rate", SqlDbType.Decimal)]
        public double Rate { get { return _Rate; } set { _Rate = value; OnPropertyChanged("Rate"); } }

        public TaxConfigurationComponentViewModel()
        {
            SaveMode = "SAVE";
        }

        public TaxConfigurationComponentViewModel(string _UserAccessLevel, DataRow dr)
        {
            UserAccessLevel = _UserAccessLevel;
            // Values go through ToString before converting. A DBNull therefore becomes an empty
            // string, and Convert then throws FormatException.
            TaxComponentId = Convert.ToInt32(dr["TaxComponentId"].ToString());
            Code = dr["Code"].ToString().Trim();
            // Assigning Name through its setter runs ValidateData, so DataValidated already
            // reflects the loaded name when construction ends.
            Name = dr["Name"].ToString().Trim();
            ShortName = dr["ShortName"].ToString().Trim();
            Rate = Convert.ToDouble(dr["Rate"].ToString());
            SaveMode = "UPDATE";
        }

        /// <summary>
        /// A component needs a name.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
            if (PropertyName == "Name")
            {
                // Whitespace-only names count as empty. For example, "  " trims to "" and sets
                // DataValidated false, which stops Save with "Invalid Data".
                DataValidated = (Name.Trim() == string.Empty) ? false : true;
            }
        }
    }
}
