/*
 * Keeps an attached ListView scrolled to its last item whenever its item collection changes.
 */
using Microsoft.Xaml.Behaviors;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace MotorControl.Commons.Shared
{
   public class AutoScrollToLastItemBehavior : Behavior<ListView>
   {
      /// <summary>
      /// Subscribes to change notifications on the Items collection; OnDetaching removes the same
      /// handler so the list does not keep the behavior alive.
      /// </summary>
      protected override void OnAttached()
      {
         ((INotifyCollectionChanged)base.AssociatedObject.Items).CollectionChanged += OnListView_CollectionChanged;
      }

      protected override void OnDetaching()
      {
         ((INotifyCollectionChanged)base.AssociatedObject.Items).CollectionChanged -= OnListView_CollectionChanged;
      }

      /// <summary>
      /// Any change, including removals and resets, scrolls to whatever is now last; an empty list
      /// is skipped because there is no item to show.
      /// </summary>
      void OnListView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         var count = base.AssociatedObject.Items.Count;
         if (count > 0)
         {
            var item = base.AssociatedObject.Items[count - 1];
            base.AssociatedObject.ScrollIntoView(item);
         }
      }
   }
}
