/*
 * Runs a command-line tool that either writes a factory settings file into a motor over Modbus TCP
 * or RTU and verifies each register by reading it back, or only compares the file with the motor.
 * Main parses three arguments and loads an app config file whose connection values the
 * command-line modifiers override. It prints the resulting settings, builds a Gen4Motor and hands
 * it to the write chain or to CompareFSFile. The write chain runs ConfigurationLoaderSection2, 3
 * and 4 in that order, each calling the next, and all of them share state through static fields:
 * the parsed file, the before and after motor readings and the success and failure counters. Every
 * path returns 0 only when no write or compare failed, and 1 for any usage, file or connection
 * error.
 */
using System;
using System.IO;
using System.IO.Ports;
using EasyModbus;

namespace Gen4ConfigurationLoader
{
	/// <summary>
	/// Holds all of its state in static fields, so one run uses one set of counters and readings.
	/// The counters are never reset here, so the summary totals cover everything done since the
	/// process started.
	/// </summary>
	class Gen4ConfigurationLoaderSequence
	{
		/// <summary>
		/// Set as the first step of Main and printed in both summaries, so the total process time
		/// also covers argument parsing, config loading and console output, not only the motor
		/// work.
		/// </summary>
		public static DateTime TS_Start_Time;
		public static DateTime TS_End_Time;

		// Register addresses with special handling
		private const uint MotorPasswordRegister = 8801;
		/// <summary>
		/// Each write to this register, and to the one below, is followed by a pause read from the
		/// app config. The value expected back from both is forced to 0 before the read-back or the
		/// compare.
		/// </summary>
		private const uint SaveParametersRegister = 8701;
		private const uint ReloadFactoryDefaultsRegister = 9001;

