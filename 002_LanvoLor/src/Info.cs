/*
 * Plain data carriers for an accounting and billing program: fixed application and messaging
 * settings, licence and access records, master records (units, ledgers, price lists, services,
 * items, series), a flattened bill for printing, and per-screen default values. None of the types
 * holds logic beyond property initializers and one constructor, so every value is set and read by
 * code elsewhere. Many master types repeat the same trailing set of SaveMode, UserId, MachineName
 * and often ConsoleId and ServerId, so a record can be handed to shared save code without extra
 * context. Defaults come only from C# rules and the initializers written here.
 */
using MahApps.Metro;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Management;


namespace DataStructs
{
	/// <summary>
	/// Settings are public fields with initializers rather than properties, so every new instance
	/// starts with the same built-in values and callers may overwrite them freely. WPF data binding
	/// resolves properties, not fields, so these members cannot be bound directly in XAML.
	/// </summary>
	public class ApplicationConfig
	{
		public string ApplicationName = "DORMEFEN 2013";
		public string CompanyDomain = "www.vendor.example";
		public string SupportEmail = "customersupport@vendor.example";

		public string EmailSenderHost = "mail.vendor.example";

		/// <summary>
		/// The port is kept as text, not an int, so any consumer must parse it before use, and a
		/// non-numeric value only fails at that parse.
		/// </summary>
		public string EmailSenderPort = "587";

		/// <summary>
		/// The flag is a string, not a bool, so it is read by comparing or parsing text; the value
		/// here is upper case, so a case-sensitive comparison against another casing would not
		/// match.
		/// </summary>
		public string EmailSenderEnableSSl = "FALSE";

		public string EmailSenderId = "itservices@vendor.example";

		public string EmailSenderPwd = "<EMAIL_SENDER_PASSWORD>";

		public string LicFileURL = "http://www.vendor.example/LIC/";

		public string UpdateURL = "http://www.vendor.example/HDataStore/DormeFenUpdateFiles/";
		public string VASUrl = "http://www.vendor.example/HDataStore/DormeFenUpdateFiles/";

		/// <summary>
		/// Starts empty, so any code that needs a messaging address gets an empty string until a
		/// value is assigned.
		/// </summary>
		public string TransactionSMSUrl = "";

		/// <summary>
		/// Another text-encoded flag, held in upper case like the SSL setting, so it needs the same
		/// kind of comparison.
		/// </summary>
		public string DisplayLogo = "TRUE";

		/// <summary>
		/// A single default country name used wherever the instance is created without overriding
		/// it.
		/// </summary>
		public string Country = "INDIA";
	}

	/// <summary>
	/// Every message template and the URL start as empty strings, never null, so callers can test
	/// for no content with a length or empty check without a null guard.
	/// </summary>
	public class SMSConfig
	{
		public string Url = "";


		#region Transaction Content Info
		/// <summary>
		/// The templates are grouped by use (transaction, reminder, greeting, offer) only through
		/// regions; the compiler treats them as one flat list of fields.
		/// </summary>
		public string TransactionSalesSMSContent = "";
		public string TransactionReceiptSMSContent = "";
		public string TransactionPaymentSMSContent = "";


		public string TransactionDeliveryNoteSMSContent = "";
		public string TransactionGRNSMSContent = "";
		#endregion


		#region Reminder Content Info

		public string RemindersContentOutstandingAlert = "";
		public string RemindersContentBillDue = "";
		#endregion

		#region Greetings Content Info
		public string GreetingsBirthday = "";
		public string GreetingsBirthdayMonth = "";
		public string GreetingsAnniversary = "";
		public string GreetingsAnniversaryMonth = "";
		#endregion

		#region Offers Content Info
		/// <summary>
		/// Four numbered offer slots exist as separate fields; adding a fifth means adding a field,
		/// since there is no collection here.
		/// </summary>
		public string Offers1 = "";
		public string Offers2 = "";
		public string Offers3 = "";
		public string Offers4 = "";
		#endregion
	}

