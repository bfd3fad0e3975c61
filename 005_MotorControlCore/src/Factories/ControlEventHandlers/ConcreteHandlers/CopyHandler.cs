/*
 * Fluent step over a TextBoxKeyHandler; CheckCopyOperation returns the same handler and does
 * nothing with the key.
 */
namespace MotorControl.Core.Factories.ControlEventHandlers.ConcreteHandlers
{
  public class CopyHandler
  {
    public TextBoxKeyHandler Operations { get; }

    public CopyHandler(TextBoxKeyHandler handler)
    {
      Operations = handler;
    }

    public CopyHandler CheckCopyOperation()
    {
      return this;
    }
  }
}
