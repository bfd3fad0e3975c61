/*
 * Code-behind for an empty Grid view; the only thing it does is load the XAML through
 * InitializeComponent in its constructor.
 */
using System.Windows;
using System.Windows.Controls;
using EasyModbus;
using LiveCharts;
using MotorControl.Core.Globals;



namespace MotorControl.Commons.Views.Tabs.ERMonitorWindow
{
    /// <summary>
    /// Interaction logic for ERMonitorWindowControl.xaml
    /// </summary>
    public partial class ERMonitorWindowControl : UserControl  
    {
        public ERMonitorWindowControl() 
        {
            InitializeComponent();
        }
    }
}
