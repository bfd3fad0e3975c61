/*
 * Runs a console firmware update on a motor over TCP or serial RTU. Main parses the command line
 * and an app config file, then runs LoadFirmwareProcessSection2, 3 and 4 as a chain, each
 * returning the next one's exit code. The sections share static fields rather than parameters.
 * Main sets ConnectionType, FunctionType and FlashFirmwareFilename; Section2 fills
 * flashFirmwareFile and the before readings; Section3 erases, uploads and flashes by image type;
 * Section4 reconnects, reads the after values and prints a summary. Every failure returns 1 or
 * ends the process with exit code 1, and only a completed Section4 returns 0.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.IO.Ports;

namespace Gen4FirmwareLoader
{
    class Gen4FirmwareLoaderSequence
    {
        // Global Variables
        public static DateTime TS_Start_Time, TS_End_Time;
        /// <summary>
        /// Hold the three raw arguments after lowercasing: the connection spec, the function flag
        /// and the firmware file path, in that order.
        /// </summary>
        public static String CmdVar1 = "", CmdVar2 = "", CmdVar3 = "";
        public static String ConnectionType = "";
        /// <summary>
        /// ConnectionModifiers holds up to five name/value pairs from the connection spec, with the
        /// name in column 0 and the value in column 1. Only the first ConnectionModifierCount rows
        /// are filled.
        /// </summary>
        public static int ConnectionModifierCount = 0;
        public static string[,] ConnectionModifiers = new string[5, 2];
        public static String FunctionType = "";
        public static String FlashFirmwareFilename = "";
        /// <summary>
        /// Set by LoadFirmwareProcessSection2 and read by LoadFirmwareProcessSection3, so Section3
        /// depends on Section2 having run first on the same process.
        /// </summary>
        public static Gen4FlashFirmwareFile flashFirmwareFile = null;
        /// <summary>
        /// Fixed name of the settings file that Main loads before command-line modifiers override
        /// its connection values.
        /// </summary>
        public static string appConfigFilename = "Gen4AppConfigFile.txt";
        public static Gen4AppConfigFile appConfigFile = null;
        public static Gen4Motor motor = null;
        /// <summary>
        /// Readings taken in Section2 before any erase. The After set on the next line is filled by
        /// Section4 after reconnecting, and the two sets are printed side by side in the final
        /// summary.
        /// </summary>
        public static string INV_Version_Before = "", CIM_Version_Before = "", Motor_Serial_Number_Before= "", Motor_Model_Before= "", Motor_Type_Before= "", Motor_FS_Revision_Before ="";
        public static string INV_Version_After = "", CIM_Version_After = "", Motor_Serial_Number_After = "", Motor_Model_After = "", Motor_Type_After = "", Motor_FS_Revision_After = "";

        // Flags
        public static bool Flag_Debug_Data_Section_1 = false;
        /// <summary>
        /// Together with the flag above, this starts false and nothing in this class sets it, so
        /// the two extra dumps in Main appear only if these initial values are changed.
        /// </summary>
        public static bool Flag_Debug_Data_Section_2 = false;

        /// <summary>
        /// Returns 1 on every failure it detects and never returns 0 itself; a success code only
        /// comes back through the Section chain, which starts only for the -wrt function.
        /// </summary>
        static int Main(string[] args)
        {
            // Captured before any parsing, so the summary's total time covers the whole run,
            // including every fixed sleep and reconnect attempt.
            TS_Start_Time = DateTime.Now;
            Console.Write("\n");
            ConsoleUtilities.ConsoleWrite("Pelsalio - "                       , ConsoleColor.Red);
            ConsoleUtilities.ConsoleWrite("Gen4 Firmware Loader - "       , ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("v" + Gen4FirmwareLoaderVersion.AsString(), ConsoleColor.Cyan);
            Console.Write("\n");

            //------------------------------------------------------
            ConsoleUtilities.ConsoleWrite("Processing Command Line Settings...", ConsoleColor.Cyan);
            //------------------------------------------------------
            if (args.Length == 1)
            {
                // A single argument is valid only as -h or -H. Both this path and the error path
                // return 1, so asking for help also gives a failure exit code.
                if ((args[0] == "-h") || (args[0] == "-H"))
                {
                    Gen4SoftwareTools.ShowFirmwareLoaderHelp();
                    return (1);
                }
                else
                {
                    ConsoleUtilities.ConsoleWriteLine("Unknown command line parameter!", ConsoleColor.Red);
                    return (1);
                }
            }

            //------------------------------------------------------
            if (args.Length == 3)
            {
                // Lowercasing makes flags and modifier names case-insensitive, but it also
                // lowercases modifier values and the firmware path. For example, COMPORT=COM3
                // becomes comport=com3.
                CmdVar1 = args[0].ToLower();
                CmdVar2 = args[1].ToLower();
                CmdVar3 = args[2].ToLower();

                // Example: -rtu:comport=com3;baudrate=19200 splits into three parts, so
                // ConnectionType is -rtu and ConnectionModifierCount is 2. ':' and ';' are
                // interchangeable separators. An unknown type such as -tpc passes here and is
                // rejected only when the motor object would be built.
                string[] CmdVar1parts = CmdVar1.Split(':', ';');
                ConnectionType = CmdVar1parts[0];
                ConnectionModifierCount = (CmdVar1parts.Length - 1);
                // Only five modifier slots exist, so a sixth modifier ends with a usage error.
                if (ConnectionModifierCount > 5)
                {
                    ConsoleUtilities.ConsoleWriteLine("Incorrect command line parameters!", ConsoleColor.Red);
                    return (1);
                }
                ConnectionModifiers = new string[5, 2]; // Reset the value at the beginning of each command check
                for (int i = 0; i < ConnectionModifierCount; i++)
                {
                    // Each modifier must contain '='. Without one, the split yields a single
                    // element and the run ends with a usage error. Any text after a second '='
                    // is dropped.
                    String[] TemporaryModifier = CmdVar1parts[i + 1].Split('=');
                    if (TemporaryModifier.Length < 2)
                    {
                        ConsoleUtilities.ConsoleWriteLine("Incorrect command line parameters!", ConsoleColor.Red);
                        return (1);
                    }
                    // Names are not checked here. The sync step ignores any name it does not know,
                    // and a repeated name keeps the value of its last occurrence because the rows
                    // are applied in order.
                    ConnectionModifiers[i, 0] = TemporaryModifier[0];
                    ConnectionModifiers[i, 1] = TemporaryModifier[1];
                }

                // -ver passes this check, but later only -wrt starts the load sequence. Any other
                // accepted function ends at the final error message in Main.
                if ((CmdVar2 == "-wrt") || (CmdVar2 == "-ver"))
                {
                    FunctionType = CmdVar2;
                }
                else
                {
                    ConsoleUtilities.ConsoleWriteLine("The chosen function method is unknown!", ConsoleColor.Red);
                    return (1);
                }

                // File.Exists returns false for a directory or a path the process cannot see, so
                // those also end here. The file's contents are not read until Section2.
                if (System.IO.File.Exists(CmdVar3))
                {
                    FlashFirmwareFilename = CmdVar3;
                }
                else
                {
                    ConsoleUtilities.ConsoleWriteLine("The chosen factory firmware file does not exist!", ConsoleColor.Red);
                    return (1);
                }
            }
            //------------------------------------------------------
            else
            {
                // Any argument count other than 1 or 3, including no arguments at all, ends here
                // with 1.
                ConsoleUtilities.ConsoleWriteLine("Incorrect command line parameters!", ConsoleColor.Red);
                return (1);
            }

            //------------------------------------------------------
            ConsoleUtilities.ConsoleWrite(" Completed!", ConsoleColor.Green);
            Console.Write("\n");

            //------------------------------------------------------
            ConsoleUtilities.ConsoleWrite("Processing Configuration File Settings...", ConsoleColor.Cyan);
            //------------------------------------------------------
            // Do a read test to make sure the file exits
            try
            {
                // Any constructor failure is reported with its message and returns 1, before any
                // motor connection is attempted.
                appConfigFile = new Gen4AppConfigFile(appConfigFilename);
            }
            catch (Exception File_Read_Ex)
            {
                ConsoleUtilities.ConsoleWrite("\n" + File_Read_Ex.Message + "\n", ConsoleColor.Red);
                return (1);
            }
            ConsoleUtilities.ConsoleWrite(" Completed!", ConsoleColor.Green);
            Console.Write("\n");

            //------------------------------------------------------
            ConsoleUtilities.ConsoleWrite("Syncing Command Line Settings and Configuration File Settings...", ConsoleColor.Cyan);
            //------------------------------------------------------

            if ((ConnectionType == "-tcp") && (ConnectionModifierCount > 0))
            {
                // Command-line values override what the config file supplied. Modifiers meant for
                // the other transport, such as comport on a TCP run, are ignored without a
                // message.
                for (int i = 0; i < ConnectionModifierCount; i++)
                {
                    if (ConnectionModifiers[i, 0] == "address")
                    {
                        appConfigFile.Address = ConnectionModifiers[i, 1];
                    }

                    if (ConnectionModifiers[i, 0] == "port")
                    {
                        appConfigFile.Port = ConnectionModifiers[i, 1];
                    }
                }
            }

            if (ConnectionType == "-rtu")
            {
                // The config address is cleared on every RTU run, even one with no modifiers, so
                // no TCP address stays in the synced settings.
                appConfigFile.Address = null;

                if (ConnectionModifierCount > 0)
                {
                    for (int i = 0; i < ConnectionModifierCount; i++)
                    {
                        // RTU modifier values are kept as strings. Baudrate and SlaveAddress are
                        // converted to numbers only when the motor object is created below.
                        if (ConnectionModifiers[i, 0] == "comport")
                        {
                            appConfigFile.Comport = ConnectionModifiers[i, 1];
                        }

                        if (ConnectionModifiers[i, 0] == "baudrate")
                        {
                            appConfigFile.Baudrate = ConnectionModifiers[i, 1];
                        }

                        if (ConnectionModifiers[i, 0] == "parity")
                        {
                            appConfigFile.Parity = ConnectionModifiers[i, 1];
                        }

                        if (ConnectionModifiers[i, 0] == "stopbits")
                        {
                            appConfigFile.StopBits = ConnectionModifiers[i, 1];
                        }

                        if (ConnectionModifiers[i, 0] == "slaveaddress")
                        {
                            appConfigFile.SlaveAddress = ConnectionModifiers[i, 1];
                        }
                    }
                }
            }

            ConsoleUtilities.ConsoleWrite(" Completed!", ConsoleColor.Green);
            //--------------------------------------------------------------------
            if (Flag_Debug_Data_Section_1)
            {
                Console.Write("\n");
                Console.Write("\n");
                ConsoleUtilities.ConsoleWriteLine("Parsed Command Line Settings...", ConsoleColor.Blue);
                ConsoleUtilities.ConsoleWrite("Connection Method (CmdVar1): ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(ConnectionType, ConsoleColor.Cyan);
                for (int i = 0; i < ConnectionModifierCount; i++)
                {
                    ConsoleUtilities.ConsoleWrite((i + 1).ToString() + "a.) Modifier: ", ConsoleColor.Yellow);
                    ConsoleUtilities.ConsoleWriteLine(ConnectionModifiers[i, 0], ConsoleColor.Cyan);
                    ConsoleUtilities.ConsoleWrite((i + 1).ToString() + "b.) Value:    ", ConsoleColor.Yellow);
                    ConsoleUtilities.ConsoleWriteLine(ConnectionModifiers[i, 1], ConsoleColor.Cyan);
                }
                ConsoleUtilities.ConsoleWrite("Function Type (CmdVar2): ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(FunctionType, ConsoleColor.Cyan);
                ConsoleUtilities.ConsoleWrite("Flash Firmware Filename (FlashFirmwareFilename): ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(FlashFirmwareFilename, ConsoleColor.Cyan);
            }

            //---------------
            if (Flag_Debug_Data_Section_2)
            {
                Console.Write("\n");
                ConsoleUtilities.ConsoleWriteLine("Parsed Configuration File Settings...", ConsoleColor.Blue);
                
                ConsoleUtilities.ConsoleWrite("Connection Type: ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(ConnectionType, ConsoleColor.Cyan);

                if (ConnectionType == "-tcp")
                {
                    ConsoleUtilities.ConsoleWrite("Address: ", ConsoleColor.Yellow);
                    ConsoleUtilities.ConsoleWriteLine(appConfigFile.Address, ConsoleColor.Cyan);
                    ConsoleUtilities.ConsoleWrite("Port: ", ConsoleColor.Yellow);
                    ConsoleUtilities.ConsoleWriteLine(appConfigFile.Port, ConsoleColor.Cyan);
                }
                if (ConnectionType == "-rtu")
                {
                    ConsoleUtilities.ConsoleWrite("Comport: ", ConsoleColor.Yellow);
                    ConsoleUtilities.ConsoleWriteLine(appConfigFile.Comport, ConsoleColor.Cyan);
                    ConsoleUtilities.ConsoleWrite("Baudrate: ", ConsoleColor.Yellow);
                    ConsoleUtilities.ConsoleWriteLine(appConfigFile.Baudrate, ConsoleColor.Cyan);
                    ConsoleUtilities.ConsoleWrite("Parity: ", ConsoleColor.Yellow);
                    ConsoleUtilities.ConsoleWriteLine(appConfigFile.Parity, ConsoleColor.Cyan);
                    ConsoleUtilities.ConsoleWrite("StopBits: ", ConsoleColor.Yellow);
                    ConsoleUtilities.ConsoleWriteLine(appConfigFile.StopBits, ConsoleColor.Cyan);
                    ConsoleUtilities.ConsoleWrite("SlaveAddress: ", ConsoleColor.Yellow);
                    ConsoleUtilities.ConsoleWriteLine(appConfigFile.SlaveAddress, ConsoleColor.Cyan);
                }
                Console.Write("\n");
                ConsoleUtilities.ConsoleWriteLine("Application Specific Variables", ConsoleColor.White);
                ConsoleUtilities.ConsoleWrite("FlashSectorCimEraseDelayMs: ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(appConfigFile.FlashSectorCimEraseDelayMs, ConsoleColor.Cyan);
                ConsoleUtilities.ConsoleWrite("FlashFirmwareInverterDelayMs: ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(appConfigFile.FlashFirmwareInverterDelayMs, ConsoleColor.Cyan);
            }

            //------------------------------------------------------
            Console.Write("\n");
            Console.Write("\n");
            // This block always prints the merged settings the motor will be built with, whatever
            // the debug flags are set to.
            ConsoleUtilities.ConsoleWriteLine("Synced Ready to Run Configuration Settings.", ConsoleColor.Blue);
            ConsoleUtilities.ConsoleWrite("Connection Type: ", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine(ConnectionType, ConsoleColor.Cyan);

            if (ConnectionType == "-tcp")
            {
                ConsoleUtilities.ConsoleWrite("Address: ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(appConfigFile.Address, ConsoleColor.Cyan);
                ConsoleUtilities.ConsoleWrite("Port: ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(appConfigFile.Port, ConsoleColor.Cyan);
            }
            if (ConnectionType == "-rtu")
            {
                ConsoleUtilities.ConsoleWrite("Comport: ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(appConfigFile.Comport, ConsoleColor.Cyan);
                ConsoleUtilities.ConsoleWrite("Baudrate: ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(appConfigFile.Baudrate, ConsoleColor.Cyan);
                ConsoleUtilities.ConsoleWrite("Parity: ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(appConfigFile.Parity, ConsoleColor.Cyan);
                ConsoleUtilities.ConsoleWrite("StopBits: ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(appConfigFile.StopBits, ConsoleColor.Cyan);
                ConsoleUtilities.ConsoleWrite("SlaveAddress: ", ConsoleColor.Yellow);
                ConsoleUtilities.ConsoleWriteLine(appConfigFile.SlaveAddress, ConsoleColor.Cyan);
            }
            ConsoleUtilities.ConsoleWrite("Function Type: ", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine(FunctionType, ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWrite("Flash Firmware Filename: ", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine(FlashFirmwareFilename, ConsoleColor.Cyan);

            //------------------------------------------------------
            ConsoleUtilities.ConsoleWrite("The firmware update process is about to start...", ConsoleColor.Cyan);
            //------------------------------------------------------
            ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);
            Console.Write("\n");

            //------------------------------------------------------
            // Create motor object and perform the firmware load process
            //------------------------------------------------------
            if (ConnectionType == "-tcp")
            {
                // Convert.ToInt32 throws on a port that is not a number and returns 0 for a null
                // one. Neither case is caught in Main.
                Gen4FirmwareLoaderSequence.motor = new Gen4Motor(appConfigFile.Address, Convert.ToInt32(appConfigFile.Port));

                if (Gen4FirmwareLoaderSequence.FunctionType == "-wrt")
                {
                    // The return value of the whole Section2, 3 and 4 chain becomes the process
                    // exit code.
                    return LoadFirmwareProcessSection2(Gen4FirmwareLoaderSequence.motor);
                }
            } 
            else if (ConnectionType == "-rtu")
            {
                string tmpComport = appConfigFile.Comport;
                string tmpBaudrate = appConfigFile.Baudrate;
                // CommunicationsHelper turns the parity and stop-bit text into System.IO.Ports
                // enum values before the motor is built.
                Parity tmpParity = CommunicationsHelper.StringToParity(appConfigFile.Parity);
                StopBits tmpStopbits = CommunicationsHelper.StringToStopBits(appConfigFile.StopBits);
                string tmpSlaveAddress = appConfigFile.SlaveAddress;

                // Convert.ToByte accepts only 0 to 255 for the slave address and throws
                // OverflowException above that range, for example on 300.
                motor = new Gen4Motor(tmpComport, Convert.ToInt32(tmpBaudrate), tmpParity, tmpStopbits, Convert.ToByte(tmpSlaveAddress));

                if (Gen4FirmwareLoaderSequence.FunctionType == "-wrt")
                {
                    return LoadFirmwareProcessSection2(Gen4FirmwareLoaderSequence.motor);
                }
            }
            else
            {
                // Reached for any connection type other than -tcp or -rtu, such as a misspelled
                // -tpc.
                ConsoleUtilities.ConsoleWriteLine("Command line options incorrect!", ConsoleColor.Red);
                return 1;
            }

            // Reached when the connection type is valid but the function is -ver, since neither
            // branch above acts on it.
            ConsoleUtilities.ConsoleWriteLine("Command line options incorrect!", ConsoleColor.Red);
            return (1);
        }

        /// <summary>
        /// Parses the firmware file before connecting, so a bad image fails without touching the
        /// motor. It then connects and records the before readings. Returns 1 on a parse or connect
        /// failure, otherwise whatever Section3 returns.
        /// </summary>
        public static int LoadFirmwareProcessSection2(Gen4Motor motor)
        {
            //------------------------------------
            // Process the loaded firmware file
            //      and establish connection to motors
            //------------------------------------
            ConsoleUtilities.ConsoleWriteLine("Process the firmware file and establish connection to motor.", ConsoleColor.Blue);

            //------------------------------------
            ConsoleUtilities.ConsoleWrite("Reading the Flash Firmware File into a buffer...", ConsoleColor.Cyan);
            //------------------------------------
            try
            {
                // Kept in the static field because Section3 reads its image type and calls Upload
                // through it.
                flashFirmwareFile = new Gen4FlashFirmwareFile(FlashFirmwareFilename);
            }
            catch (Exception file_read_ex)
            {
                ConsoleUtilities.ConsoleWrite("\n" + file_read_ex.Message + "\n", ConsoleColor.Red);
                return (1);
            }

            // Fw_Image_Type, set by the file parser, decides which erase and flash commands
            // Section3 issues.
            ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);
            ConsoleUtilities.ConsoleWrite("The ", ConsoleColor.Green);
            ConsoleUtilities.ConsoleWrite(flashFirmwareFile.Fw_Image_Type, ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWriteLine(" firmware image is ready to be uploaded to the motor!", ConsoleColor.Green);
            //------------------------------------
            ConsoleUtilities.ConsoleWrite("Connecting to the Motor...", ConsoleColor.Cyan);
            //------------------------------------
            if (!motor.Connect())
            {
                Console.Write("\n");
                ConsoleUtilities.ConsoleWriteLine("Failed to connect to the motor!", ConsoleColor.Red);
                return 1;
            }
            ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);


            //------------------------------------
            ConsoleUtilities.ConsoleWrite("Reading information from the Motor...", ConsoleColor.Cyan);
            //------------------------------------
            INV_Version_Before = motor.ReadINVFWVersion();
            // The six readings are only stored here; they are printed in Section4's summary next
            // to the after values.
            CIM_Version_Before = motor.ReadCIMFWVersion();
            Motor_Serial_Number_Before = motor.ReadSerialNum();
            Motor_Model_Before = motor.ReadMotorModel();
            Motor_Type_Before = motor.ReadMotorType();
            Motor_FS_Revision_Before = motor.ReadMotorFSFRevision();
            ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);

            // Section2 does not disconnect, so Section3 works on the same open connection.
            return (LoadFirmwareProcessSection3(motor));
        }
        /// <summary>
        /// Runs three phases keyed on flashFirmwareFile.Fw_Image_Type: erase the target flash,
        /// upload the image, then command the flash. For CIM images the last phase instead sets the
        /// password and reloads defaults. Types are compared case-sensitively with Inverter, AFE
        /// and CIM. Any other type skips the erase and flash phases but still uploads. It needs
        /// Section2 to have set flashFirmwareFile and connected the motor.
        /// </summary>
        public static int LoadFirmwareProcessSection3(Gen4Motor motor)
        {

            //-------------------------------------------------------
            // Determine what kind of firmware image is loaded and then,
            //      call the appropriate motor erase function.
            //-------------------------------------------------------
            if (flashFirmwareFile.Fw_Image_Type == "Inverter")
            {
                Console.Write("\n");
                ConsoleUtilities.ConsoleWriteLine("Erasing the CIM flash where the uploaded Inverter firmware image will be stored...", ConsoleColor.Blue);
                Stopwatch sw1 = new Stopwatch();
                sw1.Start();

                // The timeout is raised to 7500 ms for the erase and put back to 1000 ms
                // afterwards. On TCP the code also sleeps the same 7500 ms after the call.
                motor.AdjustTimeout(7500);
                // Any exception from the erase is discarded. The success message below prints and
                // the upload starts whether or not the erase call raised.
                try
                {
                    motor.EraseCimInvFlash();
                }
                catch (Exception)
                {
                }
                // RTU runs get no extra sleep here; only the raised timeout applies to them.
                if (Gen4FirmwareLoaderSequence.ConnectionType == "-tcp")
                {
                    Thread.Sleep(7500);
                }
                motor.AdjustTimeout(1000);

                ConsoleUtilities.ConsoleWriteLine("The flash area in the CIM for the Inverter firmware was erased successfully", ConsoleColor.Green);
                sw1.Stop();

                TimeSpan timeSpan = sw1.Elapsed;
            }
            else if (flashFirmwareFile.Fw_Image_Type == "AFE")
            {
                Console.Write("\n");
                ConsoleUtilities.ConsoleWriteLine("Erasing the AFE flash where the uploaded AFE firmware image will be stored...", ConsoleColor.Blue);
                Stopwatch sw1 = new Stopwatch();
                sw1.Start();

                // AFE and CIM erases use 15000 ms for both the timeout and the TCP sleep, twice
                // the Inverter value, and they also discard erase exceptions.
                motor.AdjustTimeout(15000);
                try
                {
                    motor.EraseAFEAFEFlash();
                }
                catch(Exception)
                {
                }
                if (Gen4FirmwareLoaderSequence.ConnectionType == "-tcp")
                {
                    Thread.Sleep(15000);
                }
                motor.AdjustTimeout(1000);

                ConsoleUtilities.ConsoleWriteLine("The flash area in the AFE for the AFE firmware was erased successfully!", ConsoleColor.Green);
                sw1.Stop();

                TimeSpan timeSpan = sw1.Elapsed;
            }
            else if (flashFirmwareFile.Fw_Image_Type == "CIM")
            {
                Console.Write("\n");
                ConsoleUtilities.ConsoleWriteLine("Erasing the CIM flash where the uploaded CIM firmware image will be stored...", ConsoleColor.Blue);
                Stopwatch sw1 = new Stopwatch();
                sw1.Start();

                motor.AdjustTimeout(15000);
                try
                {
                    motor.EraseCimCimFlash();
                }
                catch (Exception)
                {
                }
                if (Gen4FirmwareLoaderSequence.ConnectionType == "-tcp")
                {
                    Thread.Sleep(15000);
                }
                motor.AdjustTimeout(1000);

                ConsoleUtilities.ConsoleWriteLine("The flash area in the CIM for the CIM firmware was erased successfully!", ConsoleColor.Green);
                sw1.Stop();

                TimeSpan timeSpan = sw1.Elapsed;
            }

            //-------------------------------------------------------
            //Upload the firmware file using the motor object.
            //-------------------------------------------------------
            Console.Write("\n");
            ConsoleUtilities.ConsoleWriteLine("Uploading the firmware file to the flash area in the CIM", ConsoleColor.Blue);

            Stopwatch sw2 = new Stopwatch();
            sw2.Start();

            try 
            {
                // Upload is the one step in this phase whose exception ends the run with 1. After
                // any erase branch it runs at the 1000 ms timeout set at the end of that branch.
                flashFirmwareFile.Upload(motor);
            }
            catch(Exception ex)
            {
                ConsoleUtilities.ConsoleWrite("\n" + ex.Message + "\n", ConsoleColor.Red);
                return 1;
            }
            // TCP runs then pause a fixed 20 s before the flash command; RTU runs continue at
            // once.
            if (Gen4FirmwareLoaderSequence.ConnectionType == "-tcp")
            {
                Thread.Sleep(20000);
            }
            ConsoleUtilities.ConsoleWriteLine("\nThe firmware file was uploaded successfully!", ConsoleColor.Green);

            sw2.Stop();
            TimeSpan timeSpan_2 = sw2.Elapsed;


            //-------------------------------------------------------
            // Determine what kind of firmware image is loaded and then,
            //      call the appropriate motor flash function.
            //-------------------------------------------------------
            Console.Write("\n");
            // The type is checked again after the upload because the final command differs per
            // target. The strings must match the erase checks exactly.
            if (flashFirmwareFile.Fw_Image_Type == "Inverter")
            {
                ConsoleUtilities.ConsoleWriteLine("Commanding the CIM to Flash the Inverter with the uploaded firmware file.", ConsoleColor.Blue);
                Stopwatch sw3 = new Stopwatch();
                sw3.Start();

                // Command inverter flash along with adding wait period for flasing
                motor.AdjustTimeout(45000);
                // Unlike the erase, a failure of the flash command is reported and returns 1. The
                // 45000 ms timeout set above applies to the call.
                try
                {
                    motor.FlashInv();
                }
                catch (Exception ex)
                {
                    ConsoleUtilities.ConsoleWrite("\n" + ex.Message + "\n", ConsoleColor.Red);
                    return 1;
                }

                // The wait period is hardcoded regardless of flash rate
                if (Gen4FirmwareLoaderSequence.ConnectionType == "-tcp")
                {
                    Thread.Sleep(45000);
                }

                // Resetting to 1000 ms here means Section4's reconnect and readings run at that
                // timeout.
                motor.AdjustTimeout(1000);           
                ConsoleUtilities.ConsoleWriteLine("The Inverter has been Flashed with the uploaded firmware file!", ConsoleColor.Green);

                sw3.Stop();
                TimeSpan timeSpan_3 = sw3.Elapsed;
            }
            else if (flashFirmwareFile.Fw_Image_Type == "AFE")
            {
                ConsoleUtilities.ConsoleWriteLine("Commanding the CIM to Flash the AFE with the uploaded firmware file.", ConsoleColor.Blue);
                Stopwatch sw3 = new Stopwatch();
                sw3.Start();

                // Command AFE flash along with adding wait period for flasing
                motor.AdjustTimeout(45000);
                try
                {
                    motor.FlashAFE();
                }
                catch (Exception ex)
                {
                    ConsoleUtilities.ConsoleWrite("\n" + ex.Message + "\n", ConsoleColor.Red);
                    return 1;
                }

                // The wait period is hardcoded regardless of flash rate
                if (Gen4FirmwareLoaderSequence.ConnectionType == "-tcp")
                {
                    // Inverter and AFE flashes both sleep 45 s on TCP, matching their raised
                    // timeout.
                    Thread.Sleep(45000);
                }

                motor.AdjustTimeout(1000);
                ConsoleUtilities.ConsoleWriteLine("The AFE has been Flashed with the uploaded firmware file!", ConsoleColor.Green);

                sw3.Stop();
                TimeSpan timeSpan_3 = sw3.Elapsed;
            }
            else if (flashFirmwareFile.Fw_Image_Type == "CIM")
            {
                //---------------------------------
                ConsoleUtilities.ConsoleWriteLine("Commanding the CIM to boot from the Uploaded Image after Power Cycle", ConsoleColor.Blue);
                Stopwatch sw3 = new Stopwatch();
                sw3.Start();

                // Make sure password is set
                try
                {
                    // The CIM branch leaves the timeout unchanged, so SetPassword and
                    // ReloadFactoryDefaults run at the 1000 ms value left after the CIM erase.
                    motor.SetPassword();
                }
                catch (Exception ex)
                {
                    ConsoleUtilities.ConsoleWrite("\n" + ex.Message + "\n", ConsoleColor.Red);
                    return 1;
                }

                if (Gen4FirmwareLoaderSequence.ConnectionType == "-tcp")
                {
                    Thread.Sleep(15000);
                }

                //---------------------------------
                // Make sure factory defaults are set.
                // Otherwise motor will always factory reset on boot-up.
                // This is only necessary on 4040 motors.
                //---------------------------------
                try
                {
                    motor.ReloadFactoryDefaults();
                }
                catch (Exception ex)
                {
                    ConsoleUtilities.ConsoleWrite("\n" + ex.Message + "\n", ConsoleColor.Red);
                    return 1;
                }

                //---------------------------------
                // Wait for the motor to boot the new firmware.
                //---------------------------------
                Thread.Sleep(15000);
                // The 15 s wait just above applies on both transports, unlike the TCP-only sleeps,
                // so a CIM update over TCP waits 30 s in total in this branch.
                ConsoleUtilities.ConsoleWriteLine("The CIM firmware was updated successfully!", ConsoleColor.Green);

                sw3.Stop();
                TimeSpan timeSpan_3 = sw3.Elapsed;
            }

            //-------------------------------------------------------
            // Connect to motor and read data from it.
            //-------------------------------------------------------
            return (LoadFirmwareProcessSection4(motor));
        }

        /// <summary>
        /// Connects with fixed fallback settings of 19200 baud, even parity and unit 247. It then
        /// writes back to the motor, as register codes, the settings that were on the client when
        /// it was called. It never returns after a failure: a refused connection or any exception
        /// ends the process with exit code 1. The client is left at the fallback settings, so the
        /// caller must restore its own values before reconnecting, as Section4's loop does at the
        /// top of each pass.
        /// </summary>
        public static void ReconfigureMotor(Gen4Motor motor)
        {
            //---------------------------------
            // If the motor has been configured to an unusual
            // serial setting, we need to return it to a normal
            // serial setting.  The firmware load process
            // used to return the motor to a certain serial
            // setting, regardless of what it was configured for,
            // but will no longer do that (this behavior changed
            // when we added settings to prevent stepper motors
            // form changing serial settings).  So, now we need
            // to handle it manually here.
            //---------------------------------
            try
            {
                // Save off current serial port settings to reset later
                int savedBaudrate = motor.modbusClient.Baudrate;
                Parity savedParity = motor.modbusClient.Parity;
                byte savedUnitIdentifier = motor.modbusClient.UnitIdentifier;

                // Use safe modbus settings
                motor.modbusClient.Baudrate = 19200;
                motor.modbusClient.Parity = System.IO.Ports.Parity.Even;
                motor.modbusClient.UnitIdentifier = 247;

                // Connect is tried once with the fallback settings; this method has no retry of
                // its own.
                if (motor.Connect() == true)
                {
                    ConsoleUtilities.ConsoleWriteLine("Connection Successful!", ConsoleColor.Red);
                    Console.Write("\n");
                    ConsoleUtilities.ConsoleWriteLine("Reconfiguring motor to initial RTU Settings", ConsoleColor.Red);
                    Console.Write("\n");

                    // Translate saved baudrate to gen4 defintion
                    int gen4_baud;
                    // Matching on the string form lets either a real rate or an already-coded
                    // value pick the code; for example, 9600 and 3 both give 3. Rates with no
                    // case, including the 19200 fallback, get code 4.
                    switch (savedBaudrate.ToString())
                    {
                        case "1200":
                        case "0":
                            gen4_baud = 0;
                            break;
                        case "2400":
                        case "1":
                            gen4_baud = 1;
                            break;
                        case "4800":
                        case "2":
                            gen4_baud = 2;
                            break;
                        case "9600":
                        case "3":
                            gen4_baud = 3;
                            break;
                        case "38400":
                        case "5":
                            gen4_baud = 5;
                            break;
                        case "57600":
                        case "6":
                            gen4_baud = 6;
                            break;
                        case "76800":
                        case "7":
                            gen4_baud = 7;
                            break;
                        case "115200":
                        case "8":
                            gen4_baud = 8;
                            break;
                        default:
                            gen4_baud = 4;
                            break;
                    }

                    // Translate saved parity to gen4 definition
                    int gen4_parity;
                    // Parity.ToString gives enum names, so None maps to 0, Odd to 2, and Even,
                    // Mark or Space fall through to 1.
                    switch (savedParity.ToString().ToUpper())
                    {
                        case "0":
                        case "NONE":
                            gen4_parity = 0;
                            break;
                        case "2":
                        case "ODD":
                            gen4_parity = 2;
                            break;
                        default:
                            gen4_parity = 1;
                            break;
                    }

                    // Reconfigure motor to saved state
                    motor.WriteSingleRegisterWrapper(8601, savedUnitIdentifier); Thread.Sleep(5);
                    // Writes the saved unit identifier, then the baud code, then the parity code
                    // to 8601, 8602 and 8603 with 5 ms gaps. It then writes 9 to 8701 and 1 to
                    // 8609, each followed by a 1 s pause.
                    motor.WriteSingleRegisterWrapper(8602, gen4_baud); Thread.Sleep(5);
                    motor.WriteSingleRegisterWrapper(8603, gen4_parity); Thread.Sleep(5);
                    motor.WriteSingleRegisterWrapper(8701, 9); Thread.Sleep(1000);
                    motor.WriteSingleRegisterWrapper(8609, 1); Thread.Sleep(1000);

                    // immediately disconnect, cims will reset
                    motor.Disconnect();
                }
                else
                {
                    ConsoleUtilities.ConsoleWrite("\nUnable to connect to the motor using the default RTU Settings.\nIf the problem perists, try another way of updating the firmware (TCP (Ethernet) or USB)\n", ConsoleColor.Red);
                    // Environment.Exit ends the process here, so the caller never resumes after
                    // this path.
                    Environment.Exit(1);
                }
            }
            catch (Exception)
            {
                ConsoleUtilities.ConsoleWrite("\nError connecting to the motor using the default RTU Settings.\nIf the problem perists, try another way of updating the firmware (TCP (Ethernet) or USB)\n", ConsoleColor.Red);
                Environment.Exit(1);
            }

        }

        /// <summary>
        /// Waits for the motor to restart, then reconnects with the client settings it held before
        /// this call. It reads the after values and prints the summary. It is the only place in the
        /// chain that returns 0. Connection failures never return: they end the process through
        /// Environment.Exit(1), either here or inside ReconfigureMotor.
        /// </summary>
        public static int LoadFirmwareProcessSection4(Gen4Motor motor)
        {
            //-------------------------------------------------------
            // We need to wait for the motor to reset.
            //-------------------------------------------------------
            Thread.Sleep(10000);

            //-------------------------------------------------------
            // Reconnect to the motor.
            //-------------------------------------------------------
            // Retain the initial serial communication settings
            int savedBaudrate = motor.modbusClient.Baudrate;
            // Saved before the loop because ReconfigureMotor switches the client to fallback
            // settings. The loop puts these values back on every pass.
            Parity savedParity = motor.modbusClient.Parity;
            byte savedUnitIdentifier = motor.modbusClient.UnitIdentifier;
            // Counts ReconfigureMotor calls. Because it only grows from 0 to 1, the RTU fallback
            // runs at most once and a second failed connect ends the process.
            int reconnectCounter = 0;

            //---------------------------------
            // Connect to motor.
            //---------------------------------
            motor.Disconnect();

            // RTU trace: the first Connect fails while the counter is 0, so ReconfigureMotor
            // writes the saved settings into the motor and the counter becomes 1. The next pass
            // restores the client settings and tries again; a second failure exits. On TCP the
            // first failure exits at once.
            while (true)
            {
                ConsoleUtilities.ConsoleWrite("Re-establishing a connection to the Motor...", ConsoleColor.Cyan);

                try
                {
                    motor.modbusClient.Baudrate = savedBaudrate;
                    motor.modbusClient.Parity = savedParity;
                    motor.modbusClient.UnitIdentifier = savedUnitIdentifier;
                    // The 2 s pauses before and after Connect mean each pass takes at least 4 s,
                    // even on success.
                    Thread.Sleep(2000);

                    bool connected = motor.Connect();
                    Thread.Sleep(2000);

                    if (!connected)
                    {
                        // An exception from Connect or from setting the client values is handled
                        // the same way in the catch below as a false result here.
                        if (ConnectionType == "-rtu" && reconnectCounter == 0)
                        {
                            ReconfigureMotor(motor);
                            reconnectCounter += 1;
                            continue;
                        }
                        else
                        {
                            ConsoleUtilities.ConsoleWrite("\n" + "Unable to reconnect to the motor." + "\n" + 
                                          "If the problem perists, try another way of updating the firmware (TCP (Ethernet), USB, or RS485)" + "\n", ConsoleColor.Red);
                            Environment.Exit(1);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                catch (Exception)
                {
                    if (ConnectionType == "-rtu" && reconnectCounter == 0)
                    {
                        ReconfigureMotor(motor);
                        reconnectCounter += 1;
                        continue;
                    }
                    else
                    {
                        ConsoleUtilities.ConsoleWrite("\n" + "Unable to reconnect to the motor." + "\n" +
                                      "If the problem perists, try another way of updating the firmware (TCP (Ethernet), USB, or RS485)" + "\n", ConsoleColor.Red);
                        Environment.Exit(1);
                    }
                }
                break;
            }
            ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);

            //---------------------------------
            ConsoleUtilities.ConsoleWrite("Reading Information from the Motor...", ConsoleColor.Cyan);
            //---------------------------------
            //Read all necessary values from the motor.
            INV_Version_After = motor.ReadINVFWVersion();
            // The same six reads as in Section2, taken on the new connection after the update.
            CIM_Version_After = motor.ReadCIMFWVersion();
            Motor_Serial_Number_After = motor.ReadSerialNum();
            Motor_Model_After = motor.ReadMotorModel();
            Motor_Type_After = motor.ReadMotorType();
            Motor_FS_Revision_After = motor.ReadMotorFSFRevision();
            ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);

            // Gracefully Disconnect from the motor         
            Console.Write("\n");
            Console.Write("Disconnecting the motor...");
            // The motor is disconnected before the summary is printed, so nothing after this point
            // talks to it.
            motor.Disconnect();
            ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);

            // Taken after the disconnect, so the total covers parsing, every fixed sleep and every
            // reconnect attempt.
            TS_End_Time = DateTime.Now;

            Console.Write("\n");
            ConsoleUtilities.ConsoleWriteLine("Firmware Update is Complete!", ConsoleColor.Green);
            Console.Write("\n");
            ConsoleUtilities.ConsoleWriteLine("Motor Firmware Update Time Summary", ConsoleColor.Blue);
            ConsoleUtilities.ConsoleWrite("Process start time: ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(TS_Start_Time.ToString(), ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWrite("Process stop time : ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(TS_End_Time.ToString(), ConsoleColor.Cyan);
            // Subtracting two DateTime values gives a TimeSpan, which prints in its default
            // hh:mm:ss.fffffff form, with a day prefix past 24 hours.
            ConsoleUtilities.ConsoleWrite("Total process time: ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine((TS_End_Time - TS_Start_Time).ToString(), ConsoleColor.Cyan);           
            Console.Write("\n");
            ConsoleUtilities.ConsoleWriteLine("Motor Information before Update...", ConsoleColor.Blue);
            ConsoleUtilities.ConsoleWrite("INV Firmware Version   : ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(INV_Version_Before, ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWrite("CIM Firmware Version   : ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(CIM_Version_Before, ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWrite("Motor Model           : ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(Motor_Model_Before, ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWrite("Motor Type            : ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(Motor_Type_Before, ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWrite("FSF Revision          : ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(Motor_FS_Revision_Before, ConsoleColor.Cyan);
            Console.Write("\n");
            ConsoleUtilities.ConsoleWriteLine("Motor Information after Update...", ConsoleColor.Blue);
            ConsoleUtilities.ConsoleWrite("INV Firmware Version   : ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(INV_Version_After, ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWrite("CIM Firmware Version   : ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(CIM_Version_After, ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWrite("Motor Model           : ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(Motor_Model_After, ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWrite("Motor Type            : ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(Motor_Type_After, ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWrite("FSF Revision          : ", ConsoleColor.Yellow); ConsoleUtilities.ConsoleWriteLine(Motor_FS_Revision_After, ConsoleColor.Cyan);
            Console.Write("\n");

            // Returned up through Section3, Section2 and Main, where it becomes the process exit
            // code.
            return (0);
        }
    }
}
