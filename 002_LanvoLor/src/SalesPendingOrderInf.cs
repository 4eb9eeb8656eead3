/*
 * Holds one pending sales-order line as bindable properties: the item, entry date, order line id,
 * order number, quantity and a ConvertToSales flag. Each setter stores its value and raises
 * OnPropertyChanged with its own property name on every assignment. EntryDate is kept as text
 * rather than a DateTime.
 */
namespace LanvoLor
{
    public class SalesPendingOrderInf : ViewModelBaseClass
    {
        private string _ItemName = string.Empty;
        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; OnPropertyChanged("ItemName"); }
        }
        
        private string _EntryDate = string.Empty;
        public string EntryDate
        {
            get { return _EntryDate; }
            set { _EntryDate = value; OnPropertyChanged("EntryDate"); }
        }

        private int _SalesOrderItemUID = 0;
        public int SalesOrderItemUID
        {
            get { return _SalesOrderItemUID; }
            set { _SalesOrderItemUID = value; OnPropertyChanged("SalesOrderItemUID"); }
        }

        private string _OrderNo = string.Empty;
        public string OrderNo
        {
            get { return _OrderNo; }
            set { _OrderNo = value; OnPropertyChanged("OrderNo"); }
        }

        private double _OrderQty = 0;
        public double OrderQty
        {
            get { return _OrderQty; }
            set { _OrderQty = value; OnPropertyChanged("OrderQty"); }
        }

        private bool _ConvertToSales = false;
        public bool ConvertToSales
        {
            get { return _ConvertToSales; }
            set { _ConvertToSales = value; OnPropertyChanged("ConvertToSales"); }
        }

        /// <summary>
        /// The validation hook is overridden with no checks, so a value such as a negative OrderQty
        /// is kept as assigned.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
            
        }
    }
}
