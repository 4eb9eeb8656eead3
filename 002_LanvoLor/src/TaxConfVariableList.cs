using System.Collections.ObjectModel;
using System.Data;

namespace LanvoLor
{
    /// <summary>
    /// A tax component a formula may name, by its hash string (e.g. #QTY#).
    /// </summary>
    public class TaxConfVariable
    {
        public string TaxComponentHashString { get; set; }
    }

    /// <summary>
    /// The variables offered by FormulaGeneratorDlg, one per row of the components list.
    /// </summary>
    public class TaxConfVariableList : ObservableCollection<TaxConfVariable>
    {
        public TaxConfVariableList(DataTable Components)
        {
            foreach (DataRow dr in Components.Rows)
            {
                Add(new TaxConfVariable() { TaxComponentHashString = dr["TaxComponentHashString"].ToString().Trim() });
            }
        }
    }
}