	/// <summary>
	/// Holds identity and licence values for one machine as plain strings, including dates, so any
	/// date comparison requires parsing first. CloudUserId starts at 0 and every string at empty.
	/// </summary>
	public class CloudAccessConfig
	{
		public int CloudUserId = 0;
		public string CloudUserName = "";
		public string HardDiskSerial = "";
		public string MacAddress = "";

		public string LocalMachineName = "";
		public string ActivationDate = "";
		public string ValidityFrom = "";
		public string ValidityTo = "";
		public string LicenseKey = "";
		public string ClientAccessToken = "";
	}


	/// <summary>
	/// Repeats each field of CloudAccessConfig and adds RegEmailId, RegId and CNSDb. The two
	/// classes share no base type, so a field added to one must be added to the other by hand to
	/// keep them matching.
	/// </summary>
	public class ConsoleAccessConfig
	{
		public int CloudUserId = 0;
		public string CloudUserName = "";
		public string HardDiskSerial = "";
		public string MacAddress = "";

		public string LocalMachineName = "";
		public string ActivationDate = "";
		public string ValidityFrom = "";
		public string ValidityTo = "";
		public string LicenseKey = "";
		public string ClientAccessToken = "";

		public string RegEmailId = "";
		public string RegId = "";
		public string CNSDb = "";

	}
	/// <summary>
	/// A loyalty rule record: PointsPer100 and PointValue are doubles and PointValidity an int, and
	/// nothing here links them, so any calculation and its rounding happen in the calling code.
	/// </summary>
	public class RewardsSlab
	{
		public int RewardSlabId { get; set; }
		public int CustCatID { get; set; }
		public Double PointsPer100 { get; set; }
		public Double PointValue { get; set; }
		public int PointValidity { get; set; }
		public int ConsoleId { get; set; }
		public int ServerId { get; set; }
		public bool IsActive { get; set; }
		public string SaveMode { get; set; }
		public int UserId { get; set; }
		public string MachineName { get; set; }
	}

	/// <summary>
	/// Every option is an auto-property with no initializer, so a freshly constructed instance has
	/// each one set to false until the caller loads the real values.
	/// </summary>
	public class CompanyConf
    {
		public bool WINDOWSPRINT { get; set; }
		public bool HALFPAGEPRINTING { get; set; }
		public bool PRINTPREVIEW { get; set; }
		/// <summary>
		/// The split across two lines is only layout; it is an ordinary bool auto-property like the
		/// others.
		/// </summary>
		public bool
			AllowMinusStock { get; set; }
		public 
			bool TSPLBarcodePrinting { get; set; }
		public bool INPUTSCHEMEPERINBILLING { get; set; }
		public bool INPUTSCHEMEAMTINBILLING { get; set; }

		public bool INPUTDISCPERINBILLING { get; set; }
		public bool INPUTDISCAMTINBILLING { get; set; }
		public bool INPUTMRPINBILLING { get; set; }
		public bool INPUTUNITINBILLING { get; set; }
		public bool INPUTFREEINBILLING { get; set; }
		public bool INPUTREPLACEMENTINBILLING { get; set; }
		public bool LANDINGCOSTEXCLUSIVEOFDISCOUNTS { get; set; }
		public bool LANDINGCOSTEXCLUSIVEOFTAX { get; set; }
		public bool UNIFLEXMOBILESYNC { get; set; }
		public bool FIELDMAXMOBILESYNC { get; set; }
		public bool CONTINOUSPRINTINGDOSMODE { get; set; }
		public bool ROUTEWISEBILLING { get; set; }
		public bool COMPUTESELLINGRATEONSALESMARGIN { get; set; }
		public bool COMPUTETAXABLERATEFROMMRP { get; set; }
		public bool DISABLEFUZZYSEARCH { get; set; }
		public bool DISPLAYDISCRIPTIONINSTOCKREPORTS { get; set; }
		public bool COMPOUNDEDVAT { get; set; }
		public bool DISABLEBARCODESCANNINGINSALES { get; set; }
		public bool SENDSMSFORBILLSANDRECEIPTS { get; set; }
		public bool COMPOUNDEDTAX { get; set; }
		public bool APPLYSCHEMESBEFORETAX { get; set; }

