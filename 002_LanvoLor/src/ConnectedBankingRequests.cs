namespace LanvoLor
{
    /// <summary>
    /// Requests sent to the connected-banking service (HVASConnectedBanking.PostRequestToVAS).
    /// Upper-case names are the request keys.
    /// </summary>
    public class Registration
    {
        public string AGGRID { get; set; }
        public string AGGRNAME { get; set; }
        public string CORPID { get; set; }
        public string USERID { get; set; }
        public string URN { get; set; }
        public string ALIASID { get; set; }
    }

    /// <summary>
    /// Asks for a one-time code; the reply's UNIQUEID ties the payment to it, "0" when none was
    /// issued.
    /// </summary>
    public class OTPGENERATION
    {
        public string AGGRID { get; set; }
        public string CORPID { get; set; }
        public string USERID { get; set; }
        public string URN { get; set; }
        public string UNIQUEID { get; set; } = "0";
    }

    /// <summary>
    /// One payment; UNIQUEID stays "0" until a one-time code is issued for it.
    /// </summary>
    public class PAYMENTTRANSACTION
    {
        public string DEBITACC { get; set; }
        public string CREDITACC { get; set; }
        public string IFSC { get; set; }
        public string AMOUNT { get; set; }
        public string PAYEENAME { get; set; }
        public string TXNTYPE { get; set; }
        public string REMARKS { get; set; }
        public string OTP { get; set; }
        public string UNIQUEID { get; set; } = "0";
    }

    public class BALANCEFETCH
    {
        public string AGGRID { get; set; }
        public string CORPID { get; set; }
        public string USERID { get; set; }
        public string URN { get; set; }
        public string ACCOUNTNO { get; set; }
    }
}
