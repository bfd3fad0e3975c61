/*
 * Lazily walks the WPF logical tree depth-first, yielding every descendant of type T, with each
 * parent before its own children. Children that are not DependencyObjects, such as plain strings,
 * are skipped together with anything below them. A null root yields nothing.
 */
using System.Collections.Generic;
using System.Windows;

namespace MotorControl.Core.Extensions
{
  public static class DependencyObjectExtension
  {
    public static IEnumerable<T> FindLogicalChildren<T>(this DependencyObject depObj) where T : DependencyObject
    {
      if (depObj == null)
      {
        yield break;
      }

      foreach (object rawChild in LogicalTreeHelper.GetChildren(depObj))
      {
        if (rawChild is DependencyObject child)
        {
          if (child is T)
          {
            yield return (T)child;
          }

          foreach (T childOfChild in FindLogicalChildren<T>(child))
          {
            yield return childOfChild;
          }
        }
      }
    }
  }
}