		public bool HORIZONSYNCSERVER { get; set; }
		public bool INNOVITIPAYMENTINTERGRATION { get; set; }
		public bool SHOWRAWMATERIALSINBILLING { get; set; }
    }

	/// <summary>
	/// Per-user permission switches; as bool auto-properties without initializers, every right is
	/// false on a new instance, so a user has none of these overrides until they are explicitly
	/// set.
	/// </summary>
	public class UserSplRights
	{
		public bool
			DisplayCostingInSales
		{ get; set; }
		public bool
			OverRideCreditCheckInSales
		{ get; set; }
		public bool
			OverRideCostCheckInSales
		{ get; set; }
		public bool OverRideStockCheckInSales
		{ get; set; }

		/// <summary>
		/// The AlterAudited flags come one per voucher kind, so granting a right for a new kind
		/// needs a new property here.
		/// </summary>
		public bool AlterAuditedTransactionsInPurchase
		{ get; set; }
		public bool AlterAuditedTransactionsInCreditNote
		{ get; set; }
		public bool AlterAuditedTransactionsInDebitNote
		{ get; set; }
		public bool AlterAuditedTransactionsInReciept
		{ get; set; }


		public bool AlterAuditedTransactionsInPayment
		{ get; set; }
		public bool AlterAuditedTransactionsInManufactureing
		{ get; set; }
		public bool AlterAuditedTransactionsInStockJournal
		{ get; set; }
		public bool AlterAuditedTransactionsInJournal
		{ get; set; }

		

		public bool DisableRateEditingInSales
		{ get; set; }

		public bool EnableTinNumberEditing
		{ get; set; }


		public bool DisableDiscountEditingInSales
		{ get; set; }

		public bool DisableSchemeEditingInSales
		{ get; set; }

	}

	/// <summary>
	/// Describes a registered device with its own numbering series for orders, returns and
	/// receipts, stored as separate strings; SalesManId links the device to one salesperson by id.
	/// </summary>
	public class DeviceInfo
	{
		public int DeviceId { get; set; }
		public string DeviceName { get; set; }

		public string DeviceUID { get; set; }
		public string DeviceRegKey { get; set; }
		public int SalesManId { get; set; }

		public string OrderSeries { get; set; }
		public string ReturnSeries { get; set; }
		public string ReceiptSeries { get; set; }
		public string DeviceUserName { get; set; }
		public string DevicePassword { get; set; }

		public string SaveMode { get; set; }
	}

	/// <summary>
	/// One ordered line: quantities, free and replacement quantities are doubles so fractions are
	/// allowed, and discount and scheme each have both a percent and an amount field that nothing
	/// here keeps consistent.
	/// </summary>
	public class OrderItemDet {
		public int ItemId { get; set; }
		public double Qty { get; set; }
		public double FreeQty { get; set;}
		public double RplQty { get; set; }
		public double DiscPercent { get; set; }
		public double DiscAmount { get; set; }
		public double SchPercent { get; set; }
		public double SchAmount { get; set; }
		/// <summary>
		/// When true the Qty is expressed in cases rather than base units; no conversion is done in
		/// this type.
		/// </summary>
		public bool OrderquantityInCase { get; set; }
	}

