using System;
using System.Windows;
using System.Windows.Threading;

namespace LanvoLor
{
    /// <summary>
    /// A small topmost window (placed by the caller through Top and Left) that shows each added
    /// notification for a few seconds, with its table when it carries one, and hides when empty.
    /// </summary>
    public partial class GrowlNotifiactions : Window
    {
        private readonly Notifications Items = new Notifications();
        private int LastId;

        public GrowlNotifiactions()
        {
            InitializeComponent();
            NotificationsControl.ItemsSource = Items;
        }

        public void AddNotification(Notification notification)
        {
            notification.Id = ++LastId;
            Items.Add(notification);
            if (!IsVisible)
            {
                Show();
            }
            DispatcherTimer Timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(6) };
            Timer.Tick += (sender, e) =>
            {
                Timer.Stop();
                Items.Remove(notification);
                if (Items.Count == 0)
                {
                    Hide();
                }
            };
            Timer.Start();
        }
    }

    /// <summary>
    /// Short text messages (SMS sent, connection lost).
    /// </summary>
    public class SimpleMessageNotification : GrowlNotifiactions
    {
    }

    /// <summary>
    /// The stock of an item by MRP.
    /// </summary>
    public class MrpWiseStkNotifications : GrowlNotifiactions
    {
    }
}
