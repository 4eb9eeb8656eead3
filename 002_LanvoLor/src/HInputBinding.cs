/*
 * Lets an InputBindingCollection be set on an element as an attached property, for example from a
 * style or markup. Whenever the value changes, the callback replaces the element's own
 * InputBindings with the items of the new collection.
 */
using System.Collections;
using System.Windows;
using System.Windows.Input;

namespace LanvoLor
{
    public class HInputBinding
    {
        public static readonly DependencyProperty InputBindingsProperty =
            DependencyProperty.RegisterAttached("InputBindings", typeof(InputBindingCollection), typeof(HInputBinding), new FrameworkPropertyMetadata(new InputBindingCollection(),
                new PropertyChangedCallback((sender, e) =>
                {
                    var element = sender as UIElement;
                    // Only UIElement carries InputBindings, so a value set on any other kind of
                    // object is stored but not applied.
                    if (element == null)
                    {
                        return;
                    }

                    element.InputBindings.Clear();
                    element.InputBindings.AddRange((ICollection)e.NewValue);
                })));


        public static InputBindingCollection GetInputBindings(UIElement element)
        {
            return (InputBindingCollection)element.GetValue(InputBindingsProperty);
        }


        public static void SetInputBindings(UIElement element, InputBindingCollection inputBindings)
        {
            element.SetValue(InputBindingsProperty, inputBindings);
        }
    }
}