	/// <summary>
	/// A flattened, print-ready bill header. Some totals are strings and others doubles, so a
	/// template mixing them must treat the string ones as already formatted text and format the
	/// double ones itself. Delivery-party fields (the Del prefix) sit beside billing-party fields
	/// (the M prefix) so both addresses print from one object.
	/// </summary>
	public class PrnBill
	{
		#region Variables
		public string MSeries { get; set; }
		public int MVno { get; set; }
		public string MBillDate { get; set; }
		public string MCustname { get; set; }
		public string MDiscription { get; set; }
		public string MAdd1 { get; set; }
		public string MAdd2 { get; set; }
		public string MAdd3 { get; set; }
		public string MPhone { get; set; }
		public string MMobile { get; set; }
		public string MPinCode { get; set; }
		public string MTin { get; set; }
		public string MDrugLicNo { get; set; }
		public string MFoodLicNo { get; set; }
		public string MCstNo { get; set; }
		public string MPanNo { get; set; }
		public string MPoNo { get; set; }
		public string MPoDate { get; set; }
		/// <summary>
		/// These header totals are strings, so changing one to a number changes every template or
		/// formatter that reads it.
		/// </summary>
		public string MItemTotal { get; set; }
		public string MTaxTotal { get; set; }
		public string MDiscountTotal { get; set; }
		public string MSchemeTotal { get; set; }
		public string MGrandTotal { get; set; }
		public string MTaxableAmt { get; set; }
		public string MRoundOFF { get; set; }
		public string MDelThrough { get; set; }
		public string MDestination { get; set; }
		public string MDelNoteNo { get; set; }
		public string MFormType { get; set; }
		public bool MIsCash { get; set; }
		public bool MIsVatOnMrp { get; set; }
		/// <summary>
		/// From here the cess, weight and service totals are doubles and default to 0 rather than
		/// null.
		/// </summary>
		public double MCessTotal { get; set; }
		public double MNetweight { get; set; }
		public double MServiceTotal { get; set; }
		public double MServiceDiscounts { get; set; }
		public double MServiceTaxAmount { get; set; }
		public double MCessOnST { get; set; }
		public double MServiceNetAmount { get; set; }
		public double MItemNetAmount { get; set; }
		public double MNetTotal { get; set; }
		public string AmountInWords { get; set; }
		public string CreditCardHolderName { get; set; }
		public string Narration { get; set; }
		public string ChqNo { get; set; }
		public string SalesmanName { get; set; }
		public string Deliveryman { get; set; }
		public string DiscNarr { get; set; }
		public string MBillType { get; set; }

		public string MPurchaseOrderNumber { get; set; }
		public string MPurchaseOrderDate { get; set; }
		public string MDispatchThrough { get; set; }
		public string MVehicleNumber { get; set; }
		public string MDriverName { get; set; }
		public string MDeliveryNoteNumber { get; set; }
		public string MGatePassNumber { get; set; }
		/// <summary>
		/// Bill cash-discount percentage, outstanding balance and other discounts and charges are
		/// numeric, unlike the string totals above.
		/// </summary>
		public Double MBillCashDiscPer { get; set; }
		public Double MOutStanding { get; set; }
		public string MPriceList { get; set; }
		public Double MOtherDiscounts { get; set; }
		public Double MOtherCharges { get; set; }
		public string MStateCode { get; set; }
		public string MStateName { get; set; }
		public string MGSTIN { get; set; }
		public string DelLedgerName { get; set; }
		public string DelDiscription { get; set; }
		public string DelAdd1 { get; set; }
		public string DelAdd2 { get; set; }
		public string DelAdd3 { get; set; }
		public string DelPinCode { get; set; }
		public string DelPhone { get; set; }
		public string DelMobile { get; set; }
		public string DelDrugLicNo { get; set; }
		public string DelFoodLicNo { get; set; }
		public string EwayBillNo { get; set; }
		/// <summary>
		/// Loyalty balance and points credited are carried with the bill so they can be printed
		/// with it.
		/// </summary>
		public Double MPrivilagePointsBalance { get; set; }
		public Double MPointsCredited { get; set; }
		#endregion
	}
	/// <summary>
	/// A stored user account; the password is a plain string property with no hashing or handling
	/// in this type.
	/// </summary>
	public class UserInfo
	{
		public int Id { get; set; }
		public string UserName { get; set; }

		public string PassWord { get; set; }

		public bool IsAdministrator { get; set; }
		public int ConsoleId { get; set; }
		public int ServerId { get; set; }
		public bool IsActive { get; set; }
		public string SaveMode { get; set; }
		public int UserId { get; set; }
		public string MachineName { get; set; }
	}

