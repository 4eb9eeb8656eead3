/*
 * Declares a delegate for methods that build a WPF Visual, plus plain data structs: version and
 * licence dates, the fields of a payment-receipt or sales-bill text message, lookup lists for
 * loading items in bulk, and an item id paired with its MRP. The structs have only public fields
 * and no logic, and most values, amounts and dates included, are held as strings.
 */
using System;
using System.Windows.Media;
using System.Windows;

namespace LanvoLor
{
    public delegate Visual CreateContentDelegate();

    public struct VersionInfo
    {
        public string Version;
        public string ReleaseDate;
        public string UpdateUrl;
        public string LastUpDate;

        public string ApplicationUID;

        public string ActivationDate;
        public string LicLastValidatedDate;
    }

    public struct ReceiptSMSData
    {
        public string PaymentType;
        public string Amount;
        public string ReceiptNumber;
        public string OutStanding;
        public string PartyPhoneNo;
        public string PartyName;
    }

    public struct SalesBillSMSData
    {
        public string BillType;
        public string Amount;
        public string BillNumber;
        public string BillDate;
        public string OutStanding;
        public string PartyPhoneNo;
        public string PartyName;
    }

    public struct ItemBulkLoadParameters
    {
        public string _UserAccessLevel;
        public int itemId;
        public NameIdListObjList ItemCategory;

        /// <summary>
        /// Group
        /// </summary>
        public NameIdListObjList itemGroup;
        public NameIdListObjList Unit;
        public NameIdListObjList TaxGroup;
        public NameIdListObjList TaxConfiguration;
    }

    public struct ItemIdMrp
    {
        /// <summary>
        /// Unlike the message structs, the id and MRP here are numeric.
        /// </summary>
        public long ItemId;
        public double Mrp;
    }
}
