/*
 * Extends the text-box key context with the previous and next boxes of an IP address field. Its
 * Setup hides the base Setup and returns IpKeyHandler, so a chain can go on to Focus. Each access
 * to Focus builds a new FocusHandler over this instance.
 */
using System.Windows.Controls;
using System.Windows.Input;
using MotorControl.Core.Factories.ControlEventHandlers.ConcreteHandlers;

namespace MotorControl.Core.Factories.ControlEventHandlers
{
  public class IpKeyHandler : TextBoxKeyHandler
  {
    public TextBox PrevTextBox { get; set; }

    public TextBox NextTextBox { get; set; }

    public FocusHandler Focus => new FocusHandler(this);

    public IpKeyHandler(
      TextBox prevTextBox,
      TextBox currentTextBox,
      TextBox nextTextBox) : 
        base(currentTextBox)
    {
      PrevTextBox = prevTextBox;
      NextTextBox = nextTextBox;
    }

    public IpKeyHandler Setup(KeyEventArgs e)
    {
      Args = e;
      return this;
    }
  }
}
