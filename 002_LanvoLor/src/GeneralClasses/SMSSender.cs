namespace LanvoLor.GeneralClasses
{
    /// <summary>
    /// Holds no members, so an instance carries no state or behaviour.
    /// </summary>
    class smsSender
    {
    }
}
