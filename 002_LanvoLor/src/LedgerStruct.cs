/*
 * Holds a full ledger master record: codes and names, address and contact fields, tax and licence
 * numbers, category, group, area and route links with their display names, credit rules,
 * party-type flags, bank details, opening balance and GST fields. Every member is an
 * auto-implemented property with no checks, so strings start null, numbers 0, flags false and
 * trndate DateTime.MinValue. SaveMode, UserId and MachineName close it, matching most DataStructs
 * records.
 */
using System;
using System.Windows;
using System.Data.SqlClient;

namespace DataStructs
{
    public class LedgerStruct
    {
        /// <summary>
        /// Lower-case ledgerId differs from the LedgerId spelling used by the other DataStructs
        /// records, so name-matched copying must account for the case.
        /// </summary>
        public int ledgerId { set; get; }
        public string LedgerCode { set; get; }
        public string LedgerName { set; get; }
        public string LedgerShortName { set; get; }
        public string LedgerThirdPartyName { set; get; }
        public int AccountHeadId { set; get; }
        public string Add1 { set; get; }
        public string Add2 { set; get; }
        public string Add3 { set; get; }
        public string Add4 { set; get; }
        public string LandMark { set; get; }
        public string PinCode { set; get; }
        public string ContPerson { set; get; }
        public string Mobile { set; get; }
        public string Phone { set; get; }
        public string EmailId { set; get; }
        public string TinNo { set; get; }
        public string FoodLicNo { set; get; }
        public string DrugLicNo { set; get; }
        public string PanNo { set; get; }
        public string CstNo { set; get; }
        /// <summary>
        /// Kept as a string here, while SaveSales and SaveDeliveryNote hold PrivilageCardCode as
        /// Int64, so moving the value between them needs a parse or ToString.
        /// </summary>
        public string PrivilageCardCode { set; get; }
        /// <summary>
        /// Each of these ids has a matching name string further down, such as CustCatName or
        /// RouteName; the type keeps the id and name as separate values and does not keep them in
        /// step.
        /// </summary>
        public int CustCatID { set; get; }
        public int CustGroupID { set; get; }
        public int AreaId { set; get; }
        public int RouteID { set; get; }
        public int EmplCatId { set; get; }
        public double BillWiseCreditLimit { set; get; }
        public int BillWiseCreditDays { set; get; }
        public double OverallCreditLimit { set; get; }
        public int MaxNoOfPendingBills { set; get; }
        public bool SeriesWiseBlocking { set; get; }
        public bool IsActive { set; get; }
        public bool IsInterState { set; get; }
        public bool IsSpecial { set; get; }
        public bool IsVatOnMrp { set; get; }
        public bool IsForm45 { set; get; }
        public bool IsTaxExempted { set; get; }
        public string ListName { set; get; }
        /// <summary>
        /// IsCustomer, IsSupplier, IsEmployee and IsBranch are independent bools, so the type lets
        /// any combination of them be true at once.
        /// </summary>
        public bool IsCustomer { set; get; }
        public bool IsSupplier { set; get; }
        public bool IsEmployee { set; get; }
        public bool IsBranch { set; get; }
        public string CustCatName { set; get; }
        public string CustGroupName { set; get; }
        public string AreaName { set; get; }
        public string RouteName { set; get; }
        public string EmplCatName { set; get; }
        public string PartyBankName { set; get; }
        public string PartyBankIFSC { set; get; }
        public string PartyBankAccNo { set; get; }
        public string SalesBillSeries { set; get; }
        public string PurchaseBillSeries { set; get; }
        public int FinYear { set; get; }
        /// <summary>
        /// Left unset, trndate holds DateTime.MinValue.
        /// </summary>
        public DateTime trndate { set; get; }
        /// <summary>
        /// A free string beside OpeningBalance; the type places no limit on what it contains.
        /// </summary>
        public string DrOrCr { set; get; }
        public double OpeningBalance { set; get; }
        public string GSTIN { set; get; }
        public int StateId { set; get; }
        public bool IsGSTRegistered { set; get; }
        public bool UpdateOutStanding { set; get; }
        public int ConsoleId { set; get; }
        public int ServerId { set; get; }
        public int ConsoleClientId { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
 
}
