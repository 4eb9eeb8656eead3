/*
 * A plain data object with no behaviour; each property is a settable auto-property that stays at
 * its default until a caller fills it.
 */
namespace LanvoLor
{
    /// <summary>
    /// A book registered with the console: its address and licence numbers, the registering
    /// e-mail and the save mode (SAVE, UPDATE or DELETE).
    /// </summary>
    public class ConsoleRegistration
    {
        /// <summary>
        /// Unlike DataStructs.Company, whose strings start as "", these strings start as null, so
        /// code that reads them has to allow for null.
        /// </summary>
        public string ListName { get; set; }
        public string RegistrationName { get; set; }
        public string FirmName { get; set; }
        public string DoorNo { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string District { get; set; }
        public string State { get; set; }
        public string StateName { get; set; }
        /// <summary>
        /// StateId is an int, so it is 0 when not set, next to the string state fields.
        /// </summary>
        public int StateId { get; set; }
        public string StateCode { get; set; }
        public string Country { get; set; }
        public string PinCode { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Phone3 { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string WebSite { get; set; }
        public string TIN { get; set; }
        public string CST { get; set; }
        public string FlicNo { get; set; }
        public string DlicNo { get; set; }
        public string ExciseRegNo { get; set; }
        public string GSTIN { get; set; }
        public string SaveMode { get; set; }
    }
}
