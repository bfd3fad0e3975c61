/*
 * Holds the text box and the current key event that the fluent handlers share. Call Setup with
 * each event before using Copy or KeyCheck, which build new handlers that read these properties.
 */
using System.Windows.Controls;
using System.Windows.Input;
using MotorControl.Core.Factories.ControlEventHandlers.ConcreteHandlers;

namespace MotorControl.Core.Factories.ControlEventHandlers
{
  public class TextBoxKeyHandler
  {
    public TextBox CurrentTextBox { get; set; }

    public KeyEventArgs Args { get; set; }

    public CopyHandler Copy => new CopyHandler(this);

    public KeyCheckHandler KeyCheck => new KeyCheckHandler(this);

    public TextBoxKeyHandler(TextBox currentTextBox)
    {
      CurrentTextBox = currentTextBox;
    }

    public TextBoxKeyHandler Setup(KeyEventArgs e)
    {
      Args = e;
      return this;
    }
  }
}
