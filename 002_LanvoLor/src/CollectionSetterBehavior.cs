/*
 * When the behavior is attached, it fills a list-valued property of the element, named by
 * Property, with the items of Value. The property's getter is found by reflection on the element's
 * runtime type, so the element's own list object is refilled rather than replaced.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interactivity;

namespace LanvoLor
{
    public class CollectionSetterBehavior : Behavior<FrameworkElement>
    {
        public string Property
        {
            get { return (string)GetValue(PropertyProperty); }
            set { SetValue(PropertyProperty, value); }
        }
        public static readonly DependencyProperty PropertyProperty = DependencyProperty.Register("Property", typeof(string), typeof(CollectionSetterBehavior), new UIPropertyMetadata(null));

        public IList Value
        {
            get { return (IList)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(IList), typeof(CollectionSetterBehavior), new UIPropertyMetadata(null));

        protected override void OnAttached()
        {
            IList list = AssociatedObject.GetType().GetProperty(Property).GetGetMethod().Invoke(AssociatedObject, null) as IList;
            // Clearing first makes the list end up holding exactly Value's items, in Value's
            // order.
            list.Clear();
            foreach(var itm in Value)
            {
                list.Add(itm);
            }
        }
    }
}
