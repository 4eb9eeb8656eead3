// Stand-in for MahApps.Metro's TextBoxHelper: the Watermark attached property draws a grey hint in an empty TextBox.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// The hint is drawn by an adorner added when the TextBox loads, and only a TextBox gets one.
    /// MahApps also shows its watermark on other controls, such as PasswordBox and ComboBox,
    /// through their templates.
    /// </summary>
    public static class TextBoxHelper
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached("Watermark", typeof(string), typeof(TextBoxHelper),
            new PropertyMetadata(null, OnWatermarkChanged));

        public static string GetWatermark(DependencyObject obj)
        {
            return (string)obj.GetValue(WatermarkProperty);
        }

        public static void SetWatermark(DependencyObject obj, string value)
        {
            obj.SetValue(WatermarkProperty, value);
        }

        private static void OnWatermarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox box = d as TextBox;
            if (box == null || e.OldValue != null)
                return;
            box.Loaded += (s, a) =>
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(box);
                if (layer != null && layer.GetAdorners(box) == null)
                    layer.Add(new WatermarkAdorner(box));
            };
        }

        private class WatermarkAdorner : Adorner
        {
            public WatermarkAdorner(TextBox box) : base(box)
            {
                IsHitTestVisible = false;
                box.TextChanged += (s, e) => InvalidateVisual();
            }

            protected override void OnRender(DrawingContext dc)
            {
                TextBox box = (TextBox)AdornedElement;
                string hint = GetWatermark(box);
                if (!string.IsNullOrEmpty(box.Text) || string.IsNullOrEmpty(hint))
                    return;
                FormattedText text = new FormattedText(hint, CultureInfo.CurrentCulture, box.FlowDirection,
                    new Typeface(box.FontFamily, box.FontStyle, box.FontWeight, box.FontStretch), box.FontSize, Brushes.Gray);
                dc.DrawText(text, new Point(box.BorderThickness.Left + box.Padding.Left + 2, box.BorderThickness.Top + box.Padding.Top + 1));
            }
        }
    }
}