	/// <summary>
	/// Describes the signed-in session. Unlike most types here it has defaults, so code reading it
	/// before login still gets a name, a machine and an id.
	/// </summary>
	public class CurrentUser
	{
		public bool IsAdmin { get; set; }
		public bool IsTech { get; set; }
		/// <summary>
		/// Defaults to the text NA rather than null, so string operations on it do not need a null
		/// check.
		/// </summary>
		public string UserName { get; set; } = "NA";
		/// <summary>
		/// Evaluated once when each instance is created, from the current process environment, so
		/// it reflects the machine running the code.
		/// </summary>
		public string MachineName { get; set; } = Environment.MachineName;
		/// <summary>
		/// Defaults to 1, not 0, so records stamped from an unset session carry user id 1.
		/// </summary>
		public int UserId { get; set; } = 1;
	}

	/// <summary>
	/// A unit of measure master record; AllowDecimal decides whether fractional quantities are
	/// accepted for this unit by whatever code checks it.
	/// </summary>
	public class Unit
	{
		public int Id { get; set; }
		public string Code { get; set; }
		public string Name { get; set; }
		public string ListName { get; set; }
		public bool AllowDecimal { get; set; }

		/// <summary>
		/// UQCId and EWBUnitId are separate id fields, so one unit can map to two external unit
		/// codes.
		/// </summary>
		public int UQCId { get; set; }
		public int EWBUnitId { get; set; }

		public int ConsoleId { get; set; }
		public int ServerId { get; set; }
		public string SaveMode { get; set; }
		public int UserId { get; set; }
		public string MachineName { get; set; }
	}

	/// <summary>
	/// SchemeId is a long while most other ids here are int, so code copying it into an int field
	/// can lose values above int.MaxValue.
	/// </summary>
	public class Scheme
    {
		public long SchemeId { get; set; }
		public string SchemeName { get; set; }
		/// <summary>
		/// Without initializers both dates start at DateTime.MinValue, so a new scheme compares as
		/// already ended until the dates are assigned.
		/// </summary>
		public DateTime SchemeBeginDate { get; set; }
		public DateTime SchemeEndDate { get; set; }
		public bool IsActive { get; set; }
		public int UserId { get; set; }
		public string MachineName { get; set; }
		public string SaveMode { get; set; }
	}

	/// <summary>
	/// Pairs a company name with that company's billing-screen defaults so they can be stored per
	/// company.
	/// </summary>
	public class BillingScrTempValuesSettings
    {
		public string CompanyName { get; set; } = "";
		/// <summary>
		/// This initializer runs before the constructor body, so the default instance is built and
		/// then replaced; passing null to the constructor leaves Settings null.
		/// </summary>
		public BillingScrTempValues Settings { get; set; } = new BillingScrTempValues();

        /// <summary>
        /// Being the only constructor, it removes the implicit parameterless one, so code that
        /// needs to create instances without arguments cannot build this type.
        /// </summary>
        public BillingScrTempValuesSettings(string _CompanyName, BillingScrTempValues _Settings)
        {
            CompanyName = _CompanyName;
			Settings = _Settings;
        }
    }

	/// <summary>
	/// Defaults for the billing screen. The dates take DateTime.Now when each instance is built,
	/// not at first use, so an object kept across midnight keeps the earlier day.
	/// </summary>
	public class BillingScrTempValues
    {
		public string Series { get; set; } = "";
		public DateTime EntryDate { get; set; } = DateTime.Now;
		public DateTime SrchFromDate { get; set; } = DateTime.Now;
		public DateTime SrchToDate { get; set; } = DateTime.Now;
		public string SalesMan { get; set; } = "";
		/// <summary>
		/// The name strings default empty while the id fields default to non-zero values, so a
		/// fresh instance has ids with no matching display names until both are loaded.
		/// </summary>
		public int SalesManId { get; set; } = 25;
		public string DeliveryMan { get; set; } = "";
		public int DeliveryManId { get; set; } = 26;
		public string Route { get; set; } = "";
		public int RouteId { get; set; } = 1;
		public string Godown { get; set; } = "";
		public int GodownId { get; set; } = 1;
		/// <summary>
		/// New bills default to cash.
		/// </summary>
		public bool IsCash { get; set; } = true;
		public string PriceList { get; set; } = "";
		public int PriceListId { get; set; } = 1;
	}

