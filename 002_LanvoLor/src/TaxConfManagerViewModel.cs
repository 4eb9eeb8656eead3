/*
 * Builds the tax configuration screen's data when it is constructed: the editable component rows,
 * a name/id list of saved configurations, and an empty configuration ready for entry. The access
 * level is assigned first because the component rows and the new configuration each copy it, and
 * Save checks rights against the copy each object holds. Reloading components replaces the whole
 * collection through the notifying setter, so a bound grid switches to the new rows.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;

namespace LanvoLor
{
    /// <summary>
    /// frmTaxConfigManager's data: the tax components, the list of configurations and the
    /// configuration being edited.
    /// </summary>
    public class TaxConfManagerViewModel : ViewModelBaseClass
    {
        private ObservableCollection<TaxConfigurationComponentViewModel> _TaxConfigComponents = new ObservableCollection<TaxConfigurationComponentViewModel>();
        private NameIdListObjList _TaxConfigList = new NameIdListObjList();
        private TaxConfigurationViewModel _TaxConfig;

        public ObservableCollection<TaxConfigurationComponentViewModel> TaxConfigComponents
        {
            get { return _TaxConfigComponents; }
            set { _TaxConfigComponents = value; OnPropertyChanged("TaxConfigComponents"); }
        }
        public NameIdListObjList TaxConfigList
        {
            get { return _TaxConfigList; }
            set { _TaxConfigList = value; OnPropertyChanged("TaxConfigList"); }
        }
        public TaxConfigurationViewModel TaxConfig
        {
            get { return _TaxConfig; }
            set { _TaxConfig = value; OnPropertyChanged("TaxConfig"); }
        }

        public TaxConfManagerViewModel(string _UserAccessLevel)
        {
            UserAccessLevel = _UserAccessLevel;
            LoadTaxConfigComponents();
            // The returned table becomes the combo list, with column 0 as the name and column 1 as
            // the id.
            TaxConfigList = new NameIdListObjList(GetData.GetInv_Name_Id_List("TaxConf", 0, 0, 0, 0));
            TaxConfig = new TaxConfigurationViewModel(UserAccessLevel);
        }

        /// <summary>
        /// Reloads the components from the database. Rows the user adds in the grid take this
        /// screen's access level, so their Save is checked against it.
        /// </summary>
        public void LoadTaxConfigComponents()
        {
            ObservableCollection<TaxConfigurationComponentViewModel> Components = new ObservableCollection<TaxConfigurationComponentViewModel>();
            foreach (DataRow dr in GetData.GetTaxConfigComponents().Rows)
            {
                Components.Add(new TaxConfigurationComponentViewModel(UserAccessLevel, dr));
            }
            // The handler is attached after the loaded rows are added, so only rows added later
            // get their access level here. That includes grid rows built with the parameterless
            // constructor. Loaded rows already received it from their constructor.
            Components.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (TaxConfigurationComponentViewModel C in e.NewItems) { C.UserAccessLevel = UserAccessLevel; }
                }
            };
            // Assigning through the property raises TaxConfigComponents, so a grid bound to the
            // old collection rebinds to this one.
            TaxConfigComponents = Components;
        }

        /// <summary>
        /// Empty, so Save's per-property pass leaves DataValidated true for this object.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
        }
    }
}
