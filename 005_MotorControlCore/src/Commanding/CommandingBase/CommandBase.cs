/*
 * Adapts WPF's ICommand to protected, overridable CanExecute/Execute pairs. There is an untyped
 * form, a form typed by T, and async forms whose Execute starts ExecuteAsync without awaiting it.
 * CanExecuteChanged forwards subscriptions to CommandManager.RequerySuggested, so WPF re-queries
 * CanExecute whenever the CommandManager suggests a requery, not when a subclass raises an event.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MotorControl.Core.Commanding.CommandingBase
{
  public abstract class CommandBase : ICommand
  {
    public event EventHandler CanExecuteChanged
    {
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    protected abstract bool CanExecute(object parameter);

    protected abstract void Execute(object parameter);

    bool ICommand.CanExecute(object parameter)
    {
      return CanExecute(parameter);
    }

    void ICommand.Execute(object parameter)
    {
      Execute(parameter);
    }
  }

  public abstract class CommandBase<T> : ICommand
  {
    public event EventHandler CanExecuteChanged
    {
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    protected abstract bool CanExecute(T parameter);

    protected abstract void Execute(T parameter);

    bool ICommand.CanExecute(object parameter)
    {
      // A null parameter is mapped to default(T), so for a value-type T the subclass sees 0 or
      // false rather than a cast failure. A non-null parameter of another type throws
      // InvalidCastException.
      if (parameter == null)
      {
        return CanExecute(default(T));
      }

      return CanExecute((T)parameter);
    }

    void ICommand.Execute(object parameter)
    {
      // The parameter is cast without the null mapping that CanExecute applies; for a
      // reference-type T, null passes through as null.
      Execute((T)parameter);
    }
  }

  public abstract class CommandBaseAsync : CommandBase
  {
    protected abstract Task ExecuteAsync(object parameter);

    protected override void Execute(object parameter)
    {
      // The returned Task is discarded, so Execute returns at the first incomplete await in
      // ExecuteAsync. Exceptions thrown after that point stay on that Task instead of reaching the
      // caller.
      ExecuteAsync(parameter);
    }
  }

  public abstract class CommandBaseAsync<T> : CommandBase<T>
  {
    protected abstract Task ExecuteAsync(T parameter);

    protected override void Execute(T parameter)
    {
      ExecuteAsync(parameter);
    }
  }
}
