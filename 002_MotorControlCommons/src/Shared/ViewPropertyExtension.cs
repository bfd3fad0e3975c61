/*
 * Routes view property changes into the session saver so field values persist.
 */
using MotorControl.Core.Interfaces;
using MotorControl.Core.Models;
using System.Windows;

namespace MotorControl.Commons.Shared
{
   public static class ViewPropertyExtension
   {
      /// <summary>
      /// Overload for dependency-property callbacks; d must implement
      /// IAppStatePropertyChangedNotifier or the cast throws, and the property name becomes the
      /// saved field's key.
      /// </summary>
      public static void PropertyValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         PropertyValueChanged((IAppStatePropertyChangedNotifier)d, e.Property.Name, e.NewValue);
      }

      public static void PropertyValueChanged(IAppStatePropertyChangedNotifier state, string name, object value)
      {  
         state.SessionSaver.SaveFieldValue(new ViewField(name, value));
      }
   }
}
