/*
 * Passes each configuration message's Modbus map to the view model declared in the control's
 * resources under the key ViewModel, which fills in the analog and digital output values.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using MotorControl.Commons.ViewModels.Tabs;
using MotorControl.Core.MvvmMessages;
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Commons.Views.Tabs;

/// <summary>
/// Interaction logic for AnalogDigitalConfigControl.xaml
/// </summary>
public partial class AnalogDigitalConfigControl
{
    /// <summary>
    /// Creates an instance of Analog Digital Configuration Control.
    /// </summary>
    public AnalogDigitalConfigControl()
    {
        InitializeComponent();

        // Registration happens after InitializeComponent, so the resources holding the view model
        // are loaded before any message is handled.
        Messenger.Default.Register<MessageToAnalogDigitalConfigControl>(this, MessageHandler);               
    }

    /// <summary>
    /// The view model is looked up on every use. The `as` cast yields null if the resource is
    /// missing or of another type, so MessageHandler needs the resource to be present.
    /// </summary>
    private AnalogDigitalConfigViewModel ViewModel => Resources["ViewModel"] as AnalogDigitalConfigViewModel;

    /// <summary>
    /// Message handler used to update output values on analog digital configuration control.
    /// </summary>
    /// <param name="message">Message containing modbus map.</param>
    private void MessageHandler(MessageToAnalogDigitalConfigControl message)
    {
        ViewModel.FillAnalogDigitalOutput(message.ModBus);
    }
}
