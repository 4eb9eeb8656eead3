/*
 * Converts ADO.NET tables to and from strings through the HUtil helper so that voucher, report and
 * master data can be carried as plain properties. The PrnObj_ classes flatten a four-table DataSet
 * into four strings by position, and GetAsDataSet rebuilds one in that same order. The Save_
 * classes pair a master object, stored as given, with detail tables that are converted once in the
 * constructor, so later edits to those tables are not seen. The cnsUploadMastersType_ classes are
 * plain records with no logic, and each carries a ConsoleId next to its own fields.
 */
using System;
using System.Data;

namespace LanvoLor
{
    #region Struct

    /// <summary>
    /// Holds four tables as four strings. Position is the only link between a string and its table:
    /// index 0 is master, 1 is items, 2 is accounts and 3 is the print template.
    /// </summary>
    public class PrnObj_Purchase
    {
        /// <summary>
        /// Filled from Tables[0], and GetAsDataSet puts it back at index 0. Keep the four
        /// properties in this order for any caller that reads the rebuilt tables by index.
        /// </summary>
        public string TransMasterInfo { get; set; }
        public string TransItemInfo { get; set; }
        public string TransAccountInfo { get; set; }
        public string TransPrintTemplateInfo { get; set; }

        /// <summary>
        /// Leaves all four strings null. Set them before calling GetAsDataSet, because each one is
        /// passed straight to the conversion helper.
        /// </summary>
        public PrnObj_Purchase()
        {

        }
        /// <summary>
        /// Needs at least four tables. With three, Tables[3] throws after the first three
        /// properties are set, so no instance is returned. With five or more, the tables from index
        /// 4 on are dropped. A null DataSet throws on the first access.
        /// </summary>
        public PrnObj_Purchase(DataSet _dataset)
        {
            HUtil hutil = new HUtil();
            TransMasterInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[0]);
            TransItemInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[1]);
            TransAccountInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[2]);
            TransPrintTemplateInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[3]);
        }
        /// <summary>
        /// Builds a new DataSet on every call from the current strings. Changing a string changes
        /// the next result, but edits to a returned table never flow back into the properties.
        /// </summary>
        public DataSet GetAsDataSet()
        {
            HUtil hutil = new HUtil();
            // The collection initializer calls Tables.Add once per string in the order listed,
            // which gives indexes 0 to 3 matching the constructor. Add throws on a null table, on
            // a table already owned by another DataSet, and on a table whose non-empty name
            // repeats one already added.
            DataSet _dataset = new DataSet()
            {
                Tables = {
                       hutil.JSONToDataTableWithJSONNet(this.TransMasterInfo) ,
                       hutil.JSONToDataTableWithJSONNet(this.TransItemInfo) ,
                       hutil.JSONToDataTableWithJSONNet(this.TransAccountInfo) ,
                       hutil.JSONToDataTableWithJSONNet(this.TransPrintTemplateInfo) }
            };
            return _dataset;
        }

    }

    /// <summary>
    /// Same positional four-table round trip as PrnObj_Purchase, with the same index order and the
    /// same minimum of four source tables.
    /// </summary>
    public class PrnObj_GRNote
    {
        public string TransMasterInfo { get; set; }
        public string TransItemInfo { get; set; }
        public string TransAccountInfo { get; set; }
        public string TransPrintTemplateInfo { get; set; }

        public PrnObj_GRNote()
        {

        }
        /// <summary>
        /// Maps Tables[0] to Tables[3] onto master, item, account and template strings. A DataSet
        /// with fewer tables throws at the first missing index.
        /// </summary>
        public PrnObj_GRNote(DataSet _dataset)
        {
            HUtil hutil = new HUtil();
            TransMasterInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[0]);
            TransItemInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[1]);
            TransAccountInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[2]);
            TransPrintTemplateInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[3]);
        }
        public DataSet GetAsDataSet()
        {
            HUtil hutil = new HUtil();
            // The rebuilt tables land at indexes 0 to 3 in property order. Each call returns a
            // separate DataSet that shares nothing with earlier ones.
            DataSet _dataset = new DataSet()
            {
                Tables = { hutil.JSONToDataTableWithJSONNet(this.TransMasterInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransItemInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransAccountInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransPrintTemplateInfo) }

            };
            return _dataset;
        }

    }

    /// <summary>
    /// Same four-string round trip, kept as its own type with identical members.
    /// </summary>
    public class PrnObj_CreditNote
    {
        public string TransMasterInfo { get; set; }
        public string TransItemInfo { get; set; }
        public string TransAccountInfo { get; set; }
        public string TransPrintTemplateInfo { get; set; }

        public PrnObj_CreditNote()
        {

        }
        /// <summary>
        /// Reads indexes 0 to 3 in order. A failure while converting any table stops construction
        /// before the later properties are set.
        /// </summary>
        public PrnObj_CreditNote(DataSet _dataset)
        {
            HUtil hutil = new HUtil();
            TransMasterInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[0]);
            TransItemInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[1]);
            TransAccountInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[2]);
            TransPrintTemplateInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[3]);
        }
        public DataSet GetAsDataSet()
        {
            HUtil hutil = new HUtil();
            // Rebuilds the tables in master, item, account, template order, so index 3 is always
            // the print template table.
            DataSet _dataset = new DataSet()
            {
                Tables = { hutil.JSONToDataTableWithJSONNet(this.TransMasterInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransItemInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransAccountInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransPrintTemplateInfo) }

            };
            return _dataset;
        }

    }

    /// <summary>
    /// Same positional four-table round trip as the other PrnObj_ types.
    /// </summary>
    public class PrnObj_DebitNote
    {
        public string TransMasterInfo { get; set; }
        public string TransItemInfo { get; set; }
        public string TransAccountInfo { get; set; }
        public string TransPrintTemplateInfo { get; set; }

        public PrnObj_DebitNote()
        {

        }
        /// <summary>
        /// Needs four source tables. Any tables beyond index 3 are ignored.
        /// </summary>
        public PrnObj_DebitNote(DataSet _dataset)
        {
            HUtil hutil = new HUtil();
            TransMasterInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[0]);
            TransItemInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[1]);
            TransAccountInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[2]);
            TransPrintTemplateInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[3]);
        }

        public DataSet GetAsDataSet()
        {
            HUtil hutil = new HUtil();
            // Converts the strings in declaration order. If one converted table cannot be added,
            // Add throws and no DataSet is returned.
            DataSet _dataset = new DataSet()
            {
                Tables = { hutil.JSONToDataTableWithJSONNet(this.TransMasterInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransItemInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransAccountInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransPrintTemplateInfo) }

            };
            return _dataset;
        }

    }

    /// <summary>
    /// Same positional four-table round trip as the other PrnObj_ types.
    /// </summary>
    public class PrnObj_PurchaseOrder
    {
        public string TransMasterInfo { get; set; }
        public string TransItemInfo { get; set; }
        public string TransAccountInfo { get; set; }
        public string TransPrintTemplateInfo { get; set; }

        public PrnObj_PurchaseOrder()
        {

        }
        /// <summary>
        /// Tables 0 to 3 become master, item, account and template text in that order.
        /// </summary>
        public PrnObj_PurchaseOrder(DataSet _dataset)
        {
            HUtil hutil = new HUtil();
            TransMasterInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[0]);
            TransItemInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[1]);
            TransAccountInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[2]);
            TransPrintTemplateInfo = hutil.DataTableToJSONWithJSONNet(_dataset.Tables[3]);
        }
        public DataSet GetAsDataSet()
        {
            HUtil hutil = new HUtil();
            // Each call converts all four strings again rather than caching, so the cost grows
            // with the size of the stored text.
            DataSet _dataset = new DataSet()
            {
                Tables = { hutil.JSONToDataTableWithJSONNet(this.TransMasterInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransItemInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransAccountInfo) ,
                            hutil.JSONToDataTableWithJSONNet(this.TransPrintTemplateInfo) }

            };
            return _dataset;
        }

    }

    /// <summary>
    /// Bundles a purchase master object with three detail tables. Only the converted text of each
    /// table is kept, so changing a table after construction does not change this object.
    /// </summary>
    public class Save_PurchaseObject
    {
        public SavePurchase PurchaseMaster { get; set; }
        public string ItemDet { get; set; }
        public string ItemTaxDet { get; set; }
        public string PurchAccDet { get; set; }

        /// <summary>
        /// The master argument is stored as given. The tables are converted in the order item, tax,
        /// account, and an exception from any one of them ends construction.
        /// </summary>
        public Save_PurchaseObject(SavePurchase PrchSrct, DataTable _ItemDet, DataTable _ItemTaxDet, DataTable _PurchAccDet)
        {
            HUtil hutil = new HUtil();
            PurchaseMaster = PrchSrct;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
            ItemTaxDet = hutil.DataTableToJSONWithJSONNet(_ItemTaxDet);
            PurchAccDet = hutil.DataTableToJSONWithJSONNet(_PurchAccDet);
        }
    }

    /// <summary>
    /// Same shape as Save_PurchaseObject, except the master is a GoodsReceipt and the account text
    /// goes into GRNAccDet.
    /// </summary>
    public class Save_GoodsReceiptObject
    {
        public GoodsReceipt GoodsReceiptMaster { get; set; }
        public string ItemDet { get; set; }
        public string ItemTaxDet { get; set; }
        public string GRNAccDet { get; set; }

        /// <summary>
        /// The fourth argument, named _PurchAccDet, is the one stored in GRNAccDet.
        /// </summary>
        public Save_GoodsReceiptObject(GoodsReceipt PrchSrct, DataTable _ItemDet, DataTable _ItemTaxDet, DataTable _PurchAccDet)
        {
            HUtil hutil = new HUtil();
            GoodsReceiptMaster = PrchSrct;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
            ItemTaxDet = hutil.DataTableToJSONWithJSONNet(_ItemTaxDet);
            GRNAccDet = hutil.DataTableToJSONWithJSONNet(_PurchAccDet);
        }
    }

    /// <summary>
    /// Pairs a sales master with item, item-tax and account detail text, all converted once here.
    /// </summary>
    public class Save_SalesObject
    {
        public SaveSales SalesMaster { get; set; }
        public string ItemDet { get; set; }
        public string ItemTaxDet { get; set; }
        public string SalesAccDet { get; set; }

        /// <summary>
        /// The fourth argument, named _PurchAccDet, fills SalesAccDet. Conversion order is item,
        /// tax, then account.
        /// </summary>
        public Save_SalesObject(SaveSales PrchSrct, DataTable _ItemDet, DataTable _ItemTaxDet, DataTable _PurchAccDet)
        {
            HUtil hutil = new HUtil();
            SalesMaster = PrchSrct;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
            ItemTaxDet = hutil.DataTableToJSONWithJSONNet(_ItemTaxDet);
            SalesAccDet = hutil.DataTableToJSONWithJSONNet(_PurchAccDet);
        }
    }

    /// <summary>
    /// Pairs a delivery note master with item, item-tax and account detail text.
    /// </summary>
    public class Save_DeliveryNoteObject
    {
        public SaveDeliveryNote DeliveryNoteMaster { get; set; }
        public string ItemDet { get; set; }
        public string ItemTaxDet { get; set; }
        public string DeliveryNoteAccDet { get; set; }

        /// <summary>
        /// The fourth table argument is stored in DeliveryNoteAccDet.
        /// </summary>
        public Save_DeliveryNoteObject(SaveDeliveryNote PrchSrct, DataTable _ItemDet, DataTable _ItemTaxDet, DataTable _PurchAccDet)
        {
            HUtil hutil = new HUtil();
            DeliveryNoteMaster = PrchSrct;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
            ItemTaxDet = hutil.DataTableToJSONWithJSONNet(_ItemTaxDet);
            DeliveryNoteAccDet = hutil.DataTableToJSONWithJSONNet(_PurchAccDet);
        }
    }

    /// <summary>
    /// Pairs a sales order master with item, item-tax and account detail text.
    /// </summary>
    public class Save_SalesOrderObject
    {
        public SaveSalesOrder SalesOrderMaster { get; set; }
        public string ItemDet { get; set; }
        public string ItemTaxDet { get; set; }
        public string SalesOrderAccDet { get; set; }

        public Save_SalesOrderObject(SaveSalesOrder PrchSrct, DataTable _ItemDet, DataTable _ItemTaxDet, DataTable _PurchAccDet)
        {
            HUtil hutil = new HUtil();
            SalesOrderMaster = PrchSrct;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
            ItemTaxDet = hutil.DataTableToJSONWithJSONNet(_ItemTaxDet);
            SalesOrderAccDet = hutil.DataTableToJSONWithJSONNet(_PurchAccDet);
        }
    }

    /// <summary>
    /// Pairs a purchase order master with three converted tables. The account text is stored under
    /// SalesOrderAccDet, so any code that reads this object by property name must use that name.
    /// </summary>
    public class Save_PurchaseOrderObject
    {
        public SavePurchaseOrder PurchaseOrderMaster { get; set; }
        public string ItemDet { get; set; }
        public string ItemTaxDet { get; set; }
        public string SalesOrderAccDet { get; set; }

        /// <summary>
        /// The fourth table argument goes to SalesOrderAccDet, not to a purchase-named property.
        /// </summary>
        public Save_PurchaseOrderObject(SavePurchaseOrder PrchSrct, DataTable _ItemDet, DataTable _ItemTaxDet, DataTable _PurchAccDet)
        {
            HUtil hutil = new HUtil();
            PurchaseOrderMaster = PrchSrct;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
            ItemTaxDet = hutil.DataTableToJSONWithJSONNet(_ItemTaxDet);
            SalesOrderAccDet = hutil.DataTableToJSONWithJSONNet(_PurchAccDet);
        }
    }

    /// <summary>
    /// Like the other voucher wrappers, but with a fifth table for references stored in RefDet.
    /// </summary>
    public class Save_CreditNoteObject
    {
        public SaveCreditNote CreditNoteMaster { get; set; }
        public string ItemDet { get; set; }
        public string ItemTaxDet { get; set; }
        public string CreditNoteAccDet { get; set; }
        public string RefDet { get; set; }

        /// <summary>
        /// Conversion runs item, tax, account, then reference. The reference step is the only extra
        /// work compared with the four-argument wrappers.
        /// </summary>
        public Save_CreditNoteObject(SaveCreditNote PrchSrct, DataTable _ItemDet, DataTable _ItemTaxDet, DataTable _PurchAccDet, DataTable _RefDet)
        {
            HUtil hutil = new HUtil();
            CreditNoteMaster = PrchSrct;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
            ItemTaxDet = hutil.DataTableToJSONWithJSONNet(_ItemTaxDet);
            CreditNoteAccDet = hutil.DataTableToJSONWithJSONNet(_PurchAccDet);
            RefDet = hutil.DataTableToJSONWithJSONNet(_RefDet);
        }
    }

    /// <summary>
    /// Pairs a debit note master with item, item-tax and account detail text.
    /// </summary>
    public class Save_DebitNoteObject
    {
        public SaveDebitNote DebitNoteMaster { get; set; }
        public string ItemDet { get; set; }
        public string ItemTaxDet { get; set; }
        public string DebitNoteAccDet { get; set; }
        public string RefDet { get; set; }

        /// <summary>
        /// Takes four tables, which are converted in the order item, tax, account.
        /// </summary>
        public Save_DebitNoteObject(SaveDebitNote PrchSrct, DataTable _ItemDet, DataTable _ItemTaxDet, DataTable _PurchAccDet)
        {
            HUtil hutil = new HUtil();
            DebitNoteMaster = PrchSrct;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
            ItemTaxDet = hutil.DataTableToJSONWithJSONNet(_ItemTaxDet);
            DebitNoteAccDet = hutil.DataTableToJSONWithJSONNet(_PurchAccDet);
        }
    }

    /// <summary>
    /// Pairs a journal master with a single ledger-line table converted to text.
    /// </summary>
    public class Save_JournalObject
    {
        public SaveJournal JournalMaster { get; set; }
        public string LedgerDet { get; set; }

        public Save_JournalObject(SaveJournal PrchSrct, DataTable _LedgerDet)
        {
            HUtil hutil = new HUtil();
            JournalMaster = PrchSrct;
            LedgerDet = hutil.DataTableToJSONWithJSONNet(_LedgerDet);
        }
    }

    /// <summary>
    /// Pairs a stock journal master with a single item table converted to text.
    /// </summary>
    public class Save_StkJournalObject
    {
        public SaveStockJournal StockJournalMaster { get; set; }
        public string ItemDet { get; set; }

        public Save_StkJournalObject(SaveStockJournal PrchSrct, DataTable _ItemDet)
        {
            HUtil hutil = new HUtil();
            StockJournalMaster = PrchSrct;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
        }
    }

    /// <summary>
    /// Pairs a manufacturing voucher with two converted tables: item lines and item composition.
    /// </summary>
    public class Save_ManufacturingVchObject
    {
        public SaveManufacturingVch ManufacturingVch { get; set; }
        public string ItemDet { get; set; }
        public string ItemComposition { get; set; }

        /// <summary>
        /// The item table is converted before the composition table, so an error in the first means
        /// the second is never read.
        /// </summary>
        public Save_ManufacturingVchObject(SaveManufacturingVch PrchSrct, DataTable _ItemDet, DataTable _ItemComposition)
        {
            HUtil hutil = new HUtil();
            ManufacturingVch = PrchSrct;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
            ItemComposition = hutil.DataTableToJSONWithJSONNet(_ItemComposition);
        }
    }

    /// <summary>
    /// Pairs a receipt master with a bill reference table converted to text.
    /// </summary>
    public class Save_RecieptObject
    {
        public SaveReciept RecieptMaster { get; set; }
        public string BillRef { get; set; }

        public Save_RecieptObject(SaveReciept SaveRcpt, DataTable _BillRef)
        {
            HUtil hutil = new HUtil();
            RecieptMaster = SaveRcpt;
            BillRef = hutil.DataTableToJSONWithJSONNet(_BillRef);
        }
    }

    /// <summary>
    /// No constructor is declared, so the implicit parameterless one leaves PaymentMaster at its
    /// default value and BillRef null. Unlike Save_RecieptObject, BillRef here is set directly as a
    /// string with no conversion step.
    /// </summary>
    public class Save_PaymentObject
    {
        public SavePayment PaymentMaster { get; set; }
        public string BillRef { get; set; }
    }

    /// <summary>
    /// Carries a sales register filter together with a config id, name and save mode. All four are
    /// stored as given and no table is converted.
    /// </summary>
    public class Save_SalesRegConFigObject
    {
        public SalesRegFilter SalesRegConFigMaster { get; set; }
        public int RptConfigId { get; set; }
        public string RptConfigName { get; set; }
        /// <summary>
        /// Passed through unchanged. This class checks no mode value.
        /// </summary>
        public string SaveMode { get; set; }

        public Save_SalesRegConFigObject(SalesRegFilter _SaveConf, int _RptConfigId, string _RptConfigName, string _SaveMode)
        {
            HUtil hutil = new HUtil();
            SalesRegConFigMaster = _SaveConf;
            RptConfigId = _RptConfigId;
            RptConfigName = _RptConfigName;
            SaveMode = _SaveMode;
        }
    }

    /// <summary>
    /// Four values for a customer category to price list link, each stored as given.
    /// </summary>
    public class Save_CustCatPListLinkObject
    {
        public int LinkId { get; set; }
        public int CustCatId { get; set; }
        public int PlistId { get; set; }
        public string SaveMode { get; set; }

        public Save_CustCatPListLinkObject(int _LinkId, int _CustCatId, int _PlistId, string _SaveMode)
        {
            LinkId = _LinkId;
            CustCatId = _CustCatId;
            PlistId = _PlistId;
            SaveMode = _SaveMode;
        }
    }

    /// <summary>
    /// The properties are declared LinkId, CustId, PlistId, ItemCatId, but the constructor takes
    /// the item category before the price list.
    /// </summary>
    public class Save_CustItemCatPListLinkObject
    {
        public int LinkId { get; set; }
        public int CustId { get; set; }
        public int PlistId { get; set; }
        public int ItemCatId { get; set; }
        public string SaveMode { get; set; }

        /// <summary>
        /// Callers must follow this parameter order. For example, (0, 5, 12, 3, mode) sets CustId
        /// to 5, ItemCatId to 12 and PlistId to 3.
        /// </summary>
        public Save_CustItemCatPListLinkObject(int _LinkId, int _CustId, int _ItemCatId, int _PlistId, string _SaveMode)
        {
            LinkId = _LinkId;
            CustId = _CustId;
            PlistId = _PlistId;
            ItemCatId = _ItemCatId;
            SaveMode = _SaveMode;
        }
    }

    /// <summary>
    /// Pairs an itemStruct master with opening-stock and pricing tables converted to text.
    /// </summary>
    public class Save_ItemDetailObject
    {
        public itemStruct ItemMaster { get; set; }
        public string ItemOpening { get; set; }
        public string ItemPricing { get; set; }

        public Save_ItemDetailObject(itemStruct _SaveItems, DataTable _ItemOpening, DataTable _ItemPricing)
        {
            HUtil hutil = new HUtil();
            ItemMaster = _SaveItems;
            ItemOpening = hutil.DataTableToJSONWithJSONNet(_ItemOpening);
            ItemPricing = hutil.DataTableToJSONWithJSONNet(_ItemPricing);
        }
    }

    /// <summary>
    /// Carries a user id and a new password string, both stored exactly as passed with no change
    /// made here.
    /// </summary>
    public class Save_UpdateUserPassWordObject
    {
        public int UserId { get; set; }
        public string NewPassWord { get; set; }
        public Save_UpdateUserPassWordObject(int _UserId, string _NewPassWord)
        {
            UserId = _UserId;
            NewPassWord = _NewPassWord;
        }
    }


    /// <summary>
    /// Carries a purchase register filter with a config id, name and save mode, all stored as
    /// given.
    /// </summary>
    public class Save_PurchaseRegConFigObject
    {
        public PurchaseRegFilter PurchaseRegConFigMaster { get; set; }

        public int RptConfigId { get; set; }
        public string RptConfigName { get; set; }
        public string SaveMode { get; set; }

        public Save_PurchaseRegConFigObject(PurchaseRegFilter _SaveConf, int _RptConfigId, string _RptConfigName, string _SaveMode)
        {
            HUtil hutil = new HUtil();
            PurchaseRegConFigMaster = _SaveConf;
            RptConfigId = _RptConfigId;
            RptConfigName = _RptConfigName;
            SaveMode = _SaveMode;
        }
    }

    /// <summary>
    /// Holds a SalesRegFilter in a property named PurchaseRegConFigMaster. Code that reads it by
    /// name must use that name.
    /// </summary>
    public class Save_SalesOrderRegConFigObject
    {
        public SalesRegFilter PurchaseRegConFigMaster { get; set; }

        public int RptConfigId { get; set; }
        public string RptConfigName { get; set; }
        public string SaveMode { get; set; }

        public Save_SalesOrderRegConFigObject(SalesRegFilter _SaveConf, int _RptConfigId, string _RptConfigName, string _SaveMode)
        {
            HUtil hutil = new HUtil();
            PurchaseRegConFigMaster = _SaveConf;
            RptConfigId = _RptConfigId;
            RptConfigName = _RptConfigName;
            SaveMode = _SaveMode;
        }
    }

    /// <summary>
    /// Carries a purchase register filter for orders, exposed through PurchaseRegConFigMaster.
    /// </summary>
    public class Save_PurchaseOrderRegConFigObject
    {
        public PurchaseRegFilter PurchaseRegConFigMaster { get; set; }

        public int RptConfigId { get; set; }
        public string RptConfigName { get; set; }
        public string SaveMode { get; set; }

        public Save_PurchaseOrderRegConFigObject(PurchaseRegFilter _SaveConf, int _RptConfigId, string _RptConfigName, string _SaveMode)
        {
            HUtil hutil = new HUtil();
            PurchaseRegConFigMaster = _SaveConf;
            RptConfigId = _RptConfigId;
            RptConfigName = _RptConfigName;
            SaveMode = _SaveMode;
        }
    }

    /// <summary>
    /// Holds a CreditNoteRegFilter, also exposed under the name PurchaseRegConFigMaster.
    /// </summary>
    public class Save_CreditNoteRegConFigObject
    {
        public CreditNoteRegFilter PurchaseRegConFigMaster { get; set; }

        public int RptConfigId { get; set; }
        public string RptConfigName { get; set; }
        public string SaveMode { get; set; }
        public Save_CreditNoteRegConFigObject(CreditNoteRegFilter _SaveConf, int _RptConfigId, string _RptConfigName, string _SaveMode)
        {
            HUtil hutil = new HUtil();
            PurchaseRegConFigMaster = _SaveConf;
            RptConfigId = _RptConfigId;
            RptConfigName = _RptConfigName;
            SaveMode = _SaveMode;
        }
    }
    /// <summary>
    /// Pairs a Scheme master with a single item table converted to text.
    /// </summary>
    public class Save_SchemeObject
    {
        public Scheme SchemeMaster { get; set; }
        public string ItemDet { get; set; }

        public Save_SchemeObject(Scheme SaveRcpt, DataTable _ItemDet)
        {
            HUtil hutil = new HUtil();
            SchemeMaster = SaveRcpt;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
        }
    }

    /// <summary>
    /// Pairs a loading sheet master with two converted tables, bill rows and bill item rows,
    /// converted in that order.
    /// </summary>
    public class Save_LoadingSheetObject
    {
        public SaveLoadingSheet LoadingSheetMaster { get; set; }
        public string BillDet { get; set; }
        public string BillItemDet { get; set; }

        public Save_LoadingSheetObject(SaveLoadingSheet LoadingSrct, DataTable _BillDet, DataTable _BillItemDet)
        {
            HUtil hutil = new HUtil();
            LoadingSheetMaster = LoadingSrct;
            BillDet = hutil.DataTableToJSONWithJSONNet(_BillDet);
            BillItemDet = hutil.DataTableToJSONWithJSONNet(_BillItemDet);
        }
    }

    /// <summary>
    /// Pairs a product composition master with its item table converted to text.
    /// </summary>
    public class Save_ProductCompositionObject
    {
        public ProductComposition ProductCompositionMaster { get; set; }
        public string ItemDet { get; set; }

        public Save_ProductCompositionObject(ProductComposition PCSrct, DataTable _ItemDet)
        {
            HUtil hutil = new HUtil();
            ProductCompositionMaster = PCSrct;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
        }
    }

    /// <summary>
    /// Three values stored as given, with no conversion or validation.
    /// </summary>
    public class Save_ConsoleAuthInfoObject
    {
        public string AuthEmail { get; set; }
        public string ConsoleDB { get; set; }
        public int RegistrationId { get; set; }

        public Save_ConsoleAuthInfoObject(string _AuthEmail, string _ConsoleDB, int _RegistrationId)
        {
            AuthEmail = _AuthEmail;
            ConsoleDB = _ConsoleDB;
            RegistrationId = _RegistrationId;
        }

    }


    /// <summary>
    /// Keeps SyncDate as the string it was given, with no parsing, and converts the order and
    /// receipt tables in that order.
    /// </summary>
    public class Save_DownloadedOrderRecieptDataObject
    {
        public int ProfileId { get; set; }
        public string SyncDate { get; set; }
        public string OrderData { get; set; }
        public string ReceiptData { get; set; }

        public Save_DownloadedOrderRecieptDataObject(int _ProfileId, string _SyncDate, DataTable _OrderData, DataTable _ReceiptData)
        {
            HUtil hutil = new HUtil();
            ProfileId = _ProfileId;
            SyncDate = _SyncDate;
            OrderData = hutil.DataTableToJSONWithJSONNet(_OrderData);
            ReceiptData = hutil.DataTableToJSONWithJSONNet(_ReceiptData);
        }
    }



    /// <summary>
    /// Pairs a collection id with a receipt id. Both are stored as given.
    /// </summary>
    public class Save_UpdateVoucherIdForMobCollectionObject
    {
        public int CollectionId { get; set; }
        public int RecieptId { get; set; }
        public Save_UpdateVoucherIdForMobCollectionObject(int _CollectionId, int _RecieptId)
        {
            HUtil hutil = new HUtil();
            CollectionId = _CollectionId;
            RecieptId = _RecieptId;

        }
    }
    /// <summary>
    /// Pairs a sales order number string with its numeric id. Both are stored as given.
    /// </summary>
    public class Save_UpdateVoucherIdForMobOrderObject
    {
        public string SalesOrderNo { get; set; }
        public int SalesOrderId { get; set; }
        public Save_UpdateVoucherIdForMobOrderObject(string _SalesOrderNo, int _SalesOrderId)
        {
            HUtil hutil = new HUtil();
            SalesOrderNo = _SalesOrderNo;
            SalesOrderId = _SalesOrderId;

        }
    }

    /// <summary>
    /// Keeps the entry date as a DateTime and converts the cash statement table to text.
    /// </summary>
    public class Save_CashStatementObject
    {
        public DateTime EntryDate { get; set; }
        public string CashStat { get; set; }

        public Save_CashStatementObject(DateTime _EntryDate, DataTable _CashStat)
        {
            HUtil hutil = new HUtil();
            EntryDate = _EntryDate;
            CashStat = hutil.DataTableToJSONWithJSONNet(_CashStat);
        }
    }

    /// <summary>
    /// Stores the id, date, description and save mode first, then converts the item table. If that
    /// conversion throws, no instance is returned.
    /// </summary>
    public class Save_PhysicalStkAdjVoucherObject
    {
        public int Id { get; set; }
        public DateTime VchDate { get; set; }
        public string Discription { get; set; }
        public string ItemDet { get; set; }
        public string SaveMode { get; set; }

        public Save_PhysicalStkAdjVoucherObject(int _Id, DateTime _VchDate, string _Discription, DataTable _ItemDet, string _SaveMode)
        {
            HUtil hutil = new HUtil();
            Id = _Id;
            VchDate = _VchDate;
            Discription = _Discription;
            SaveMode = _SaveMode;
            ItemDet = hutil.DataTableToJSONWithJSONNet(_ItemDet);
        }
    }

    /// <summary>
    /// Carries a financial year code, a books start date and an item master table converted to
    /// text.
    /// </summary>
    public class Save_SaveMasteDetBulkImport
    {

        public string FinYrCd { get; set; }
        public DateTime BooksFromDate { get; set; }
        public string ItemMasterDet { get; set; }
        public Save_SaveMasteDetBulkImport(string _FinYrCd, DateTime _BooksFromDate, DataTable _ItemMasterDet)
        {
            HUtil hutil = new HUtil();
            FinYrCd = _FinYrCd;
            BooksFromDate = _BooksFromDate;
            ItemMasterDet = hutil.DataTableToJSONWithJSONNet(_ItemMasterDet);
        }
    }


    /// <summary>
    /// Plain record with no logic. Int32 values default to 0 and strings to null until set.
    /// </summary>
    public class cnsUploadMastersType_Area
    {

        public Int32 AreaId { get; set; }
        public string AreaCode { get; set; }
        public string AreaName { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    /// <summary>
    /// Plain route record. Defaults are 0 for the ids and null for the strings.
    /// </summary>
    public class cnsUploadMastersType_Route
    {

        public Int32 RouteId { get; set; }
        public string RouteCode { get; set; }
        public string RouteName { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    /// <summary>
    /// ParentCode is an Int32 while the category's own code is a string, so the parent link is held
    /// as a number.
    /// </summary>
    public class cnsUploadMastersType_CustCat
    {
        public Int32 CustCatId { get; set; }
        public string CustCatCode { get; set; }
        public string CustCatName { get; set; }
        public Int32 ParentCode { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    /// <summary>
    /// Same layout as the customer category record, with a numeric ParentCode and a string code.
    /// </summary>
    public class cnsUploadMastersType_CustGroup
    {
        public Int32 CustGroupID { get; set; }
        public string CustGroupCode { get; set; }
        public string CustGroupName { get; set; }
        public Int32 ParentCode { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    /// <summary>
    /// Flat ledger record that holds contact, tax, credit, flag and bank fields together. Unset
    /// numbers stay 0, bools stay false and strings stay null.
    /// </summary>
    public class cnsUploadMastersType_Ledger
    {
        /// <summary>
        /// ledgerId and SurchargeParentLedger are long, while the other ids in this record are
        /// Int32.
        /// </summary>
        public long ledgerId { get; set; }

        public string LedgerCode { get; set; }
        public string LedgerName { get; set; }
        public string LedgerShortName { get; set; }
        public string LedgerThirdPartyName { get; set; }
        public Int32 AccountHeadId { get; set; }
        public string Add1 { get; set; }
        public string Add2 { get; set; }
        public string Add3 { get; set; }
        public string Add4 { get; set; }
        public Int32 StateId { get; set; }
        public string LandMark { get; set; }
        public string PinCode { get; set; }
        public string ContPerson { get; set; }
        public string Mobile { get; set; }
        public string Phone { get; set; }
        public string EmailId { get; set; }
        public string TinNo { get; set; }
        public string GSTIN { get; set; }
        public string FoodLicNo { get; set; }
        public string DrugLicNo { get; set; }
        public string CstNo { get; set; }
        public string PanNo { get; set; }
        public string PrivilageCardCode { get; set; }
        public Int32 CustCatId { get; set; }
        public Int32 CustGroupID { get; set; }
        public Int32 AreaId { get; set; }
        public Int32 RouteId { get; set; }
        public Int32 EmplCatId { get; set; }
        /// <summary>
        /// The credit limits, balances and percent are decimal, so they keep exact base-10 values
        /// rather than binary floating point.
        /// </summary>
        public decimal BillWiseCreditLimit { get; set; }
        public Int32 BillWiseCreditDays { get; set; }
        public decimal OverallCreditLimit { get; set; }
        public Int32 MaxNoOfPendingBills { get; set; }
        public bool SeriesWiseBlocking { get; set; }
        /// <summary>
        /// Every bool flag in this record defaults to false, so a record that is never set counts
        /// as inactive and not a customer.
        /// </summary>
        public bool IsActive { get; set; }
        public bool IsSpecial { get; set; }
        public bool IsInterState { get; set; }
        public bool IsBranch { get; set; }
        public bool IsVatOnMrp { get; set; }
        public bool IsForm45 { get; set; }
        public bool IsTaxExempted { get; set; }
        public bool IsGSTRegistered { get; set; }
        public string SalesBillSeries { get; set; }
        public string PurchaseBillSeries { get; set; }
        public decimal PrivilagePointsBalance { get; set; }
        public bool IsCustomer { get; set; }
        public bool IsSupplier { get; set; }
        public bool IsEmployee { get; set; }
        public bool ShowInTransactionVouchers { get; set; }
        public bool ShowInPurchaseVch { get; set; }
        public bool ShowInSalesVch { get; set; }
        public bool ShowInCreditNoteVch { get; set; }
        public bool ShowInDebitNoteVch { get; set; }
        public string PartyBankName { get; set; }
        public string PartyBankIFSC { get; set; }
        public string PartyBankAccNo { get; set; }
        public bool IsSurcharge { get; set; }
        /// <summary>
        /// Typed as long to match ledgerId, so it can hold any value that ledgerId can.
        /// </summary>
        public long SurchargeParentLedger { get; set; }
        public decimal SurchargePercent { get; set; }
        public decimal PrivilagePointsOpnBalance { get; set; }
        public string ConnectedBankingAccNo { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    /// <summary>
    /// Item category record with a numeric ParentCode, like the customer category record.
    /// </summary>
    public class cnsUploadMastersType_ItemCat
    {
        public Int32 ItemCatId { get; set; }
        public string ItemCatCode { get; set; }
        public string ItemCatName { get; set; }
        public Int32 ParentCode { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    /// <summary>
    /// Item group record with the same numeric ParentCode layout as the other grouping records.
    /// </summary>
    public class cnsUploadMastersType_ItemGroup
    {
        public Int32 ItemGroupId { get; set; }

        public string ItemGroupCode { get; set; }
        public string ItemGroupName { get; set; }
        public Int32 ParentCode { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    #endregion

}
