using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LanvoLor
{
    /// <summary>
    /// One component line of frmItemComposition's grid. SlNo and ItemName are also set from code
    /// after an item is picked, so they notify the grid.
    /// </summary>
    public class ProductCompositionViewModel : INotifyPropertyChanged
    {
        private int _SlNo;
        private string _ItemName = string.Empty;

        public int SlNo
        {
            get { return _SlNo; }
            set { _SlNo = value; OnPropertyChanged("SlNo"); }
        }
        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; OnPropertyChanged("ItemName"); }
        }
        public int ItemId { get; set; }
        public double Qty { get; set; }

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

    public class ProductCompositionCollection : ObservableCollection<ProductCompositionViewModel>
    {
    }
}
