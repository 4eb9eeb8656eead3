namespace LanvoLor
{
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// A simple notification collection (inherited from observable collection for simplicity)
    /// </summary>
    public class Notifications : ObservableCollection<Notification> { }
}
