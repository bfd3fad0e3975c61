/*
 * Base of the view models: property change notification, setters that raise it only on a change,
 * the session-saving hook and the view lifetime handlers that subclasses override.
 */
using MotorControl.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MotorControl.Commons.Shared
{
   public abstract class BaseViewModel : INotifyPropertyChanged
   {
      public event PropertyChangedEventHandler PropertyChanged;

      protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
      {
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }

      /// <summary>
      /// Stores the value and raises PropertyChanged under the name; false when the value is unchanged.
      /// </summary>
      protected bool SetPropertyValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
      {
         if (EqualityComparer<T>.Default.Equals(field, value))
         {
            return false;
         }

         field = value;
         OnPropertyChanged(propertyName);
         return true;
      }

      /// <summary>
      /// As above, then hands the changed value to save (e.g. ViewPropertyExtension.PropertyValueChanged).
      /// </summary>
      protected bool SetPropertyValue<T>(ref T field, T value, Action<IAppStatePropertyChangedNotifier, string, object> save,
         [CallerMemberName] string propertyName = null)
      {
         if (!SetPropertyValue(ref field, value, propertyName))
         {
            return false;
         }

         save((IAppStatePropertyChangedNotifier)this, propertyName, value);
         return true;
      }

      /// <summary>
      /// As above, then calls changed with the new value and save with the name and value.
      /// </summary>
      protected bool SetPropertyValue<T>(ref T field, T value, Action<T> changed, Action<string, object> save,
         [CallerMemberName] string propertyName = null)
      {
         if (!SetPropertyValue(ref field, value, propertyName))
         {
            return false;
         }

         changed(value);
         save(propertyName, value);
         return true;
      }

      /// <summary>
      /// Saves the field to the session; the view model must implement IAppStatePropertyChangedNotifier.
      /// </summary>
      protected void PropertyValueChanged(string propertyName, object value)
      {
         ViewPropertyExtension.PropertyValueChanged((IAppStatePropertyChangedNotifier)this, propertyName, value);
      }

      public virtual void OnLoaded(object sender, RoutedEventArgs e)
      {
      }

      public virtual void OnUnloaded(object sender, RoutedEventArgs e)
      {
      }

      public virtual void OnClosing(object sender, CancelEventArgs e)
      {
      }
   }
}
