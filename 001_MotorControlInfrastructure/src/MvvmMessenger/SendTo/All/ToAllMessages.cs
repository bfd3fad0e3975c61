/*
 * Broadcasts any object on the shared MVVM Light messenger to recipients registered for its type.
 */
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.All
{
    public class ToAllMessages : MessageTo
    {
        public void Send<T>(T obj)
        {
            Messenger.Default.Send(obj);
        }
    }
}