		/// <summary>
		/// Accepts either a single help flag or exactly three arguments: the connection spec, the
		/// function (-wrt or -cmp) and the factory settings file path. Any other count, an unknown
		/// flag, a bad function or a missing file prints a red message and returns 1 before any
		/// motor work starts.
		/// </summary>
		static int Main(string[] args)
		{
			TS_Start_Time = DateTime.Now;

			Console.Write("\n");
			ConsoleUtilities.ConsoleWrite("Pelsalio - ", ConsoleColor.Red);
			ConsoleUtilities.ConsoleWrite("Gen4 Configuration Loader - ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine("v" + Gen4ConfigurationLoaderVersion.AsString(), ConsoleColor.Cyan);
			Console.Write("\n");

			ConsoleUtilities.ConsoleWrite("Processing Command Line Settings...", ConsoleColor.Cyan);

			#region Section 1 - Process Command Line Arguments

			// A lone -h or -H prints help and still returns 1, so callers see the same exit code
			// as for a run that did nothing.
			if (args.Length == 1)
			{
				if ((args[0] == "-h") || (args[0] == "-H"))
				{
					Gen4SoftwareTools.ShowFirmwareLoaderHelp();
					return 1;
				}
				else
				{
					ConsoleUtilities.ConsoleWriteLine("Unknown command line parameter!", ConsoleColor.Red);
					return 1;
				}
			}
			else if (args.Length == 3)
			{
				// All three arguments are lowercased, so modifier values such as COM3 or Even
				// arrive as com3 and even. The file path is also checked and stored in lowercase.
				CmdVar1 = args[0].ToLower();
				CmdVar2 = args[1].ToLower();
				CmdVar3 = args[2].ToLower();

				// Splitting on both ':' and ';' makes the two separators interchangeable. For
				// -rtu:comport=com3;baudrate=9600 the result is -rtu, comport=com3 and
				// baudrate=9600, which gives ConnectionType -rtu and a modifier count of 2.
				var CmdVar1Split = CmdVar1.Split(':', ';');
				ConnectionType = CmdVar1Split[0];
				ConnectionModifierCount = CmdVar1Split.Length - 1;
				// The modifier table has five rows, so input with more than five modifiers would
				// not fit; such input is rejected here.
				if (ConnectionModifierCount > 5)
				{
					ConsoleUtilities.ConsoleWriteLine("Incorrect command line parameters!", ConsoleColor.Red);
					return 1;
				}

				// Availabe Connection Modifiers:
				// -tcp:address=(string);port=(number)
				// -rtu:comport=(COMxx);baudrate=(Whole number);parity=(Even, Odd, None);stopbits=(One, Two);slaveaddress=(Byte)
				ConnectionModifiers = new string[5, 2];
				// A trailing separator, as in "-tcp:", produces an empty modifier, and that also
				// ends with the usage error.
				for (int i = 0; i < ConnectionModifierCount; i++)
				{
					// Each modifier must contain '='. Without it, the split yields a single element
					// and the run ends with a usage error. Any text after a second '=' is dropped.
					var CmdVar1SubSplit = CmdVar1Split[i + 1].Split('=');
					if (CmdVar1SubSplit.Length < 2)
					{
						ConsoleUtilities.ConsoleWriteLine("Incorrect command line parameters!", ConsoleColor.Red);
						return 1;
					}
					// Keys are stored as given. Unknown keys pass this loop and are simply ignored
					// when the settings are transferred below.
					ConnectionModifiers[i, 0] = CmdVar1SubSplit[0];
					ConnectionModifiers[i, 1] = CmdVar1SubSplit[1];
				}

				// The function is validated at this point, so the later TCP and RTU branches
				// always reach one of their two returns.
				if ((CmdVar2 == "-wrt") || (CmdVar2 == "-cmp"))
				{
					FunctionType = CmdVar2;
				}
				else
				{
					ConsoleUtilities.ConsoleWriteLine("The chosen function method is unknown!", ConsoleColor.Red);
					return 1;
				}

				// File.Exists returns false for a directory, an empty path or an inaccessible
				// location, and all of these end here with return 1.
				if (!File.Exists(CmdVar3))
				{
					ConsoleUtilities.ConsoleWriteLine("The chosen factory configuration file does not exist!", ConsoleColor.Red);
					return 1;
				}
				else
				{
					FactorySettingsFilename = CmdVar3;
				}			
			}
			else
			{
				ConsoleUtilities.ConsoleWriteLine("Incorrect command line parameters!", ConsoleColor.Red);
				return 1;
			}

			ConsoleUtilities.ConsoleWrite(" Completed!", ConsoleColor.Green);

			#endregion

			Console.Write("\n");
			ConsoleUtilities.ConsoleWrite("Processing Configuration File Settings...", ConsoleColor.Cyan);

			#region Section 2 - Process Configuration File

			// Initialize the configuration file 
			try
			{
				// The app config supplies defaults for every connection field and for the two
				// delay settings. Any exception while loading it is reduced to its message and
				// ends the run with 1.
				appConfigFile = new Gen4AppConfigFile(appConfigFilename);
			}
			catch (Exception e)
			{
				ConsoleUtilities.ConsoleWriteLine(e.Message, ConsoleColor.Red);
				return 1;
			}

			ConsoleUtilities.ConsoleWrite(" Completed!", ConsoleColor.Green);

			#endregion

			Console.Write("\n");
			ConsoleUtilities.ConsoleWrite("Syncing Command Line Settings and Configuration File Settings...", ConsoleColor.Cyan);

			#region Section 2a - Transfer Command line and Config File Parameters

			// Command-line modifiers overwrite the matching config values one at a time, in
			// argument order, so a repeated key such as port=502;port=503 leaves the last value.
			// Modifiers that belong to the other connection type are ignored, and an unrecognised
			// connection type changes nothing here.
			if ((ConnectionType == "-tcp") && (ConnectionModifierCount > 0))
			{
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

			if ((ConnectionType == "-rtu") && (ConnectionModifierCount > 0))
			{
				for (int i = 0; i < ConnectionModifierCount; i++)
				{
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

			ConsoleUtilities.ConsoleWrite(" Completed!", ConsoleColor.Green);

			#endregion

			#region Section 2b - Debug Dump of Parsed Command Line and Config File Parameters

			// --------
			if (Flag_Debug_Mode_Section1A == true)
			{
				// The field starts false and nothing here sets it, so this dump stays off unless
				// that initialiser is changed.
				Console.Write("\n");
				Console.Write("\n");
				ConsoleUtilities.ConsoleWriteLine("Parsed Command Line Settings...", ConsoleColor.Blue);

				ConsoleUtilities.ConsoleWrite("Connection Method (CmdVar1): ", ConsoleColor.Yellow);
				ConsoleUtilities.ConsoleWriteLine(ConnectionType, ConsoleColor.Cyan);

				for (int i = 0; i < ConnectionModifierCount; i++)
				{
					ConsoleUtilities.ConsoleWrite(((i + 1).ToString() + "a.) Modifier: "), ConsoleColor.Yellow);
					ConsoleUtilities.ConsoleWriteLine(ConnectionModifiers[i, 0], ConsoleColor.Cyan);
					ConsoleUtilities.ConsoleWrite(((i + 1).ToString() + "b.) Value:    "), ConsoleColor.Yellow);
					ConsoleUtilities.ConsoleWriteLine(ConnectionModifiers[i, 1], ConsoleColor.Cyan);
				}

				ConsoleUtilities.ConsoleWrite("Function Type (CmdVar2): ", ConsoleColor.Yellow);
				ConsoleUtilities.ConsoleWriteLine(FunctionType, ConsoleColor.Cyan);

				ConsoleUtilities.ConsoleWrite("Factory Settings Filename (FactorySettingsFilename): ", ConsoleColor.Yellow);
				ConsoleUtilities.ConsoleWriteLine(FactorySettingsFilename, ConsoleColor.Cyan);

			}

			// --------
			if (Flag_Debug_Mode_Section1A == true)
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

				// ------
				Console.Write("\n");
				ConsoleUtilities.ConsoleWriteLine("Application Specific Variables", ConsoleColor.Blue);
				ConsoleUtilities.ConsoleWrite("AppCfgParameterSaveDelayMs: ", ConsoleColor.Yellow);
				// The two delays are printed as stored. They are only converted with
				// Convert.ToInt32 when the write sequence sleeps on them.
				ConsoleUtilities.ConsoleWriteLine(appConfigFile.AppCfgParameterSaveDelayMs, ConsoleColor.Cyan);
				ConsoleUtilities.ConsoleWrite("AppCfgReloadFactoryDefaultDelayMs: ", ConsoleColor.Yellow);
				ConsoleUtilities.ConsoleWriteLine(appConfigFile.AppCfgReloadFactoryDefaultDelayMs, ConsoleColor.Cyan);

			}

			#endregion

			#region Section 2c - Final Dump of Operation

			// This summary always prints, even when ConnectionType is neither -tcp nor -rtu. In
			// that case only the type, function and file are shown, and the run then ends with the
			// usage error at the bottom of Main.
			Console.Write("\n");
			Console.Write("\n");
			ConsoleUtilities.ConsoleWrite("Synced Configuration Settings...", ConsoleColor.Blue);
			ConsoleUtilities.ConsoleWriteLine(" (Update is about to begin!)", ConsoleColor.Green);

			// ------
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

			ConsoleUtilities.ConsoleWrite("Factory Settings Filename: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(FactorySettingsFilename, ConsoleColor.Cyan);

			Console.Write("\n");

			#endregion

			#region TCP Connection
			if (ConnectionType == "-tcp")
			{
				// Port must hold a decimal integer string. Convert.ToInt32 throws FormatException
				// on anything else, and this call is outside any try block.
				string MotorIPAddress = appConfigFile.Address;
				string MotorPort = appConfigFile.Port;

				// The connection is opened by the Connect call inside whichever sequence runs
				// next.
				motor = new Gen4Motor(MotorIPAddress, Convert.ToInt32(MotorPort));

				if (FunctionType == "-wrt")
				{
					// Execute Section 2
					return ConfigurationLoaderSection2(motor);
					// ----------
				}
				else if (FunctionType == "-cmp")
				{
					// Execute Compare Function
					return CompareFSFile(motor);
					// ----------
				}
			}
			#endregion

			#region RTU Connection

			if (ConnectionType == "-rtu")
			{
				string MotorSerialPort = appConfigFile.Comport;
				string MotorBaudrate = appConfigFile.Baudrate;
				// Parity and stop bits are mapped from their lowercased text by Gen4SoftwareTools.
				// The slave address goes through Convert.ToByte, so it must be a whole number from
				// 0 to 255.
				Parity MotorUsedParity = Gen4SoftwareTools.StringToParity(appConfigFile.Parity);
				StopBits MotorUsedStopBits = Gen4SoftwareTools.StringToStopBits(appConfigFile.StopBits);
				string MotorSlaveAddress = appConfigFile.SlaveAddress;

				motor = new Gen4Motor(MotorSerialPort, Convert.ToInt32(MotorBaudrate), MotorUsedParity, MotorUsedStopBits, Convert.ToByte(MotorSlaveAddress));

				if (FunctionType == "-wrt")
				{
					// Execute Section 2
					return ConfigurationLoaderSection2(motor);
					// ----------
				}
				else if (FunctionType == "-cmp")
				{
					// Execute Compare Function
					return CompareFSFile(motor);
					// ----------
				}
			}

			#endregion

			#region Drop to unknown connection

			// Reached only when the connection type was neither -tcp nor -rtu, because a valid
			// function always returns from one of the blocks above.
			ConsoleUtilities.ConsoleWriteLine("Command line options incorrect!", ConsoleColor.Red);
			return 1;

			#endregion
		}

		/// <summary>
		/// First stage of the write path: it loads and parses the factory settings file, connects,
		/// and records the motor's identity before anything is written. A parse or connection
		/// failure returns 1 without touching the motor's registers. Otherwise control passes
		/// straight to ConfigurationLoaderSection3.
		/// </summary>
		private static int ConfigurationLoaderSection2(Gen4Motor motor)
		{
			#region Section 3 - Factory Settings File Selection & Buffering

			// The register list is set up before the file is parsed, both here and in
			// CompareFSFile.
			Gen4RegisterList.SetupFactorySettngsFileRegisters();
			try
			{
				ConsoleUtilities.ConsoleWrite("Reading the Factory Settings File into a buffer...", ConsoleColor.Cyan);
				factorySettingsFile = new Gen4FactorySettingsFile(FactorySettingsFilename);
			}
			catch (Exception e)
			{
				ConsoleUtilities.ConsoleWriteLine(e.Message, ConsoleColor.Red);
				return 1;
			}

			ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);
			ConsoleUtilities.ConsoleWrite("The Factory Settings for Model: ", ConsoleColor.Yellow);
			// These identity fields come from the parsed file, not from the motor, so they
			// describe what is about to be written.
			ConsoleUtilities.ConsoleWrite(factorySettingsFile.fsfMotorModel7021.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite(" as Type: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWrite(factorySettingsFile.fsfMotorType7035.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite(" and Revision: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWrite(factorySettingsFile.fsfRevision8857.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWriteLine(" has been parsed successfully and is ready to be written to the motor!", ConsoleColor.Yellow);

			#endregion

			Console.Write("\n");
			ConsoleUtilities.ConsoleWrite("Establishing a connection to the Motor...", ConsoleColor.Cyan);

			#region Section 4a - Connect

			if (!motor.Connect())
			{
				Console.Write("\n");
				ConsoleUtilities.ConsoleWriteLine("Failed to connect to the motor!", ConsoleColor.Red);
				return 1;
			}

			ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);

			#endregion

			ConsoleUtilities.ConsoleWrite("Reading information from the Motor...", ConsoleColor.Cyan);

			#region Section 4b - Pull in Diagnostics Data from the motor

			// These before-values are kept in static fields and printed next to the after-values
			// in ConfigurationLoaderSection4.
			INV_Version_Before = motor.ReadINVFWVersion();
			CIM_Version_Before = motor.ReadCIMFWVersion();
			Motor_Serial_Number_Before = motor.ReadSerialNum();
			Model_Before = motor.ReadMotorModel();
			Type_Before = motor.ReadMotorType();
			FSFRevision_Before = motor.ReadMotorFSFRevision();

			ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);

			#endregion

			return ConfigurationLoaderSection3(motor);

		}

		/// <summary>
		/// Walks the parsed register set in order and handles each valid entry in turn. It writes
		/// the value, pauses after the two command registers, then reads the register back and
		/// compares it. A failing write or read is counted and the loop moves on, so one bad
		/// register never stops the rest; the totals decide the exit code in
		/// ConfigurationLoaderSection4.
		/// </summary>
		private static int ConfigurationLoaderSection3(Gen4Motor motor)
		{
			#region Section 5 - File Write Sequence

			foreach (MbRegister buffer in factorySettingsFile.motorFSFRegisterSet)
			{
				if (buffer.Valid == true)
				{
					Console.Write("\n");
					// The password register's value is never printed; its entry shows the word
					// Password in place of both the value and the register number.
					if (buffer.Register == MotorPasswordRegister)
					{
						ConsoleUtilities.ConsoleWrite("Writing value: ", ConsoleColor.Yellow);
						ConsoleUtilities.ConsoleWrite("Password ", ConsoleColor.Cyan);
						ConsoleUtilities.ConsoleWrite("to register: ", ConsoleColor.Yellow);
						ConsoleUtilities.ConsoleWriteLine("Password ", ConsoleColor.Cyan);
					}
					else
					{
						ConsoleUtilities.ConsoleWrite("Writing value: ", ConsoleColor.Yellow);
						ConsoleUtilities.ConsoleWrite(buffer.Value.ToString(), ConsoleColor.Cyan);
						ConsoleUtilities.ConsoleWrite(" to register: ", ConsoleColor.Yellow);
						ConsoleUtilities.ConsoleWriteLine(buffer.Register.ToString(), ConsoleColor.Cyan);
					}
					

					try
					{
						// --------------

						motor.WriteSingleRegisterWrapper(buffer.Register, buffer.Value);

						// A write that returns without throwing is still checked through
						// LastRegisterWriteSuccess below and counted as a Request/Response failure
						// if that flag is false. A thrown exception lands in the catch instead.
						if (buffer.Register == MotorPasswordRegister)
						{
							ConsoleUtilities.ConsoleWrite("Written value: ", ConsoleColor.Yellow);
							ConsoleUtilities.ConsoleWrite("Password", ConsoleColor.Cyan);
						}
						else
						{
							ConsoleUtilities.ConsoleWrite("Written value: ", ConsoleColor.Yellow);
							ConsoleUtilities.ConsoleWrite(buffer.Value.ToString(), ConsoleColor.Cyan);
						}

						if (motor.LastRegisterWriteSuccess == true)
						{
							totalRegistersWrittenSuccess++;
							ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);
						}
						else
						{
							totalRegistersWrittenFailure++;
							ConsoleUtilities.ConsoleWriteLine(" Failed-Request/Response!", ConsoleColor.Red);
						}						
					}
					catch
					{
						totalRegistersWrittenFailure++;
						ConsoleUtilities.ConsoleWriteLine(" Failed-Exception!", ConsoleColor.Red);
					}

					// --------------

					if (buffer.Register == SaveParametersRegister)
					{
						ConsoleUtilities.ConsoleWrite("Waiting for about 3.5 seconds for the motor to process this command...", ConsoleColor.Red);
						// Setting Value to 0 after the write changes what the read-back below
						// expects: this register must read 0, not the value just written. The
						// pause length is the app config's AppCfgParameterSaveDelayMs in
						// milliseconds; the printed text is fixed and does not follow that
						// setting.
						buffer.Value = 0;
						System.Threading.Thread.Sleep(Convert.ToInt32(appConfigFile.AppCfgParameterSaveDelayMs));
						ConsoleUtilities.ConsoleWriteLine("Complete!", ConsoleColor.Green);

					}

					if (buffer.Register == ReloadFactoryDefaultsRegister)
					{
						ConsoleUtilities.ConsoleWrite("Waiting for about 3.5 seconds for the motor to process this command...", ConsoleColor.Red);
						buffer.Value = 0;
						// Same pattern, using AppCfgReloadFactoryDefaultDelayMs. Both checks are
						// independent ifs, and the zeroed Value stays in the in-memory register
						// set for the rest of the run.
						System.Threading.Thread.Sleep(Convert.ToInt32(appConfigFile.AppCfgReloadFactoryDefaultDelayMs));
						ConsoleUtilities.ConsoleWriteLine("Complete!", ConsoleColor.Green);
					}

					// --------------

					if (buffer.Register == MotorPasswordRegister)
					{
						ConsoleUtilities.ConsoleWrite("Reading and expecting value: ", ConsoleColor.Yellow);
						ConsoleUtilities.ConsoleWrite("Password ", ConsoleColor.Cyan);
						ConsoleUtilities.ConsoleWrite("from register: ", ConsoleColor.Yellow);
						ConsoleUtilities.ConsoleWriteLine("Password ", ConsoleColor.Cyan);
					}
					else
					{
						ConsoleUtilities.ConsoleWrite("Reading and expecting value: ", ConsoleColor.Yellow);
						ConsoleUtilities.ConsoleWrite(buffer.Value.ToString(), ConsoleColor.Cyan);
						ConsoleUtilities.ConsoleWrite(" from register: ", ConsoleColor.Yellow);
						ConsoleUtilities.ConsoleWriteLine(buffer.Register.ToString(), ConsoleColor.Cyan);
					}
					

					try
					{
						// --------------
						int[] returnvalue = new int[1];
						// Only one register is requested, so only the first element of the
						// returned array is used.
						returnvalue[0] = motor.ReadHoldingRegistersWrapper(buffer.Register, 1)[0];
						
						// A negative reading is treated as a signed 16-bit value and shifted into
						// the range 0 to 65535 before it is compared with the file value. For
						// example, -1 becomes 65535 and -32768 becomes 32768.
						if (returnvalue[0] < 0)
						{
							returnvalue[0] = returnvalue[0] + 65536;
						}

						if (buffer.Register == MotorPasswordRegister)
						{
							ConsoleUtilities.ConsoleWrite("Received value: ", ConsoleColor.Yellow);
							ConsoleUtilities.ConsoleWrite("Password", ConsoleColor.Cyan);
						}
						else
						{
							ConsoleUtilities.ConsoleWrite("Received value: ", ConsoleColor.Yellow);
							ConsoleUtilities.ConsoleWrite(returnvalue[0].ToString(), ConsoleColor.Cyan);
						}

						// Equality with buffer.Value decides the compare result. For the two
						// command registers that value is 0 after the step above.
						if (returnvalue[0] == buffer.Value)
						{
							totalRegistersComparedSuccess++;
							ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);
						}
						else
						{
							totalRegistersComparedFailure++;
							ConsoleUtilities.ConsoleWriteLine(" Failed-Request/Response!", ConsoleColor.Red);
						}
					}
					catch
					{
						totalRegistersComparedFailure++;
						ConsoleUtilities.ConsoleWriteLine(" Failed-Exception!", ConsoleColor.Red);
					}

				}
			}

			#endregion

			// The write sequence always continues to the reconnect stage, whatever the counters
			// hold.
			return ConfigurationLoaderSection4(motor);

		}

		/// <summary>
		/// Final stage of the write path: it reconnects, reads the motor's identity again and
		/// disconnects. It then prints the before and after readings, the timing and the counters,
		/// and turns the counters into the exit code.
		/// </summary>
		private static int ConfigurationLoaderSection4(Gen4Motor motor)
		{
			// ---------------

			Console.Write("\n");
			ConsoleUtilities.ConsoleWrite("Re-establishing a connection to the Motor...", ConsoleColor.Cyan);

			#region Section 6a - Reconnect

			// Connect is called again on the same motor object after the write sequence. If it
			// fails, the run returns 1 without disconnecting and without printing the summary.
			if (!motor.Connect())
			{
				Console.Write("\n");
				ConsoleUtilities.ConsoleWriteLine(" Failed to connect to the motor!", ConsoleColor.Red);
				return 1;
			}

			ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);

			ConsoleUtilities.ConsoleWrite("Reading Information from the Motor...", ConsoleColor.Cyan);

			#endregion

			#region Section 6b - Pull Diagnostics Data Again from the Motor

			INV_Version_After = motor.ReadINVFWVersion();
			CIM_Version_After = motor.ReadCIMFWVersion();
			Motor_Serial_Number_After = motor.ReadSerialNum();
			Model_After = motor.ReadMotorModel();
			Type_After = motor.ReadMotorType();
			FSFRevision_After = motor.ReadMotorFSFRevision();

			ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);

			#endregion

			#region Section 7 - Disconnect and End Configuration Loading

			Console.Write("\n");
			Console.Write("\n");
			Console.Write("Disconnecting the motor...");
			motor.Disconnect();
			ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);
			// The end time is taken after disconnecting, so the total covers the whole run from
			// the start of Main.
			TS_End_Time = DateTime.Now;
			#endregion

