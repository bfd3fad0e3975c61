/*
 * Inserts items at the front of observable collections, so the last item given ends up first;
 * pushing a, b, c onto an empty collection gives c, b, a. The Dispatcher overloads queue the same
 * work with BeginInvoke and return at once, so the change happens later on the dispatcher's
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace MotorControl.Core.Extensions
{
  public static class ObservableCollectionExtension
  {
    public static void Push<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
    {
      foreach (var item in items)
      {
        // A null item ends the push: items inserted before it stay, and the items after it are
        // dropped.
        if (item == null) return;

        collection.Insert(0, item);
      }
    }

    public static void Push(this ObservableCollection<string> collection, 
      IEnumerable<string> items, 
      Dispatcher dispatcher, 
      string suffix = "")
    {
      // The items sequence is enumerated only when the dispatcher runs the action, not at the time
      // of this call.
      dispatcher.BeginInvoke(new Action(() => collection.Push(items, suffix)));
    }

    public static void Push(this ObservableCollection<string> collection, IEnumerable<string> items, string suffix = "")
    {
      foreach (var item in items)
      {
        if (item == null) return;

        collection.Insert(0, item + suffix);
      }
    }

    public static void ClearAndPush<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
    {
      collection.Clear();
      collection.Push(items);
    }

    public static void ClearAndPush<T>(this ObservableCollection<T> collection, IEnumerable<T> items, Dispatcher dispatcher)
    {
      // Clear and push run inside one queued action, so no other work on that dispatcher runs
      // between them.
      dispatcher.BeginInvoke(new Action(() =>
      {
        collection.Clear();
        collection.Push(items);
      }));
    }
  }
}