	/// <summary>
	/// Unlike the billing defaults, nothing here has an initializer: Series and SalesMan start
	/// null, the dates at DateTime.MinValue and the flags at false, so callers must fill them
	/// before showing the screen.
	/// </summary>
	public class RcptScrTempValues
    {
		public string Series { get; set; }
		public DateTime EntryDate { get; set; }
		public DateTime SrchFromDate { get; set; }
		public DateTime SrchToDate { get; set; }
		public string SalesMan { get; set; }
		public int SalesManId { get; set; }
		public bool IsCash { get; set; }
		public bool IsAutoRef { get; set; }
	}

	/// <summary>
	/// Same pattern as the receipt defaults: no initializers, so each date starts at
	/// DateTime.MinValue and IsAutoRoundOff at false.
	/// </summary>
	public class PurchaseScrTempValues
    {
		public string Series { get; set; }
		public DateTime EntryDate { get; set; }
		public DateTime InvDate { get; set; }
		public DateTime SrchFromDate { get; set; }
		public DateTime SrchToDate { get; set; }
		public bool IsAutoRoundOff { get; set; }
    }

	/// <summary>
	/// Machine and installation settings. Every string starts empty rather than null, while the
	/// counts and ConnectionTimeout start at 0 and the flags at false.
	/// </summary>
	public class SoftwareInfo
	{
		#region Variables
		public string ServerName { get; set; } = "";
		public string BackupPath { get; set; } = "";
		public string LogoPath { get; set; } = "";
		public string DBName { get; set; } = "";
		public string Password { get; set; } = "";
		public string AppPath { get; set; } = "";
		/// <summary>
		/// Line counts for half-page and full-page printing default to 0, so they must be set
		/// before being used as page sizes.
		/// </summary>
		public int HalfPageLineCount { get; set; }
		public int FullPageLineCount { get; set; }
		public string Pos { get; set; } = "";
		public bool IsServer { get; set; }
		public bool IsLite { get; set; }
		public bool LICStatus { get; set; }
		public string TouchScreen { get; set; } = "";
		public string AUTOLOADCOMPANY { get; set; } = "";
		public string VASUrl { get; set; } = "";
		public int ConnectionTimeout { get; set; }

		public string RemoteLogin { get; set; } = "";

		public string RemoteResourceURL { get; set; } = "";

		public string InnovitiURL { get; set; } = "";
		public string InnovitiLedgerName { get; set; } = "";
		#endregion 
	}

	/// <summary>
	/// A generic code-and-name record; TableName carries which table the row belongs to, so one
	/// type can serve several simple masters.
	/// </summary>
	public class SimpleEntityStruct
	{
		#region Variables 
		public int Id { get; set; }
		public string Code { get; set; }
		public string Name { get; set; }
		public string ListName { get; set; }
		public int ConsoleId { get; set; }
		public int ServerId { get; set; }
		public string TableName { get; set; }
		public string SaveMode { get; set; }
		public int UserId { get; set; }
		public string MachineName { get; set; }
		#endregion
	}

	#region  ConnectedBankingRegStruct
	/// <summary>
	/// Registration record for a bank link; RegStatus is a bool, so only registered or not is
	/// recorded, with no intermediate state.
	/// </summary>
	public class ConnectedBankingRegStruct
	{
		#region Variables 
		public int BankingRegId { get; set; }
		public string BankName { get; set; }
		public string AggregatorId { get; set; }
		public string BankId { get; set; }
		public string BankUserId { get; set; }
		public string AliasId { get; set; }
		public string AggregatorName { get; set; }
		public string UniqueRegNo { get; set; }
		public string BankIFSC { get; set; }
		public bool RegStatus { get; set; }
		public string SaveMode { get; set; }
		public int UserId { get; set; }
		public string MachineName { get; set; }

