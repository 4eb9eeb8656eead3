global using DataStructs;
using System;

namespace DataStructs
{
    /// <summary>
    /// One book (company) as kept in the Horizon catalog's mCompany table. ListName is the book's
    /// database name for a new book, and DBname the database of a saved one.
    /// </summary>
    public class Company
    {
        public int Id { get; set; }
        public string CompanyName { get; set; } = "";
        public string ListName { get; set; } = "";
        public string FirmName { get; set; } = "";
        public string DoorNo { get; set; } = "";
        public string Street { get; set; } = "";
        public string City { get; set; } = "";
        public string District { get; set; } = "";
        public string State { get; set; } = "";
        public string StateName { get; set; } = "";
        public string StateCode { get; set; } = "";
        public int StateId { get; set; }
        public string Country { get; set; } = "";
        public string PinCode { get; set; } = "";
        public string Phone1 { get; set; } = "";
        public string Phone2 { get; set; } = "";
        public string Phone3 { get; set; } = "";
        public string Fax { get; set; } = "";
        public string Email { get; set; } = "";
        public string WebSite { get; set; } = "";
        public string Tin { get; set; } = "";
        public string Cst { get; set; } = "";
        public string FoodLic { get; set; } = "";
        public string DrugLic { get; set; } = "";
        public string ExciseRegNo { get; set; } = "";
        public string GSTIN { get; set; } = "";
        public DateTime FinYearBegining { get; set; }
        public DateTime BooksFromDate { get; set; }
        public string FinYrCd { get; set; } = "";
        public string DBname { get; set; } = "";
        public string TallySyncName { get; set; } = "";
        public string CurrentDatabaseVersion { get; set; } = "";
        public string CurrentExecutableVersion { get; set; } = "";
        public string LastUpdateDate { get; set; } = "";
        public string FldMaxlicencekey { get; set; } = "";
        public string FldMaxcustomerIdentification { get; set; } = "";
        public string FldMaxwebserviceAddress { get; set; } = "";
        public string FldMaxDistributorName { get; set; } = "";
        /// <summary>
        /// Set by the new-book dialog when the user confirms the creation.
        /// </summary>
        public bool CreatFlg { get; set; }
        public string SaveMode { get; set; } = "";
        public int UserId { get; set; }
        public string MachineName { get; set; } = "";
    }

    /// <summary>
    /// A master that hangs under a parent (item or service category and group); TableName picks
    /// the table SaveObjectsWithParent writes.
    /// </summary>
    public struct EntityWithParentStruct
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string ListName { get; set; }
        public int ParentId { get; set; }
        public string ParentName { get; set; }
        public string TableName { get; set; }
        public string SaveMode { get; set; }
        public int UserId { get; set; }
        public string MachineName { get; set; }
    }
}
