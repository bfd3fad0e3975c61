/*
 * Passes each MessageToDigitalReadbacksControl received through the MVVM Light messenger, with its
 * ModBus payload, to the view model declared in the XAML resources, which fills the digital
 * outputs. At construction the control also shows or hides the bus-voltage and stator-current
 * fields once, according to Globals.Internal_Use.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Commons.ViewModels.Tabs;
using MotorControl.Core.Globals;
using MotorControl.Core.MvvmMessages;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace MotorControl.Commons.Views.Tabs
{
    /// <summary>
    /// Interaction logic for DigitalReadbacksControl.xaml
    /// </summary>
    public partial class DigitalReadbacksControl : UserControl
    {
        /// <summary>
        /// Parameterless delegate that wraps the lambdas given to Dispatcher.Invoke, which accepts
        /// a Delegate rather than a bare lambda.
        /// </summary>
        private delegate void UIDelegate();

        public DigitalReadbacksControl()
        {
            // Must run first: it creates the named elements and the ViewModel resource that every
            // later step uses.
            InitializeComponent();

            // The messenger calls the handler on the thread that sends the message.
            Messenger.Default.Register<MessageToDigitalReadbacksControl>(this, MessageHandler);

            // Decided once per control; a later change to Internal_Use shows only after
            // Show/HideInternalFields is called again.
            if (Globals.Internal_Use)
            {
                ShowInternalFields();
            }
            else
            {
                HideInternalFields();
            }
        }

        /// <summary>
        /// Looked up by key on every access, so the handler fills the same instance the XAML
        /// declares; the as cast yields null if that resource is another type.
        /// </summary>
        private DigitalReadbacksViewModel ViewModel => Resources["ViewModel"] as DigitalReadbacksViewModel;

        /// <summary>
        /// Fills Digital Output that were completed with Load Release Tool. Determines which boxes should be visual and the state of each
        /// </summary>
        /// <param name="message"></param>
        private void MessageHandler(MessageToDigitalReadbacksControl message)
        {
            ViewModel.FillDigitalOutput(message.ModBus);
        }

        /// <summary>
        /// UserControl does not have public access of members thusly need to use public delegates.
        /// Hides Internal Use Fields
        /// </summary>
        public void HideInternalFields()
        {
            // Invoke is synchronous, so the fields are already collapsed when the method returns,
            // on any calling thread; Collapsed also frees their layout space.
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                dcBusVoltageOutline.Visibility = Visibility.Collapsed;
                dcBusVoltageLabel.Visibility = Visibility.Collapsed;
                dcBusVoltage.Visibility = Visibility.Collapsed;

                statorRMSCurrentOutline.Visibility = Visibility.Collapsed;
                statorRMSCurrentLabel.Visibility = Visibility.Collapsed;
                statorRMSCurrent.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// UserControl does not have public access of members thusly need to use public delegates.
        /// Shows Internal Use Fields
        /// </summary>
        public void ShowInternalFields()
        {
            // Same synchronous dispatch as HideInternalFields; the six elements always switch
            // together.
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                dcBusVoltageOutline.Visibility = Visibility.Visible;
                dcBusVoltageLabel.Visibility = Visibility.Visible;
                dcBusVoltage.Visibility = Visibility.Visible;

                statorRMSCurrentOutline.Visibility = Visibility.Visible;
                statorRMSCurrentLabel.Visibility = Visibility.Visible;
                statorRMSCurrent.Visibility = Visibility.Visible;
            }));
        }
    }
}
