/*
 * Chart-settings popup offering a duration and metrics for the left and right axes, hosted in the
 * "RootDialog" DialogHost. Apply closes the host with the control itself as the result, so the
 * caller reads Duration, LeftAxis, RightAxis and LDuration from it. Cancel closes with null.
 * Without the internal-use flag, the metric list shrinks to speed and stator temperature.
 */
using System.Windows;
using System.Windows.Controls;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Core.Converters;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.Popups;
using MaterialDesignThemes.Wpf;

namespace MotorControl.Commons.Popups
{
    /// <summary>
    /// Interaction logic for ConfigureChartControl.xaml
    /// </summary>
    public partial class ConfigureChartControl : UserControl, IChartConfiguration
    {
      /// <summary>
      /// Full metric list, used only when Globals.Internal_Use is true.
      /// </summary>
      public string[] AxisMetrics { get; set; } = new[]
      {
         "Power Output (W)",
         "Torque (Nm)",
         "Speed (RPM)",
         "Stator Temperature (°C)",
         "DC Bus Voltage (V)",
         "Stator RMS Current (A)"
      };

      public string[] AxisMetricsExternal { get; set; } = new[]
      {
         "Speed (RPM)",
         "Stator Temperature (°C)",
      };

      public string[] Durations { get; } = new[]
      {
         "30 sec",
         "1 min",
         "5 min",
         "10 min",
         "20 min",
         "30 min",
         "1 hr",
         "2 hr",
         "4 hr",
      };

      /// <summary>
      /// The three selections are dependency properties so the XAML can bind to them; all start as
      /// null.
      /// </summary>
      public static readonly DependencyProperty DurationProperty = DependencyProperty.Register(
         "Duration",
         typeof(string),
         typeof(ConfigureChartControl));

      public static readonly DependencyProperty LeftAxisProperty = DependencyProperty.Register(
         "LeftAxis",
         typeof(string),
         typeof(ConfigureChartControl));

      public static readonly DependencyProperty RightAxisProperty = DependencyProperty.Register(
         "RightAxis",
         typeof(string),
         typeof(ConfigureChartControl));

      public ConfigureChartControl()
      {
         ApplyCommand = new RelayCommand(ApplyCommandHandler, CanApply);
         CancelCommand = new RelayCommand(CancelCommandHandler);

         // Runs before InitializeComponent so the bound list is already the reduced one when the
         // XAML loads.
         if (!Globals.Internal_Use)
         {
            AxisMetrics = AxisMetricsExternal;
         }

         InitializeComponent();
      }

      public RelayCommand ApplyCommand { get; }
      public RelayCommand CancelCommand { get; }

      /// <summary>
      /// Duration text converted by DurationConverter; null whenever the converter yields null.
      /// </summary>
      public long? LDuration => MotorControl.Core.Converters.DurationConverter.Convert(Duration);

      public string Duration
      {
         get { return (string)GetValue(DurationProperty); }
         set { SetValue(DurationProperty, value); }
      }

      public string LeftAxis
      {
         get { return (string)GetValue(LeftAxisProperty); }
         set { SetValue(LeftAxisProperty, value); }
      }

      public string RightAxis
      {
         get { return (string)GetValue(RightAxisProperty); }
         set { SetValue(RightAxisProperty, value); }
      }

      /// <summary>
      /// Apply is enabled as soon as any one of the three selections is made; the others may remain
      /// null.
      /// </summary>
      private bool CanApply()
      {
         return Duration != null || LeftAxis != null || RightAxis != null;
      }

      private void CancelCommandHandler()
      {
         ClosePopup();
      }

      /// <summary>
      /// Passes this control as the dialog result so the caller can read the chosen values.
      /// </summary>
      private void ApplyCommandHandler()
      {
         ClosePopup(this);
      }

      private void ClosePopup(object parameter = null)
      {
         DialogHost.Close("RootDialog", parameter);
      }
    }
}