		#endregion

	}
	#endregion 

	#region SaveSeries
	/// <summary>
	/// Defines one voucher numbering series; TrnCode ties it to a transaction kind and IsManual
	/// marks series whose numbers are typed rather than generated.
	/// </summary>
	public class SaveSeries
	{
		#region Variables 
		public string Series { get; set; }
		public int TrnCode { get; set; }
		public bool IsActive { get; set; }
		public bool IsManual { get; set; }
		public string FormType { get; set; }
		public string SupplyType { get; set; }
		/// <summary>
		/// StartingNo is an int that defaults to 0 when not set.
		/// </summary>
		public int StartingNo { get; set; }
		public string Declaration { get; set; }
		public string BillTemplateFile { get; set; }
		public int ConsoleId { get; set; }
		public int ServerId { get; set; }
		public string SaveMode { get; set; }
		public int UserId { get; set; }
		public string MachineName { get; set; }
		#endregion
	}
	#endregion 

	#region Ledger
	/// <summary>
	/// Unlike most masters, several members have explicit initializers equal to the C# defaults (0
	/// and false), so removing them changes nothing; trndate has none and starts at
	/// DateTime.MinValue.
	/// </summary>
	public class Ledger
	{
		#region Variables 
		public int ledgerId { get; set; } = 0;
		public string LedgerCode { get; set; }
		public string LedgerName { get; set; }
		public int AccountHeadId { get; set; } = 0;
		public string ListName { get; set; }
		/// <summary>
		/// Debit or credit side is held as text, so comparisons depend on the exact strings the
		/// rest of the program writes.
		/// </summary>
		public string DrOrCr { get; set; }
		public double Amount { get; set; } = 0;
		public int FinYear { get; set; } = 0;
		public DateTime trndate { get; set; }
		public bool ShowInTransactionVouchers { get; set; }
		public bool ShowInPurchaseVch { get; set; }
		public bool ShowInSalesVch { get; set; }
		public bool ShowInCreditNoteVch { get; set; }

		public bool ShowInDebitNoteVch { get; set; }
		/// <summary>
		/// A surcharge ledger points at its parent through SurchargeParentLedger and carries its
		/// own SurchargePercent; nothing here checks that the parent exists.
		/// </summary>
		public bool IsSurcharge { get; set; }
		public int SurchargeParentLedger { get; set; }
		public double SurchargePercent { get; set; }
		public string GSTIN { get; set; }
		public int StateId { get; set; }
		public int ConsoleId { get; set; } = 0;
		public int ServerId { get; set; } = 0;
		public bool IsGSTRegistered { get; set; } = false;
		public bool IsInterState { get; set; } = false;
		public bool IsActive { get; set; } = false;
		/// <summary>
		/// ConnectedBankingRegId links to a ConnectedBankingRegStruct by its BankingRegId; 0 here
		/// means no link has been set.
		/// </summary>
		public int ConnectedBankingRegId { get; set; } = 0;

		public string ConnectedBankingAccNo { get; set; }

		public string SaveMode { get; set; }
		public int UserId { get; set; }
		public string MachineName { get; set; }
		#endregion

	}
	#endregion 
	#region PriceList
	/// <summary>
	/// IncDcrPercent holds one percentage and IsIncr a separate direction flag; no arithmetic is
	/// done in this type.
	/// </summary>
	public class PriceListMaster
	{
		#region Variables 
		public int PriceListId { get; set; }
		public string PriceListCode { get; set; }
		public string PriceListName { get; set; }
		public Double IncDcrPercent { get; set; }
		public bool IsIncr { get; set; }
		public bool FixedPriceList { get; set; }
		public bool IsActive { get; set; }
		/// <summary>
		/// Both a discount percent and a discount amount exist with no rule here about which takes
		/// priority.
		/// </summary>
		public Double DiscountPercent { get; set; }
		public Double DiscountAmount { get; set; }
		public int ConsoleId { get; set; }
		public int ServerId { get; set; }
		public string ListName { get; set; }
		public string SaveMode { get; set; }
		public int UserId { get; set; }
		public string MachineName { get; set; }
		#endregion
	}
	#endregion 
	#region Service
	/// <summary>
	/// A billable service; IsRateInclTax marks whether Rate already contains tax, and TaxConfId
	/// selects the tax setup by id.
	/// </summary>
	public class ServiceMaster
	{

