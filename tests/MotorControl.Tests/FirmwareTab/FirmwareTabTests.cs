using System.Linq;
using MotorControl.Commons.ViewModels.Tabs;
using Xunit;

namespace MotorControl.Tests.FirmwareTab
{
    /// <summary>
    /// The firmware update tab without WPF: the loader runs the view model builds. (The lines
    /// FirmwareApi writes to the child are what the FirmwareUpdate tests send; the TCP command line
    /// is what the Loaders tests run.)
    /// </summary>
    public class FirmwareTabTests
    {
        [Fact]
        public void MultipleDevicesOverRtu_OneFirmwareLoaderRunPerUnitIdentifier()
        {
            // Codes as the FW serial dialogs send them: 9600 bps, odd parity, two stop bits.
            var runs = FirmwareUpdateViewModel.LoaderArguments(null, "COM3", "3", "2", "1", "5", "7", true, "-wrt", "inv_image.bin");

            Assert.Equal(new[] { 5, 6, 7 }.Select(unit => new[] { $"-rtu:comport=COM3;baudrate=9600;parity=odd;stopbits=two;slaveaddress={unit}", "-wrt", "inv_image.bin" }), runs);
            // Unchecked, the start identifier alone.
            Assert.Single(FirmwareUpdateViewModel.LoaderArguments(null, "COM3", "3", "2", "1", "5", "7", false, "-wrt", "inv_image.bin"));
        }
    }
}
