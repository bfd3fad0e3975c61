/*
 * Moves keyboard focus between the text boxes of an IpKeyHandler chain. FocusHandler exposes
 * OnNext and OnPrevious, each of which builds a new object that reads the handler's current
 * KeyEventArgs, so Setup must be called first. Each If method checks one key and, where needed,
 * the caret position, then focuses the neighbouring box. Every If method returns this, so checks
 * can be chained.
 */
using System.Windows.Input;

namespace MotorControl.Core.Factories.ControlEventHandlers.ConcreteHandlers
{
  public class FocusHandler
  {
    public IpKeyHandler Operations { get; }

    public OnPreviousFocus OnPrevious => new OnPreviousFocus(this);

    public OnNextFocus OnNext => new OnNextFocus(this);

    public FocusHandler(IpKeyHandler handler)
    {
      Operations = handler;
    }
  }

  public class OnNextFocus
  {
    private readonly IpKeyHandler _kh;

    public FocusHandler Focuses { get; }

    public OnNextFocus(FocusHandler focusHandler)
    {
      Focuses = focusHandler;

      _kh = focusHandler.Operations;
    }

    public OnNextFocus IfKeyDotPressed()
    {
      if (_kh.Args.Key == Key.OemPeriod)
      {
        _kh.NextTextBox.Focus();
        // Marking the event handled keeps later handlers from processing the key in the box that
        // just lost focus.
        _kh.Args.Handled = true;
      }
      return this;
    }

    public OnNextFocus IfKeyRightPressed()
    {
      // Right jumps only when the caret is already after the last character, so inside the text it
      // moves the caret as usual.
      if (_kh.Args.Key == Key.Right && (_kh.CurrentTextBox.CaretIndex == _kh.CurrentTextBox.Text.Length))
      {
        _kh.NextTextBox.Focus();
        _kh.Args.Handled = true;
      }
      return this;
    }

    public OnNextFocus IfKeySpacePressed()
    {
      if (_kh.Args.Key == Key.Space && (_kh.CurrentTextBox.CaretIndex == _kh.CurrentTextBox.Text.Length))
      {
        _kh.NextTextBox.Focus();
        _kh.Args.Handled = true;
      }
      return this;
    }

    public OnNextFocus IfKeyTabPressed()
    {
      if (_kh.Args.Key == Key.Tab && (_kh.CurrentTextBox.CaretIndex == _kh.CurrentTextBox.Text.Length))
      {
        _kh.NextTextBox.Focus();
        _kh.Args.Handled = true;
      }
      return this;
    }

    /// <summary>
    /// Each check tests a different key, so at most one matches; for example, Tab at the end of the
    /// text moves to the next box once.
    /// </summary>
    public OnNextFocus AllLegalCases()
    {
      IfKeyTabPressed();
      IfKeySpacePressed();
      IfKeyRightPressed();
      IfKeyDotPressed();
      return this;
    }
  }

  public class OnPreviousFocus
  {
    private readonly IpKeyHandler _kh;

    public FocusHandler Focuses { get; }

    public OnPreviousFocus(FocusHandler focusHandler)
    {
      Focuses = focusHandler;

      _kh = focusHandler.Operations;
    }

    public OnPreviousFocus IfKeyLeftPressed()
    {
      // Left moves to the previous box only when the caret is at position 0.
      if (_kh.Args.Key == Key.Left && (_kh.CurrentTextBox.CaretIndex == 0))
      {
        _kh.PrevTextBox.Focus();
        _kh.Args.Handled = true;
      }
      return this;
    }

    public OnPreviousFocus IfBackspacePressed()
    {
      if (_kh.Args.Key == Key.Back && (_kh.CurrentTextBox.Text == string.Empty))
      {
        // The caret is placed at the end of the previous box before that box is focused, so
        // further backspaces delete its last characters. This event is not marked handled.
        _kh.PrevTextBox.CaretIndex = _kh.PrevTextBox.Text.Length;
        _kh.PrevTextBox.Focus();
      }
      return this;
    }
  }
}
