/*
 * Child process entry point: args[0] and args[1] are the read and write pipe handles, and the
 * process runs until the parent sends Quit.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MotorControl.FirmwareUpdate
{
    class Program
    {
        static async Task Main(string[] args)
        {
            var cts = new CancellationTokenSource();
            var token = cts.Token;

            var firmware = new Firmware();
            FirmwareObserver observer = new FirmwareObserver(args[0], args[1], firmware, cts);

            await observer.ReadFromPipeAsync(token);
        }
    }
}
