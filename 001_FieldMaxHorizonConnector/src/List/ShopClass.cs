/*
 * Holds master data for shops and products as two plain property bags, Shop and Product. Every
 * member is a public string property whose getter and setter only read and write a matching
 * private field, with no validation, trimming or conversion, so any value, including null or
 * empty, is stored and returned exactly as given. No field has an initializer, so each starts as
 * null until set. The two classes share no state and need no call order: a caller creates an
 * instance, sets whichever properties it has, and reads them back.
 */
using System.Collections.Generic;

namespace FieldMaxHorizonConnector.List
{
    /// <summary>
    /// One shop's record: names, classification, location from Location up to Continent, contact
    /// details, registration numbers, an outside system's code, and route, beat, salesperson and
    /// price type, all kept as text.
    /// </summary>
    public class Shop
    {
        /// <summary>
        /// Backing field for Name; Name is not checked to be present or unique, so two Shop objects
        /// may carry the same name.
        /// </summary>
        private string Name_;

        public string Name
        {
            get { return Name_; }
            set { Name_ = value; }
        }

        private string ShortName_;

        public string ShortName
        {
            get { return ShortName_; }
            set { ShortName_ = value; }
        }

        private string Address_;

        public string Address
        {
            get { return Address_; }
            set { Address_ = value; }
        }

        private string ShopType_;

        public string ShopType
        {
            get { return ShopType_; }
            set { ShopType_ = value; }
        }

        private string ShopClass_;

        public string ShopClass
        {
            get { return ShopClass_; }
            set { ShopClass_ = value; }
        }

        private string Location_;

        public string Location
        {
            get { return Location_; }
            set { Location_ = value; }
        }

        private string District_;

        public string District
        {
            get { return District_; }
            set { District_ = value; }
        }

        private string City_;

        public string City
        {
            get { return City_; }
            set { City_ = value; }
        }

        private string State_;

        public string State
        {
            get { return State_; }
            set { State_ = value; }
        }

        private string Country_;

        public string Country
        {
            get { return Country_; }
            set { Country_ = value; }
        }

        private string Continent_;

        public string Continent
        {
            get { return Continent_; }
            set { Continent_ = value; }
        }

        /// <summary>
        /// Distributor, CustomerGroup, SalesPerson, Route and Beat hold plain text, not references
        /// to other objects, so nothing here checks that the named entry exists elsewhere.
        /// </summary>
        private string Distributor_;

        public string Distributor
        {
            get { return Distributor_; }
            set { Distributor_ = value; }
        }

        private string CustomerGroup_;

        public string CustomerGroup
        {
            get { return CustomerGroup_; }
            set { CustomerGroup_ = value; }
        }

        private string ContactPerson_;

        public string ContactPerson
        {
            get { return ContactPerson_; }
            set { ContactPerson_ = value; }
        }

        private string ContactNo_;

        public string ContactNo
        {
            get { return ContactNo_; }
            set { ContactNo_ = value; }
        }

        private string MobileNo_;

        public string MobileNo
        {
            get { return MobileNo_; }
            set { MobileNo_ = value; }
        }

        private string Email_;

        public string Email
        {
            get { return Email_; }
            set { Email_ = value; }
        }

        /// <summary>
        /// PINCode, TINNo and CSTNo are strings, so leading zeros and any separators survive
        /// unchanged; nothing checks their length or format.
        /// </summary>
        private string PINCode_;

        public string PINCode
        {
            get { return PINCode_; }
            set { PINCode_ = value; }
        }

        private string TINNo_;

        public string TINNo
        {
            get { return TINNo_; }
            set { TINNo_ = value; }
        }

        private string CSTNo_;

        public string CSTNo
        {
            get { return CSTNo_; }
            set { CSTNo_ = value; }
        }

        /// <summary>
        /// Stored as given, with no uniqueness rule, so matching a shop to another system's record
        /// by this code depends entirely on callers keeping it consistent.
        /// </summary>
        private string ThirdPartyShopCode_;

        public string ThirdPartyShopCode
        {
            get { return ThirdPartyShopCode_; }
            set { ThirdPartyShopCode_ = value; }
        }

        private string Route_;

        public string Route
        {
            get { return Route_; }
            set { Route_ = value; }
        }

        private string Beat_;

        public string Beat
        {
            get { return Beat_; }
            set { Beat_ = value; }
        }

        private string SalesPerson_;

        public string SalesPerson
        {
            get { return SalesPerson_; }
            set { SalesPerson_ = value; }
        }

        private string PriceType_;

        public string PriceType
        {
            get { return PriceType_; }
            set { PriceType_ = value; }
        }
    }
    /// <summary>
    /// One product's record, following the same pattern as Shop: every property is a string backed
    /// by a private field, including the ones that hold quantities.
    /// </summary>
    public class Product
    {
        private string ProductCode_;

        public string ProductCode
        {
            get { return ProductCode_; }
            set { ProductCode_ = value; }
        }

        private string ProductName_;

        public string ProductName
        {
            get { return ProductName_; }
            set { ProductName_ = value; }
        }

        private string Description_;

        public string Description
        {
            get { return Description_; }
            set { Description_ = value; }
        }

        private string BaseUnit_;

        public string BaseUnit
        {
            get { return BaseUnit_; }
            set { BaseUnit_ = value; }
        }

        private string SalesUnit_;

        public string SalesUnit
        {
            get { return SalesUnit_; }
            set { SalesUnit_ = value; }
        }

        /// <summary>
        /// SalesUnit, OneSalesUnit and NoofBaseUnit are all text, and this class never relates them
        /// to BaseUnit or to each other; any conversion between units has to parse them outside
        /// this class.
        /// </summary>
        private string OneSalesUnit_;

        public string OneSalesUnit
        {
            get { return OneSalesUnit_; }
            set { OneSalesUnit_ = value; }
        }

        private string NoofBaseUnit_;

        public string NoofBaseUnit
        {
            get { return NoofBaseUnit_; }
            set { NoofBaseUnit_ = value; }
        }

        private string ProdCategory_;

        public string ProdCategory
        {
            get { return ProdCategory_; }
            set { ProdCategory_ = value; }
        }

        private string ProdClassification_;

        public string ProdClassification
        {
            get { return ProdClassification_; }
            set { ProdClassification_ = value; }
        }

        private string ThirdPartyProductCode_;

        public string ThirdPartyProductCode
        {
            get { return ThirdPartyProductCode_; }
            set { ThirdPartyProductCode_ = value; }
        }

        /// <summary>
        /// ReorderLevel, TriggerLevel and MinimumOrderQuantity are strings, so a value like "12"
        /// and a value like "abc" are accepted alike; no order between the two levels is enforced.
        /// </summary>
        private string ReorderLevel_;

        public string ReorderLevel
        {
            get { return ReorderLevel_; }
            set { ReorderLevel_ = value; }
        }

        private string TriggerLevel_;

        public string TriggerLevel
        {
            get { return TriggerLevel_; }
            set { TriggerLevel_ = value; }
        }

        /// <summary>
        /// Not compared with the unit fields or the stock levels here, so an empty or non-numeric
        /// value passes through to whatever code reads it.
        /// </summary>
        private string MinimumOrderQuantity_;

        public string MinimumOrderQuantity
        {
            get { return MinimumOrderQuantity_; }
            set { MinimumOrderQuantity_ = value; }
        }
    }
}
