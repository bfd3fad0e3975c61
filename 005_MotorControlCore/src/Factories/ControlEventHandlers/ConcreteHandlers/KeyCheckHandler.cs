/*
 * Filters key presses for a numeric text box, working fluently over a TextBoxKeyHandler whose Args
 * have been set. Each check either marks the event handled to suppress the key, or edits the text
 * itself.
 */
using System.Windows.Input;

namespace MotorControl.Core.Factories.ControlEventHandlers.ConcreteHandlers
{
  public class KeyCheckHandler
  {
    public TextBoxKeyHandler Operations { get; }

    public KeyCheckHandler(TextBoxKeyHandler handler)
    {
      Operations = handler;
    }

    public KeyCheckHandler NonDigitCharacter()
    {
      // The allowed keys are top-row digits without Shift, keypad digits, Backspace, Delete, Left
      // and Right. Every other key is marked handled, so Shift+5, for example, is refused.
      if (!((Operations.Args.Key >= Key.D0 && Operations.Args.Key <= Key.D9 && (Keyboard.Modifiers & ModifierKeys.Shift) == 0)
            || (Operations.Args.Key >= Key.NumPad0 && Operations.Args.Key <= Key.NumPad9)
            || Operations.Args.Key == Key.Back || Operations.Args.Key == Key.Delete || Operations.Args.Key == Key.Left || Operations.Args.Key == Key.Right))
      {
        Operations.Args.Handled = true;
      }
      return this;
    }

    public KeyCheckHandler IfEnterMoveFocus()
    {
      if (Operations.Args.Key == Key.Enter)
      {
        // Enter moves focus downward through a traversal request; the event itself is left
        // unhandled.
        Operations.CurrentTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
      }
      return this;
    }

    public KeyCheckHandler IfDotPressed(bool allowed = true)
    {
      if (allowed)
      {
        if ((Operations.Args.Key == Key.OemPeriod) || (Operations.Args.Key == Key.Decimal))
        {
          string currentValue = Operations.CurrentTextBox.Text;
          // If the text already has a dot, the new one is suppressed. Otherwise a dot is appended
          // at the end of the text wherever the caret is, and the caret moves after it, so "12"
          // becomes "12.".
          if (currentValue.IndexOf('.') != -1)
          {
            Operations.Args.Handled = true;
          }
          else
          {
            Operations.CurrentTextBox.Text = currentValue + ".";
            Operations.CurrentTextBox.CaretIndex = Operations.CurrentTextBox.Text.Length;
          }
        }
      }
      return this;
    }
  }
}