			#region Motor Information Summary

			// ------------
			Console.Write("\n");
			ConsoleUtilities.ConsoleWriteLine("Motor Information before Update...", ConsoleColor.Blue);
			ConsoleUtilities.ConsoleWrite("INV Firmware Version  : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(INV_Version_Before, ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("CIM Firmware Version  : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(CIM_Version_Before, ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Motor Model           : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(Model_Before, ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Motor Type            : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(Type_Before, ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("FSF Revision          : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(FSFRevision_Before, ConsoleColor.Cyan);

			Console.Write("\n");
			ConsoleUtilities.ConsoleWriteLine("Motor Information after Update...", ConsoleColor.Blue);
			ConsoleUtilities.ConsoleWrite("INV Firmware Version  : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(INV_Version_After, ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("CIM Firmware Version  : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(CIM_Version_After, ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Motor Model           : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(Model_After, ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Motor Type            : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(Type_After, ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("FSF Revision          : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(FSFRevision_After, ConsoleColor.Cyan);

			Console.Write("\n");
			ConsoleUtilities.ConsoleWriteLine("Motor to Factory Settings File Time Summary", ConsoleColor.Blue);
			ConsoleUtilities.ConsoleWrite("Process start time: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(TS_Start_Time.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Process stop time : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(TS_End_Time.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Total process time: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine((TS_End_Time - TS_Start_Time).ToString(), ConsoleColor.Cyan);

			Console.Write("\n");
			ConsoleUtilities.ConsoleWriteLine("Factory Settings File Installation Time Summary", ConsoleColor.Blue);
			ConsoleUtilities.ConsoleWrite("Total Registers in motor written with Success: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(totalRegistersWrittenSuccess.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Total Registers in motor written with Failure: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(totalRegistersWrittenFailure.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Total Registers in motor compared to the FS File with Success: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(totalRegistersComparedSuccess.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Total Registers in motor compared to the FS File with Failure: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(totalRegistersComparedFailure.ToString(), ConsoleColor.Cyan);

			// --------
			if ((totalRegistersWrittenFailure > 0) || (totalRegistersComparedFailure > 0))
			{
				// A single write or compare failure makes the exit code 1. If the file has no
				// valid registers, both counters stay 0 and the run reports success.
				Console.Write("\n");
				ConsoleUtilities.ConsoleWriteLine("Failure! There were some errors in the comparison process detected!", ConsoleColor.Red);
				return 1;
			}

			Console.Write("\n");
			ConsoleUtilities.ConsoleWriteLine("Success! There were no errors in the comparison process detected!", ConsoleColor.Green);
			return 0;
			#endregion

		}

		/// <summary>
		/// Read-only counterpart of the write path: it loads the file, connects and records the
		/// before-values. It then reads each valid register and compares it with the file without
		/// writing anything. The password register is skipped entirely, and the two command
		/// registers are expected to read 0. There is no reconnect and no after-reading, and only
		/// the compare counters feed the exit code.
		/// </summary>
		private static int CompareFSFile(Gen4Motor motor)
		{
			#region Section 3 - Factory Settings File Selection & Buffering

			Gen4RegisterList.SetupFactorySettngsFileRegisters();
			try
			{
				ConsoleUtilities.ConsoleWrite("Reading the Factory Settings File into a buffer...", ConsoleColor.Cyan);
				factorySettingsFile = new Gen4FactorySettingsFile(FactorySettingsFilename);
			}
			catch (Exception e)
			{
				ConsoleUtilities.ConsoleWriteLine(e.Message, ConsoleColor.Red);
				return 1;
			}

			ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);
			ConsoleUtilities.ConsoleWrite("The Factory Settings for Model: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWrite(factorySettingsFile.fsfMotorModel7021.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite(" as Type: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWrite(factorySettingsFile.fsfMotorType7035.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite(" and Revision: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWrite(factorySettingsFile.fsfRevision8857.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWriteLine(" has been parsed successfully and is ready to be compared to the motor!", ConsoleColor.Yellow);

			#endregion

			Console.Write("\n");
			ConsoleUtilities.ConsoleWrite("Establishing a connection to the Motor...", ConsoleColor.Cyan);

			#region Section 4a - Connect

			if (!motor.Connect())
			{
				Console.Write("\n");
				ConsoleUtilities.ConsoleWriteLine("Failed to connect to the motor!", ConsoleColor.Red);
				return 1;
			}

			ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);

			#endregion

			ConsoleUtilities.ConsoleWrite("Reading information from the Motor...", ConsoleColor.Cyan);

			#region Section 4b - Pull in Diagnostics Data from the motor

			INV_Version_Before = motor.ReadINVFWVersion();
			CIM_Version_Before = motor.ReadCIMFWVersion();
			Motor_Serial_Number_Before = motor.ReadSerialNum();
			Model_Before = motor.ReadMotorModel();
			Type_Before = motor.ReadMotorType();
			FSFRevision_Before = motor.ReadMotorFSFRevision();

			ConsoleUtilities.ConsoleWriteLine(" Success!", ConsoleColor.Green);

			#endregion

			#region Section 5 - File Compare Sequence

			foreach (MbRegister buffer in factorySettingsFile.motorFSFRegisterSet)
			{
				if ((buffer.Valid == true) && (buffer.Register != MotorPasswordRegister))
				{
					if ((buffer.Register == ReloadFactoryDefaultsRegister) ||
						(buffer.Register == SaveParametersRegister))
					{
						// Zeroing here mirrors the write path, where these registers are expected
						// to read back 0 after their write and delay.
						buffer.Value = 0;
					}

					// --------------

					// Read the Buffers back in and verify with what is expected (should match)

					try
					{
						// --------------
						System.Console.Write("\n");
						// This mode writes to Console directly instead of through
						// ConsoleUtilities, and sets and resets the foreground colour itself
						// around each result word.
						System.Console.WriteLine("Reading value: " + buffer.Value.ToString() + " from register: " + buffer.Register.ToString());

						int[] returnvalue = new int[1];
						returnvalue[0] = motor.ReadHoldingRegistersWrapper(buffer.Register, 1)[0];
						// Same signed-to-unsigned shift as in the write path, so a reading of -1
						// compares as 65535.
						if (returnvalue[0] < 0)
						{
							returnvalue[0] = returnvalue[0] + 65536;
						}

						System.Console.Write("Received value: " + returnvalue[0].ToString() + " ");

						if (returnvalue[0] == buffer.Value)
						{
							totalRegistersComparedSuccess++;
							System.Console.ForegroundColor = ConsoleColor.Green;
							System.Console.Write("Success!");
							System.Console.ResetColor();
						}
						else
						{
							totalRegistersComparedFailure++;
							System.Console.ForegroundColor = ConsoleColor.Red;
							System.Console.Write("Failed!");
							System.Console.ResetColor();
						}
					}
					catch
					{
						// A read exception counts as a compare failure, and the loop continues
						// with the next register.
						totalRegistersComparedFailure++;
						System.Console.ForegroundColor = ConsoleColor.Red;
						System.Console.Write("Failed!");
						System.Console.ResetColor();
					}

				}
			}

			#endregion

			#region Section 7 - Disconnect and End Configuration Loading

			// Compare mode prints this line and then calls motor.Disconnect().
			System.Console.WriteLine("\n\nDisconnecting the motor...");
			motor.Disconnect();
			// Taken after Disconnect, as in the write path, so the printed total covers the whole
			// run.
			TS_End_Time = DateTime.Now;
			#endregion

			#region Motor Information Summary

			// ------------

			Console.Write("\n\n");
			ConsoleUtilities.ConsoleWriteLine("Motor to Factory Settings File Time Summary", ConsoleColor.Blue);
			ConsoleUtilities.ConsoleWrite("Process start time: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(TS_Start_Time.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Process stop time : ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(TS_End_Time.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Total process time: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine((TS_End_Time - TS_Start_Time).ToString(), ConsoleColor.Cyan);

			Console.Write("\n");
			ConsoleUtilities.ConsoleWriteLine("Motor to Factory Settings File Comparison Summary", ConsoleColor.Blue);
			ConsoleUtilities.ConsoleWrite("Total Registers in motor compared to the FS File with Success: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(totalRegistersComparedSuccess.ToString(), ConsoleColor.Cyan);
			ConsoleUtilities.ConsoleWrite("Total Registers in motor compared to the FS File with Failure: ", ConsoleColor.Yellow);
			ConsoleUtilities.ConsoleWriteLine(totalRegistersComparedFailure.ToString(), ConsoleColor.Cyan);


			// --------
			if (totalRegistersComparedFailure > 0)
			{
				// Only compare failures matter here, because the write counters are never
				// incremented in this mode.
				Console.Write("\n");
				ConsoleUtilities.ConsoleWriteLine("Failure! There were some errors in the comparison process detected!", ConsoleColor.Red);
				return 1;
			}

			Console.Write("\n");
			ConsoleUtilities.ConsoleWriteLine("Success! There were no errors in the comparison process detected!", ConsoleColor.Green);
			return 0;
			#endregion

		}

		/// <summary>
		/// Raw lowercased arguments, kept for the debug dump; only Main assigns them.
		/// </summary>
		public static String CmdVar1 = "";
		public static String CmdVar2 = "";
		public static String CmdVar3 = "";

		/// <summary>
		/// ConnectionType keeps its leading dash, such as -tcp or -rtu, and every later comparison
		/// uses that form.
		/// </summary>
		public static string ConnectionType = "";
		public static int ConnectionModifierCount = 0;
		/// <summary>
		/// Row i holds modifier i: column 0 is the key and column 1 is the value. Only the first
		/// ConnectionModifierCount rows are meaningful, and Main replaces the whole array on each
		/// three-argument run.
		/// </summary>
		public static String[,] ConnectionModifiers = new String[5, 2];
		public static String FunctionType = "";

		/// <summary>
		/// Set only after File.Exists succeeds, and read again when the file is parsed in either
		/// mode.
		/// </summary>
		private static String FactorySettingsFilename = "";
		/// <summary>
		/// Null until the chosen sequence parses the file; the register loops and summaries read it
		/// after that.
		/// </summary>
		private static Gen4FactorySettingsFile factorySettingsFile = null;

		public static String appConfigFilename = "Gen4AppConfigFile.txt";
		public static Gen4AppConfigFile appConfigFile = null;

		/// <summary>
		/// Built in Main for either transport and passed into each sequence, so the field and the
		/// parameter refer to the same object.
		/// </summary>
		public static Gen4Motor motor = null;

		public static Boolean Flag_Debug_Mode_Section1A = false; // Displays Parsed command information

		/// <summary>
		/// Incremented by the register loops and read by the summaries. Write failures and compare
		/// failures are counted separately, so one register can add to both.
		/// </summary>
		public static int totalRegistersWrittenSuccess = 0;
		public static int totalRegistersWrittenFailure = 0;
		public static int totalRegistersComparedSuccess = 0;
		public static int totalRegistersComparedFailure = 0;


		// Motor Information
		public static string INV_Version_Before = "";
		/// <summary>
		/// Before-values are filled by the first connection in either mode. After-values are filled
		/// only by ConfigurationLoaderSection4, so they stay empty in compare mode.
		/// </summary>
		public static string CIM_Version_Before = "";
		public static string Motor_Serial_Number_Before = "";
		public static string INV_Version_After = "";
		public static string CIM_Version_After = "";
		public static string Motor_Serial_Number_After = "";

		/// <summary>
		/// Model, type and revision follow the same before and after pattern; the compare-mode
		/// summary prints none of them.
		/// </summary>
		public static string Model_Before = "";
		public static string Type_Before = "";
		public static string FSFRevision_Before = "";

		public static string Model_After = "";
		public static string Type_After = "";
		public static string FSFRevision_After = "";

	}

	
}
