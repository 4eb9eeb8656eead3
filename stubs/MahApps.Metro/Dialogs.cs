// Stand-in for MahApps.Metro's dialog API: message and progress dialogs show as plain WPF windows owned by the MetroWindow.
using System.Threading.Tasks;
using MahApps.Metro.Controls.Dialogs.Internal;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>
    /// Unlike MahApps, which draws its dialogs as overlays inside the MetroWindow, this stub opens
    /// each dialog as a separate owned Window and returns tasks that are already complete. The
    /// enums hold fewer members than MahApps's.
    /// </summary>
    public enum MetroDialogColorScheme
    {
        Theme
    }

    public enum MessageDialogStyle
    {
        Affirmative,
        AffirmativeAndNegativeAndSingleAuxiliary
    }

    public enum MessageDialogResult
    {
        Negative,
        Affirmative,
        FirstAuxiliary
    }

    public class MetroDialogSettings
    {
        public MetroDialogSettings()
        {
            AffirmativeButtonText = "OK";
            NegativeButtonText = "Cancel";
            FirstAuxiliaryButtonText = "Cancel";
            ColorScheme = MetroDialogColorScheme.Theme;
        }

        public string AffirmativeButtonText { get; set; }
        public string NegativeButtonText { get; set; }
        public string FirstAuxiliaryButtonText { get; set; }
        /// <summary>Theme: the dialog takes the owner window's background and foreground.</summary>
        public MetroDialogColorScheme ColorScheme { get; set; }
    }

    public static class DialogManager
    {
        /// <summary>Shows a modal message dialog and returns the button the user chose; closing it counts as the last button.</summary>
        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            MessageDialogWindow dialog = new MessageDialogWindow(window, title, message, style, settings ?? window.MetroDialogOptions);
            // ShowDialog blocks until a button or the close box ends the dialog, so the caller
            // waits here. MahApps instead returns at once and completes the task when the user
            // clicks.
            dialog.ShowDialog();
            return Task.FromResult(dialog.Result);
        }

        /// <summary>Shows a progress dialog that stays open until the returned controller closes it.</summary>
        public static Task<ProgressDialogController> ShowProgressAsync(this MetroWindow window, string title, string message,
            bool isCancelable = false, MetroDialogSettings settings = null)
        {
            ProgressDialogWindow dialog = new ProgressDialogWindow(window, title, message, isCancelable, settings ?? window.MetroDialogOptions);
            // Show returns at once and the window is not modal, so the owner stays usable while it
            // is open. MahApps instead covers the owner's content with the dialog.
            dialog.Show();
            return Task.FromResult(new ProgressDialogController(dialog));
        }
    }

    /// <summary>Drives an open progress dialog; may be used from any thread.</summary>
    public class ProgressDialogController
    {
        private readonly ProgressDialogWindow dialog;

        internal ProgressDialogController(ProgressDialogWindow dialog)
        {
            this.dialog = dialog;
        }

        public bool IsCanceled
        {
            get { return dialog.IsCanceled; }
        }

        /// <summary>Progress from 0 to 1.</summary>
        public void SetProgress(double value)
        {
            dialog.Dispatcher.Invoke(() => dialog.Bar.Value = value);
        }

        public void SetMessage(string message)
        {
            dialog.Dispatcher.Invoke(() => dialog.Message.Text = message);
        }

        public Task CloseAsync()
        {
            // The dialog closes right away and the task is already finished. MahApps's task
            // completes only once the dialog has been taken down.
            dialog.Dispatcher.Invoke(dialog.CloseFromCode);
            return Task.FromResult(0);
        }
    }
}

namespace MahApps.Metro.Controls.Dialogs.Internal
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    internal class DialogWindowBase : Window
    {
        protected readonly StackPanel Body = new StackPanel { Margin = new Thickness(20) };

        protected DialogWindowBase(MetroWindow owner, string title, string message, MetroDialogSettings settings)
        {
            Owner = owner;
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            MinWidth = 350;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            if (settings.ColorScheme == MetroDialogColorScheme.Theme)
            {
                Background = owner.Background;
                Foreground = owner.Foreground;
            }
            Message = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 600, Margin = new Thickness(0, 0, 0, 15) };
            Body.Children.Add(new TextBlock { Text = title, FontSize = 20, Margin = new Thickness(0, 0, 0, 10) });
            Body.Children.Add(Message);
            Content = Body;
        }

        public TextBlock Message { get; private set; }
    }

    internal class MessageDialogWindow : DialogWindowBase
    {
        public MessageDialogWindow(MetroWindow owner, string title, string message, MessageDialogStyle style, MetroDialogSettings settings)
            : base(owner, title, message, settings)
        {
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(MakeButton(settings.AffirmativeButtonText, MessageDialogResult.Affirmative, true));
            Result = MessageDialogResult.Affirmative;
            if (style == MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary)
            {
                buttons.Children.Add(MakeButton(settings.NegativeButtonText, MessageDialogResult.Negative, false));
                buttons.Children.Add(MakeButton(settings.FirstAuxiliaryButtonText, MessageDialogResult.FirstAuxiliary, false));
                Result = MessageDialogResult.FirstAuxiliary;
            }
            Body.Children.Add(buttons);
        }

        public MessageDialogResult Result { get; private set; }

        private Button MakeButton(string text, MessageDialogResult result, bool isDefault)
        {
            Button button = new Button { Content = text, IsDefault = isDefault, MinWidth = 80, Margin = new Thickness(5, 0, 0, 0), Padding = new Thickness(8, 3, 8, 3) };
            button.Click += (s, e) => { Result = result; Close(); };
            return button;
        }
    }

    internal class ProgressDialogWindow : DialogWindowBase
    {
        private bool closingFromCode;

        public ProgressDialogWindow(MetroWindow owner, string title, string message, bool isCancelable, MetroDialogSettings settings)
            : base(owner, title, message, settings)
        {
            this.isCancelable = isCancelable;
            Bar = new ProgressBar { Minimum = 0, Maximum = 1, Height = 12 };
            Body.Children.Add(Bar);
            if (isCancelable)
            {
                Button cancel = new Button { Content = settings.NegativeButtonText, HorizontalAlignment = HorizontalAlignment.Right, MinWidth = 80, Margin = new Thickness(0, 15, 0, 0) };
                cancel.Click += (s, e) => { IsCanceled = true; cancel.IsEnabled = false; };
                Body.Children.Add(cancel);
            }
        }

        private readonly bool isCancelable;

        public ProgressBar Bar { get; private set; }

        public bool IsCanceled { get; private set; }

        public void CloseFromCode()
        {
            if (closingFromCode)
                return;
            closingFromCode = true;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The user cannot close it: the code that opened it closes it through the controller.
            if (!closingFromCode)
            {
                e.Cancel = true;
                if (isCancelable)
                    IsCanceled = true;
            }
            base.OnClosing(e);
        }
    }
}
