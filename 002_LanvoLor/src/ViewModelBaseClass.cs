using System;
using System.ComponentModel;
using System.Data;

namespace LanvoLor
{
    /// <summary>
    /// Base of the screens' view models. Each change runs the subclass's ValidateData for the
    /// property before PropertyChanged is raised. SaveMode, ConsoleId, ServerId and the user go
    /// to the save procedure with the subclass's tagged properties (SaveData.SaveObject).
    /// </summary>
    public abstract class ViewModelBaseClass : INotifyPropertyChanged
    {
        protected FetchData GetData = new FetchData();
        protected HUtil Util = new HUtil();

        [ObjectPropertyAttributes("@SaveMode", SqlDbType.NVarChar)]
        public string SaveMode { get; set; } = "SAVE";
        [ObjectPropertyAttributes("@ConsoleId", SqlDbType.Int)]
        public int ConsoleId { get; set; }
        [ObjectPropertyAttributes("@ServerId", SqlDbType.Int)]
        public int ServerId { get; set; }
        [ObjectPropertyAttributes("@UserId", SqlDbType.Int)]
        public int UserId { get { return HorizonMainClass.UserInfo.UserId; } }
        [ObjectPropertyAttributes("@MachineName", SqlDbType.NVarChar)]
        public string MachineName { get { return HorizonMainClass.UserInfo.MachineName; } }

        public string UserAccessLevel { get; set; } = "";
        public string ObjectName { get; set; } = "";
        /// <summary>
        /// False once the record is used in a transaction (it can then not be deleted).
        /// </summary>
        public bool EditableFlg { get; set; } = true;
        public bool DataValidated { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected abstract void ValidateData(string PropertyName);

        protected void OnPropertyChanged(string PropertyName)
        {
            ValidateData(PropertyName);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        /// <summary>
        /// The id the last successful Save got back from its procedure.
        /// </summary>
        public int ObjSaveId { get; private set; }

        /// <summary>
        /// Checks every property through ValidateData, then the rights for SaveMode, and sends the
        /// view model to its tagged procedure. "##" messages from the procedure are shown, other
        /// errors logged. True when saved.
        /// </summary>
        public bool Save()
        {
            try
            {
                DataValidated = true;
                foreach (System.Reflection.PropertyInfo Prop in GetType().GetProperties()) { if (DataValidated) ValidateData(Prop.Name); }
                if (!DataValidated)
                {
                    System.Windows.MessageBox.Show("Invalid Data");
                    return false;
                }
                if (!Util.ValidateRights(UserAccessLevel, SaveMode))
                {
                    System.Windows.MessageBox.Show("Insufficient Rights");
                    return false;
                }
                ObjSaveId = new SaveData().SaveObjectToDataBase(this);
                return true;
            }
            catch (Exception ex)
            {
                if (ex.Message.StartsWith("##")) { System.Windows.MessageBox.Show(ex.Message); }
                else { Util.ErrLogger(ex.Message, GetType().FullName + ":Save", true); }
                return false;
            }
        }
    }

    /// <summary>
    /// Marks a property that SaveData sends to a stored procedure: with one argument the
    /// procedure's name, with two a parameter and its SQL type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ObjectPropertyAttributes : Attribute
    {
        public string DbProcdName { get; private set; } = string.Empty;
        public string DbProcFieldName { get; private set; } = string.Empty;
        public SqlDbType DbProcFieldType { get; private set; }
        public string DbProcFieldTypeName { get; private set; } = string.Empty;
        public ParameterDirection DbProcParameterDirection { get; private set; } = ParameterDirection.Input;

        public ObjectPropertyAttributes(string DbProcdName)
        {
            this.DbProcdName = DbProcdName;
        }

        public ObjectPropertyAttributes(string DbProcFieldName, SqlDbType DbProcFieldType)
        {
            this.DbProcFieldName = DbProcFieldName;
            this.DbProcFieldType = DbProcFieldType;
        }
    }

    public class NameIdListObj
    {
        public string Name { get; set; }
        public int Id { get; set; }
    }

    /// <summary>
    /// A name/id list for combo boxes, from a table whose column 0 is the name and column 1 the id.
    /// </summary>
    public class NameIdListObjList : System.Collections.ObjectModel.ObservableCollection<NameIdListObj>
    {
        public NameIdListObjList()
        {
        }

        public NameIdListObjList(DataTable Table)
        {
            foreach (DataRow Row in Table.Rows)
            {
                Add(new NameIdListObj { Name = Row[0].ToString().Trim(), Id = Convert.ToInt32(Row[1]) });
            }
        }
    }

    /// <summary>
    /// Voucher types, as WindowLoader.OpenWindow maps them to their screens.
    /// </summary>
    public enum TransTypes
    {
        Sales,
        Purchase,
        CreditNote,
        DebitNote,
        Reciept_RAG,
        Payment_PV,
        SalesOrder,
        PurchaseOrder,
        Receipt_RC,
        StockJournal,
        NJournal,
        ManufacturingJournals,
        ExpenseLedger,
        GoodsReceiptNote,
        DeliveryNote
    }
}
