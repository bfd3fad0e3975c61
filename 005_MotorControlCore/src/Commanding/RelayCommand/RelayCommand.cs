/*
 * Wraps delegates as commands: each class stores an execute delegate and an optional predicate,
 * and the base classes route ICommand calls to them. The untyped variants ignore the command
 * parameter, while the typed variants pass it through as T. The async variants await the Task
 * returned by their delegate inside ExecuteAsync, which the base class starts without awaiting.
 */
using MotorControl.Core.Commanding.CommandingBase;
using System;
using System.Threading.Tasks;

namespace MotorControl.Core.Commanding.RelayCommand
{
  public class RelayCommand : CommandBase
  {
    private Action _execute;

    private Func<bool> _canExecute;

    /// <summary>
    /// Passes null as the predicate, so CanExecute always returns true.
    /// </summary>
    public RelayCommand(Action execute) : this(execute, null) { }

    public RelayCommand(Action execute, Func<bool> canExecute)
    {
      _execute = execute;
      _canExecute = canExecute;
    }

    protected override bool CanExecute(object parameter)
    {
      // With no predicate the command is always enabled; the parameter is never read.
      return _canExecute == null || _canExecute();
    }

    protected override void Execute(object parameter)
    {
      _execute();
    }
  }

  public class RelayCommand<T> : CommandBase<T>
  {
    private Action<T> _execute;

    private Func<T, bool> _canExecute;

    public RelayCommand(Action<T> execute) : this(execute, null) { }

    public RelayCommand(Action<T> execute, Func<T, bool> canExecute)
    {
      _execute = execute;
      _canExecute = canExecute;
    }

    protected override bool CanExecute(T parameter)
    {
      // The predicate receives the parameter after the base class has mapped a null parameter to
      // default(T).
      return _canExecute == null || _canExecute(parameter);
    }

    protected override void Execute(T parameter)
    {
      _execute(parameter);
    }
  }

  public class RelayCommandAsync : CommandBaseAsync
  {
    private Func<Task> _execute;
    private Func<bool> _canExecute;

    public RelayCommandAsync(Func<Task> execute) : this(execute, null) { }

    public RelayCommandAsync(Func<Task> execute, Func<bool> canExecute)
    {
      _execute = execute;
      _canExecute = canExecute;
    }

    protected override bool CanExecute(object parameter)
    {
      return _canExecute == null || _canExecute();
    }

    protected override async Task ExecuteAsync(object parameter)
    {
      // If the delegate returns null instead of a Task, the command finishes at once; awaiting
      // null would throw NullReferenceException.
      var task = _execute();

      if (task == null)
      {
        return;
      }

      await task;
    }
  }

  public class RelayCommandAsync<T>: CommandBaseAsync<T>
  {
    private Func<T, Task> _execute;
    private Func<T, bool> _canExecute;

    public RelayCommandAsync(Func<T, Task> execute) : this(execute, null) { }

    public RelayCommandAsync(Func<T, Task> execute, Func<T, bool> canExecute)
    {
      _execute = execute;
      _canExecute = canExecute;
    }

    protected override bool CanExecute(T parameter)
    {
      return _canExecute == null || _canExecute(parameter);
    }

    protected override async Task ExecuteAsync(T parameter)
    {
      // Same null-Task handling as the untyped version, with the parameter passed to the delegate.
      var task = _execute(parameter);

      if (task == null)
      {
        return;
      }

      await task;
    }
  }
}
