/*
 * A tabs view whose content is defined entirely in its markup; the constructor only loads it.
 */
using System.Windows.Controls;

namespace MotorControl.Commons.Views.Tabs
{
    /// <summary>
    /// Interaction logic for TechnicalTabsControl.xaml
    /// </summary>
    public partial class TechnicalTabsControl : TabsControl
    {
        public TechnicalTabsControl()
        {
            InitializeComponent();
        }
    }
}
