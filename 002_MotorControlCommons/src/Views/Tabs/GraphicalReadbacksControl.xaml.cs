/*
 * Charts live readings on two lines, each tied to its own scale on the left or right. The view
 * model is set up with a callback through which it tells the view which series each line should
 * show. Readback messages are passed to the view model on the UI thread, and global state messages
 * are forwarded to it directly.
 */
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Wpf;
using MotorControl.Commons.ViewModels.Tabs;
using MotorControl.Core.Enums;
using MotorControl.Core.Models;
using System;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.MvvmMessages.Tabs;
using Application = System.Windows.Application;

namespace MotorControl.Commons.Views.Tabs
{
    /// <summary>
    /// Interaction logic for GraphicalReadbacksControl.xaml
    /// </summary>
    public partial class GraphicalReadbacksControl : UserControl
    {
        public GraphicalReadbacksControl()
        {
            InitializeComponent();
            // Registers a global LiveCharts mapping for BaseMeasureModel. X is the timestamp in
            // ticks, so two points one second apart sit 10,000,000 units apart, and Y is the
            // reading's Value.
            Charting.For<BaseMeasureModel>(Mappers.Xy<BaseMeasureModel>()
                .X(x => (double)x.TimeStamp.Ticks)
                .Y(y => y.Value));

            // loads the viewmodel
            Loaded += ViewModel.OnLoaded;

            // initialized the viewmodel
            ViewModel.Setup(CheckoutToAnotherMeasure);

            // registers to the global state
            Messenger.Default.Register<AppState>(this, LoadState);

            Messenger.Default.Register<MessageToGraphicalReadbacksControl>(this, MessageHandler);
        }




        #region Messenger Methods
        private void LoadState(AppState state)
        {
            ViewModel.LoadState(state);
        }

        private void MessageHandler(MessageToGraphicalReadbacksControl message)
        {
            // Invoke runs UpdateData on the UI thread and blocks the sender until it finishes,
            // since chart bindings must change on that thread.
            Application.Current.Dispatcher.Invoke(delegate
            {
                ViewModel.UpdateData(message.ModBus);
            });
        }

        #endregion




        #region Private Members

        private GraphicalReadbacksViewModel ViewModel
        {
            get => Resources["ViewModel"] as GraphicalReadbacksViewModel;
        }

        /// <summary>
        /// The view model calls this callback to show a new series. BeginInvoke queues the work on
        /// the UI thread without making the caller wait.
        /// </summary>
        private void CheckoutToAnotherMeasure(ChartValues<BaseMeasureModel> measure, LineScalingYPosition position)
        {
            Dispatcher.BeginInvoke((Action) (() =>
            {
                //To refresh the Chart so that it refreshes when there is a measureChanged! (it didn't refresh otherwise!!)
                ThisChart.Update(true, true);

                // Only the line whose scale matches the position gets the new series; any other
                // position value changes neither line.
                switch (position)
                {
                    case LineScalingYPosition.Left:
                        LeftScaledLine.Values = measure;
                        break;

                    case LineScalingYPosition.Right:
                        RightScaledLine.Values = measure;
                        break;
                }
            }));
        }

        #endregion
    }
}
