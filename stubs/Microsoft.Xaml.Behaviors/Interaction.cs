/*
 * Stand-in for the Microsoft.Xaml.Behaviors.Wpf package (not served here), written from the
 * project's calls: it hands on to System.Windows.Interactivity from MvvmLightLibs.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using Interactivity = System.Windows.Interactivity;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior<T> : Interactivity.Behavior<T> where T : DependencyObject
    {
    }

    public static class Interaction
    {
        /// <summary>The triggers attached to an element (i:Interaction.Triggers in XAML).</summary>
        public static Interactivity.TriggerCollection GetTriggers(DependencyObject obj)
        {
            return Interactivity.Interaction.GetTriggers(obj);
        }
    }

    /// <summary>Runs its actions when the element it is attached to raises the event named EventName.</summary>
    public class EventTrigger : Interactivity.EventTrigger
    {
    }

    /// <summary>Executes Command when its trigger fires, if CanExecute allows it.</summary>
    public sealed class InvokeCommandAction : Interactivity.TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            var command = Command;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
