namespace LanvoLor
{
    /// <summary>
    /// A database licence held by a cloud user on the console.
    /// </summary>
    public class DatabaseLicenseInfo
    {
        public int CloudDbLicId { get; set; }
        public string DbName { get; set; }
        public string ValidityFrom { get; set; }
        public string ValidityTo { get; set; }
    }

    /// <summary>
    /// A client access licence of a cloud user; LicenseString is the token a machine signs in
    /// with once the licence is mapped to it.
    /// </summary>
    public class ClientAccessLicenseInfo
    {
        public int CloudClientLicId { get; set; }
        public string LicenseString { get; set; }
        public string LocalMachineName { get; set; }
        public string ValidityFrom { get; set; }
        public string ValidityTo { get; set; }
    }
}
