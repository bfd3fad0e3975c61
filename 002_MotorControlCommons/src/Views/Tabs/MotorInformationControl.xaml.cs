/*
 * Shows motor information from readback messages. The catalog number row is hidden at start and
 * shown only when the message's hardware ID matches the one generation that has a catalog number.
 * The visibility change is pushed onto the UI thread, and then the view model is updated with the
 * same data.
 */
using System.Windows;
using System.Windows.Controls;
using MotorControl.Commons.ViewModels.Tabs;
using MotorControl.Core.Globals;
using MotorControl.Core.MvvmMessages;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Commons.Views.Tabs
{
    /// <summary>
    /// Interaction logic for MotorInformationControl.xaml
    /// </summary>
    public partial class MotorInformationControl : UserControl
    {
        public MotorInformationControl()
        {
            InitializeComponent();
            // The catalog number stays hidden until a message identifies matching hardware.
            HideCatalogNumber();
            
            Messenger.Default.Register<MessageToMotorInformationControl>(this, MessageHandler);
        }


        #region Messenger Methods
        private void MessageHandler(MessageToMotorInformationControl message)
        {
            // Every message decides visibility again, so switching to other hardware hides the row
            // once more.
            if(message.ModBus.HardwareIDCIM == Globals.GEN4CIMHardware)
                ShowCatalogNumber();
            else 
                HideCatalogNumber();

            ViewModel.UpdateData(message.ModBus);
        }

        /// <summary>
        /// Gives the lambdas below a concrete delegate type, which Dispatcher.Invoke requires.
        /// </summary>
        private delegate void UIDelegate();
        #endregion


        #region View Model
        // retrieves the viewmodel
        private MotorInformationViewModel ViewModel
        {
            get => Resources["ViewModel"] as MotorInformationViewModel;
        }
        #endregion


        #region Pubic Methods
        public void HideCatalogNumber()
        {
            // Dispatcher.Invoke runs the change on the UI thread and waits, so this can be called
            // from a message on any thread.
            Dispatcher.Invoke(new UIDelegate( () =>
            {
                // A row height of zero collapses the grid row, so it takes no space;
                // ShowCatalogNumber gives it one star share of the remaining height.
                CatalogNumberRow.Height = new GridLength(0);
                CatalogNumber.Visibility = Visibility.Collapsed;
                CatalogNumberLabel.Visibility = Visibility.Collapsed;
            }));
        }
        public void ShowCatalogNumber()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                CatalogNumberRow.Height = new GridLength(1, GridUnitType.Star);
                CatalogNumber.Visibility = Visibility.Visible;
                CatalogNumberLabel.Visibility = Visibility.Visible;
            }));
        }
        #endregion


    }
}
