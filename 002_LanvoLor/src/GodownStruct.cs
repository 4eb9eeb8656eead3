/*
 * Holds one godown record as auto-implemented properties with no validation or behaviour, so any
 * value a caller assigns is kept as given. Like most records in DataStructs it ends with SaveMode,
 * UserId and MachineName. Unlike them it sits in the LanvoLor namespace, so code using DataStructs
 * alone does not see it.
 */
using System.Windows;
using System.Data.SqlClient;

namespace LanvoLor
{
    public class GodownStruct
    {
        public int GodownId { set; get; }
        public string GodownCode { set; get; }
        public string GodownName { set; get; }
        public string Discription { set; get; }
        public string Add1 { set; get; }
        public string Add2 { set; get; }
        public string Add3 { set; get; }
        public string Add4 { set; get; }
        public string LandMark { set; get; }
        public string PinCode { set; get; }
        public string ContactPerson { set; get; }
        public string Mobile { set; get; }
        public string Phone { set; get; }
        public string EmailId { set; get; }
        public string FoodLicNo { set; get; }
        public string DrugLicNo { set; get; }
        /// <summary>
        /// A bool defaults to false, so a new instance reads as inactive until IsActive is set.
        /// </summary>
        public bool IsActive { set; get; }
        public string ListName { set; get; }
        /// <summary>
        /// ConsoleId and ServerId are plain ints and stay 0 when not assigned.
        /// </summary>
        public int ConsoleId { set; get; }
        public int ServerId { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
  
}
