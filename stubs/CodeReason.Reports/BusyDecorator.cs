// Stand-in for the CodeReason.Reports busy indicator: a Decorator that shows the wait cursor over its content until IsBusyIndicatorHidden is set.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CodeReason.Reports.Controls
{
    public class BusyDecorator : Decorator
    {
        public static readonly DependencyProperty IsBusyIndicatorHiddenProperty = DependencyProperty.Register("IsBusyIndicatorHidden", typeof(bool), typeof(BusyDecorator),
            new PropertyMetadata(false, (d, e) => ((BusyDecorator)d).Cursor = (bool)e.NewValue ? null : Cursors.Wait));

        public BusyDecorator()
        {
            Cursor = Cursors.Wait;
        }

        public bool IsBusyIndicatorHidden
        {
            get { return (bool)GetValue(IsBusyIndicatorHiddenProperty); }
            set { SetValue(IsBusyIndicatorHiddenProperty, value); }
        }
    }
}
