/*
 * Loads the support tab's markup; the code-behind adds no behaviour of its own.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;

namespace MotorControl.Commons.Views.Tabs;

/// <summary>
/// Interaction logic for CompanySupportControl.xaml
/// </summary>
public partial class CompanySupportControl
{
    public CompanySupportControl()
    {
        InitializeComponent();
    }
}
