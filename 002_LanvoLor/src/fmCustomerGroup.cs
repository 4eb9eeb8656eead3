namespace LanvoLor
{
    /// <summary>
    /// The customer group master (WindowLoader's CustGroup tag): frmCustomerCategory's screen kept
    /// on the customer group list and table.
    /// </summary>
    public class fmCustomerGroup : frmCustomerCategory
    {
        public fmCustomerGroup(string UserAccessLevel) : base(UserAccessLevel)
        {
            MastName = "CustGroup";
            MastTableName = "CUSTOMERGROUP";
            Title = "Customer Group";
            txtParentCategory.GridDataName = MastName;
            txtSearch.GridDataName = MastName + "P";
        }
    }
}