		#region Variables 
		public int ServiceId { get; set; }
		public string ServiceCode { get; set; }
		public string ServiceName { get; set; }
		public int TaxConfId { get; set; }
		public string Discription { get; set; }
		public string ListName { get; set; }
		public int ServiceGrpID { get; set; }
		public int ServiceCatId { get; set; }
		public string ShortName { get; set; }
		public string PrintName { get; set; }
		public string ThirdPartyName { get; set; }
		public Double Rate { get; set; }
		public bool IsRateInclTax { get; set; }
		public bool IsActive { get; set; }
		public bool IsBlocked { get; set; }
		public string SaveMode { get; set; }
		public int UserId { get; set; }
		public string MachineName { get; set; }
		#endregion
	}
	#endregion 
	#region Item
		/// <summary>
		/// Item master record. It holds both ids (ItemCatId, TaxGrpId, UnitId and others) and the
		/// matching display names, so the two can disagree unless the loader fills them together.
		/// </summary>
		public class itemStruct
		{
			#region Variables 
			public int ItemId { get; set; }
			public string Itemcode { get; set; }
			public string ItemName { get; set; }
			public string ShortName { get; set; }
			public string PrintName { get; set; }
			public string ThirdPartyName { get; set; }
			public string ListName { get; set; }
			public string Discription { get; set; }
			public int ItemCatId { get; set; }
			public int ItemGroupId { get; set; }
			public int TaxGrpId { get; set; }
			public int TaxConfId { get; set; }
			public int UnitId { get; set; }
			public Double NetWeight { get; set; }
			public Double Mrp { get; set; }
			public Double SalesMargin { get; set; }
			public Double MarginOnMrp { get; set; }
			public Double MinOrderQty { get; set; }
			/// <summary>
			/// OuterPerCase and NosPerOuter give two packing levels as ints, so a case holds their
			/// product in pieces, for example 4 outers of 12 giving 48.
			/// </summary>
			public int OuterPerCase { get; set; }
			public int NosPerOuter { get; set; }
			public bool IsDrug { get; set; }
			public bool IsActive { get; set; }
			public bool IsBlocked { get; set; }
			public bool IsRawMaterial { get; set; }
			public bool MrpTax { get; set; }
			public bool MrpIncTax { get; set; }
			public bool MaintainBatch { get; set; }
			public bool MaintainPartNo { get; set; }
			public bool IsSemiProcessed { get; set; }
			public bool IsFxdPriceList { get; set; }
			public bool IsService { get; set; }
			/// <summary>
			/// These name strings are copies carried for display; changing an id alone does not
			/// update them.
			/// </summary>
			public string ItemCatName { get; set; }
			public string ItemGroupName { get; set; }
			public string TaxGrpName { get; set; }
			public string TaxConfName { get; set; }
			public string UnitName { get; set; }
			/// <summary>
			/// When UseEANForScanning is true, EANCode is the code meant to match a scan rather
			/// than Itemcode.
			/// </summary>
			public string EANCode { get; set; }
			public bool UseEANForScanning { get; set; }
			public Double MaximumStock { get; set; }
			public string SaveMode { get; set; }
			public int ConsoleId { get; set; }
			public int ServerId { get; set; }
			public int UserId { get; set; }
			public string MachineName { get; set; }

		#endregion
	}
		#endregion 
}
