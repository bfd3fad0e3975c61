// Modbus-TCP or Modbus-RTU Motor Controller

using System;
using System.IO.Ports;   // System.IO.Ports
using EasyModbus;
using System.Threading;

namespace Gen4FirmwareLoader
{
    /// <summary>
    /// Wraps one EasyModbus ModbusClient set up for either TCP or serial RTU. It offers a
    /// connection check, register reads that build version and serial strings, and single-register
    /// writes that send flash, erase, password and factory-default commands. connectionMethod
    /// records which constructor ran, and the logging handlers use it to find the function code in
    /// each frame. Both constructors attach the handlers, and CallbacksEnabled mirrors whether they
    /// are attached. Gen4FlashFirmwareFile.Upload detaches them during a firmware upload and
    /// reattaches them afterward.
    /// </summary>
    public class Gen4Motor
    {
        /// <summary>
        /// Public, so callers can reach the client directly and bypass the wrappers and their
        /// bookkeeping.
        /// </summary>
        public ModbusClient modbusClient;
        /// <summary>
        /// The latest request and response frames, captured by the send and receive handlers and
        /// overwritten on every event while the handlers are attached.
        /// </summary>
        private byte[] LastRequestData;
        private byte[] LastResponseData;
        /// <summary>
        /// Set by the write wrappers at the start of every call: the target register, the first
        /// value written, and a success flag cleared to false.
        /// </summary>
        UInt32 LastRegisterWritten;
        Int32 LastValueWritten;
        public Boolean LastRegisterWriteSuccess;
        /// <summary>
        /// True after AddEventHandlers and false after DisableEventHandlers. Upload reads it to
        /// decide whether to reattach the handlers when it finishes.
        /// </summary>
        public Boolean CallbacksEnabled;
        /// <summary>
        /// Static, so one switch turns frame dumps on or off for every instance at once.
        /// </summary>
        public static Boolean Flag_Debug_Data_Section_3 = false;
        /// <summary>
        /// Either "-tcp" or "-rtu". The handlers compare against these exact strings, so any other
        /// value silently disables their logging branches.
        /// </summary>
        public string connectionMethod = "";

        /// <summary>
        /// Only builds the client and attaches the handlers. No socket is opened until Connect is
        /// called.
        /// </summary>
        public Gen4Motor(String ipaddress, int tcpport)
        {
            // Connection Method
            connectionMethod = "-tcp";
            // Initialize Modbus-TCP Motor Controller Class
            modbusClient = new ModbusClient(ipaddress, tcpport);
            // Add Event Handlers
            AddEventHandlers();
        }

        /// <summary>
        /// Configures the serial port name, line settings and slave address on the client. As with
        /// the TCP constructor, the port opens only in Connect.
        /// </summary>
        public Gen4Motor(String portname, int baudrate, Parity parity, StopBits stopbits, byte slaveaddress)
        {
            // Connection Method
            connectionMethod = "-rtu";
            // Initialize Modbus-RTU Motor Controller Class
            modbusClient = new ModbusClient(portname);
            modbusClient.Baudrate = baudrate;
            modbusClient.Parity = parity;
            modbusClient.StopBits = stopbits;
            modbusClient.UnitIdentifier = slaveaddress;
            // Add Event Handlers
            AddEventHandlers();
        }

        public bool Connect()
        {
            // Tracks success of connection
            Boolean successfulConnection = false;

            // Closes any earlier link first, so a repeated Connect starts from a closed state. The
            // result of the disconnect is ignored.
            Disconnect();

            // Check to see if the controller was created properly in the constructor.
            if (modbusClient != null)
            {
                try
                {
                    // Any exception while opening the socket or port turns into a false result
                    // rather than propagating.
                    modbusClient.Connect();
                }
                catch
                {
                    return false;   // Unsuccessful connection
                }

                // Checks availability with a 500 value and tries once more if the first check
                // fails, so at most two checks run before Connect gives up.
                successfulConnection = modbusClient.Available(500);

                if (!successfulConnection)
                {
                    // Try again just to be safe
                    successfulConnection = modbusClient.Available(500);
                }

                if (!successfulConnection)
                {
                    // Not successful so do nothing.
                    return false;
                }


                // Attempt to read a register to see if the connection is working or not
                try
                {
                    // Initialize array to not get a NULL
                    int[] modelNum = new int[1];
                    // Probes register 7033, the same register ReadCIMFWVersion reads as its major
                    // number. The probe passes only if a value comes back between 0 and 1000. A
                    // failed check gets one more read; a second failure returns false.
                    modelNum = modbusClient.ReadHoldingRegisters(7033, 1); // Read Motor Model Number
                    // Pauses 5 ms after each probe read before the value is checked or the read is
                    // retried.
                    Thread.Sleep(5);
                    if ((modelNum == null) || (modelNum[0] < 0) || (modelNum[0] > 1000))
                    {// Check Value
                        // Try again
                        modelNum = modbusClient.ReadHoldingRegisters(7033, 1); // Read Motor Model Number
                        Thread.Sleep(5);
                        if ((modelNum == null) || (modelNum[0] < 0) || (modelNum[0] > 1000))
                        {// Check Value
                            // Unsuccessful           
                            return false;
                        }
                    }

                }
                catch (Exception e)
                {
                    // Receiving Exception.

                    String tmpStr = e.Message;
                    // Any exception from the probe reads gives false, and its message is dropped.
                    return false;   // Unsuccessful connection
                }

            }
            else
            {
                return false;
            }

            // Reached only when the link opened, an availability check passed and the probe value
            // was in range.
            return true;
        }

        public bool Disconnect()
        {
            // Attempt to disconnect socket
            try
            {
                // Exceptions, for example from a client that was never connected, become a false
                // result.
                modbusClient.Disconnect();
                return true;   // Successfully disconnected
            }

            catch
            {
                return false;  // Unsuccessful return
            }
        }

        public Boolean Connected
        {
            get
            {
                // Passes straight through to the client, so it reflects the client's own view of
                // the link.
                return modbusClient.Connected;
            }
        }

        /// <summary>
        /// Calling this twice without DisableEventHandlers in between subscribes each handler
        /// twice, so every frame would be handled twice. Upload checks CallbacksEnabled before
        /// adding the handlers back to avoid this.
        /// </summary>
        public void AddEventHandlers()
        {
            // Create Event Handler
            modbusClient.ConnectedChanged += new ModbusClient.ConnectedChangedHandler(ConnectedChangeHandler);
            modbusClient.ReceiveDataChanged += new ModbusClient.ReceiveDataChangedHandler(ReceiveDataChangedHandler);
            modbusClient.SendDataChanged += new ModbusClient.SendDataChangedHandler(SendDataChangedHandler);
            CallbacksEnabled = true;
        }

        /// <summary>
        /// Removing a delegate that is not subscribed does nothing in C#, so this is harmless to
        /// call when the handlers are already detached.
        /// </summary>
        public void DisableEventHandlers()
        {
            // Remove Event Handlers
            modbusClient.ConnectedChanged -= ConnectedChangeHandler;
            modbusClient.ReceiveDataChanged -= ReceiveDataChangedHandler;
            modbusClient.SendDataChanged -= SendDataChangedHandler;
            CallbacksEnabled = false;
        }

        /// <summary>
        /// Connection changes are received but ignored.
        /// </summary>
        private void ConnectedChangeHandler(object sender)
        {
        }

        /// <summary>
        /// Stores each received frame. When the debug flag is on, it prints a timestamped hex dump
        /// labelled by the frame's function code.
        /// </summary>
        private void ReceiveDataChangedHandler(object sender)
        {
            //received data update
            ModbusClient senderClient = sender as ModbusClient;

            if (senderClient.receiveData != null)
            {
                LastResponseData = senderClient.receiveData;

                if (connectionMethod == "-rtu")
                {
                    // In RTU frames byte 0 is the slave address and byte 1 the function code: 3
                    // reads holding registers, 6 writes one register, 16 writes several. Frames
                    // with any other code, such as Modbus exception responses with the high bit
                    // set (0x83), are stored but not printed.
                    if (LastResponseData[1] == 3)
                    {
                        // Modbus Slave Address = LastResponseData[0]         // Modbus Slave Address (1 Byte)
                        // Modbus Command (Read or Write) = LastResponseData[1]        // Modbus Command (1 Byte)
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            // Timestamp uses a 12-hour clock with AM/PM and millisecond precision,
                            // followed on the same line by the hex bytes separated by dashes.
                            Console.Write(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"));
                            Console.Write(" Modbus-RTU Read (F3-ReadMultipleRegisters) Response: ");
                            Console.WriteLine(BitConverter.ToString(LastResponseData));
                        }
                    }

                    else if (LastResponseData[1] == 6)
                    {
                        // Modbus Slave Address = LastResponseData[0]         // Modbus Slave Address (1 Byte)
                        // Modbus Command (Read or Write) = LastResponseData[1]        // Modbus Command (1 Byte)
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            Console.Write(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"));
                            Console.Write(" Modbus-RTU Write (F6-WriteSingleRegister) Response: ");
                            Console.WriteLine(BitConverter.ToString(LastResponseData));
                        }
                    }
                    else if (LastResponseData[1] == 16)
                    {
                        // Modbus Slave Address = LastResponseData[0]         // Modbus Slave Address (1 Byte)
                        // Modbus Command (Read or Write) = LastResponseData[1]        // Modbus Command (1 Byte)
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            Console.Write(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"));
                            Console.Write(" Modbus RTU Write (F16-WriteMultipleRegisters) Response: ");
                            Console.WriteLine(BitConverter.ToString(LastResponseData));
                        }
                    }

                }
                else if (connectionMethod == "-tcp")
                {
                    // A Modbus-TCP frame starts with a 7-byte header, so the function code sits at
                    // index 7 instead of index 1.
                    if (LastResponseData[7] == 3)
                    {
                        // For Modbus-TCP transaction identifier is 2 bytes (0-1), Protocol ID is 2 bytes (2-3), Length is 2 bytes (4-5), Unit Identifier is 1 byte (6), and Modbus Server Command is 1 byte (7)
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            Console.Write(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"));
                            Console.Write(" Modbus-TCP Read (F3-ReadMultipleRegisters) Response: ");
                            Console.WriteLine(BitConverter.ToString(LastResponseData));
                        }
                    }

                    else if (LastResponseData[7] == 6)
                    {
                        // For Modbus-TCP transaction identifier is 2 bytes (0-1), Protocol ID is 2 bytes (2-3), Length is 2 bytes (4-5), Unit Identifier is 1 byte (6), and Modbus Server Command is 1 byte (7)
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            Console.Write(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"));
                            Console.Write(" Modbus-TCP Write (F6-WriteSingleRegister) Response: ");
                            Console.WriteLine(BitConverter.ToString(LastResponseData));
                        }
                    }
                    else if (LastResponseData[7] == 16)
                    {
                        //For Modbus-TCP transaction identifier is 2 bytes (0-1), Protocol ID is 2 bytes (2-3), Length is 2 bytes (4-5), Unit Identifier is 1 byte (6), and Modbus Server Command is 1 byte (7)
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            Console.Write(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"));
                            Console.Write(" Modbus TCP Write (F16-WriteMultipleRegisters) Response: ");
                            Console.WriteLine(BitConverter.ToString(LastResponseData));
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Mirrors the receive handler for outgoing frames, but prints in color: cyan timestamp,
        /// green label, yellow bytes. Separate if statements are used instead of else-if, which
        /// gives the same result because a frame has only one function code.
        /// </summary>
        private void SendDataChangedHandler(object sender)
        {
            //send data update
            ModbusClient senderClient = sender as ModbusClient;

            if (senderClient.sendData != null)
            {

                LastRequestData = senderClient.sendData;

                if (connectionMethod == "-rtu")
                {
                    // Same RTU layout as for responses: function code at index 1.
                    if (LastRequestData[1] == 3)
                    {
                        // Modbus Slave Address = LastRequestData[0]         // Modbus Slave Address (1 Byte)
                        // Modbus Command (Read or Write) = LastRequestData[1]        // Modbus Command (1 Byte)
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            ConsoleUtilities.ConsoleWrite(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), ConsoleColor.Cyan);
                            ConsoleUtilities.ConsoleWrite(" Modbus-RTU Read (F3-ReadMultipleRegisters) Request: ", ConsoleColor.Green);
                            ConsoleUtilities.ConsoleWriteLine(BitConverter.ToString(LastRequestData), ConsoleColor.Yellow);
                        }
                    }

                    if (LastRequestData[1] == 6)
                    {
                        // Modbus Slave Address = LastRequestData[0]         // Modbus Slave Address (1 Byte)
                        // Modbus Command (Read or Write) = LastRequestData[1]        // Modbus Command (1 Byte)
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            ConsoleUtilities.ConsoleWrite(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), ConsoleColor.Cyan);
                            ConsoleUtilities.ConsoleWrite(" Modbus-RTU Write (F6-WriteSingleRegister) Request: ", ConsoleColor.Green);
                            ConsoleUtilities.ConsoleWriteLine(BitConverter.ToString(LastRequestData), ConsoleColor.Yellow);
                        }
                    }
                    if (LastRequestData[1] == 16)
                    {
                        // Modbus Slave Address = LastRequestData[0]         // Modbus Slave Address (1 Byte)
                        // Modbus Command (Read or Write) = LastRequestData[1]        // Modbus Command (1 Byte)
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            ConsoleUtilities.ConsoleWrite(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), ConsoleColor.Cyan);
                            ConsoleUtilities.ConsoleWrite(" Modbus RTU Write (F16-WriteMultipleRegisters) Request: ", ConsoleColor.Green);
                            ConsoleUtilities.ConsoleWriteLine(BitConverter.ToString(LastRequestData), ConsoleColor.Yellow);
                        }
                    }
                }

                else if (connectionMethod == "-tcp")
                {
                    // Modbus-TCP Packet Format
                    // For Modbus-TCP transaction identifier is 2 bytes (0-1), Protocol ID is 2 bytes (2-3), Length is 2 bytes (4-5), Unit Identifier is 1 byte (6), and Modbus Server Command is 1 byte (7)
                    if (LastRequestData[7] == 3)
                    {
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            ConsoleUtilities.ConsoleWrite(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), ConsoleColor.Cyan);
                            ConsoleUtilities.ConsoleWrite(" Modbus-TCP Read (F3-ReadMultipleRegisters) Request: ", ConsoleColor.Green);
                            ConsoleUtilities.ConsoleWriteLine(BitConverter.ToString(LastRequestData), ConsoleColor.Yellow);
                        }
                    }
                    if (LastRequestData[7] == 6)
                    {
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            ConsoleUtilities.ConsoleWrite(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), ConsoleColor.Cyan);
                            ConsoleUtilities.ConsoleWrite(" Modbus-TCP Write (F6-WriteSingleRegister) Request: ", ConsoleColor.Green);
                            ConsoleUtilities.ConsoleWriteLine(BitConverter.ToString(LastRequestData), ConsoleColor.Yellow);
                        }
                    }
                    if (LastRequestData[7] == 16)
                    {
                        if ((Flag_Debug_Data_Section_3) == true)
                        {
                            ConsoleUtilities.ConsoleWrite(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), ConsoleColor.Cyan);
                            ConsoleUtilities.ConsoleWrite(" Modbus-TCP Write (F16-WriteMultipleRegisters) Request: ", ConsoleColor.Green);
                            ConsoleUtilities.ConsoleWriteLine(BitConverter.ToString(LastRequestData), ConsoleColor.Yellow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets how many times the client retries a request.
        /// </summary>
        public void AdjustRetries(int retries)
        {
            // Adjust the number of Retries
            modbusClient.NumberOfRetries = retries;
        }

        /// <summary>
        /// Sets the client's connection timeout. The value is passed through without conversion.
        /// </summary>
        public void AdjustTimeout(int timeout)
        {
            // Adjust the Timout
            modbusClient.ConnectionTimeout = timeout;
        }

        /// <summary>
        /// All flash and erase commands write to register 9168 and differ only in the value: 1
        /// here, 3 for AFE flash, 9 and 10 for the two CIM erases, 5 for AFE erase.
        /// </summary>
        public void FlashInv()
        {
            //           Register(s)    Value(s)
            UInt16 reg = 9168;      UInt16 val = 1;
            WriteSingleRegisterWrapper(reg, val);
        }

        public void FlashAFE()
        {
            //           Register(s)    Value(s)
            UInt16 reg = 9168;      UInt16 val = 3;
            WriteSingleRegisterWrapper(reg, val);
        }

        public void EraseCimInvFlash()
        {
            //           Register(s)    Value(s)
            UInt16 reg = 9168;      UInt16 val = 9;
            WriteSingleRegisterWrapper(reg, val);
        }

        public void EraseCimCimFlash()
        {
            //           Register(s)    Value(s)
            UInt16 reg = 9168;      UInt16 val = 10;
            WriteSingleRegisterWrapper(reg, val);
        }

        public void EraseAFEAFEFlash()
        {
            //           Register(s)    Value(s)
            UInt16 reg = 9168;      UInt16 val = 5;
            WriteSingleRegisterWrapper(reg, val);
        }

        /// <summary>
        /// Writes value 13 to register 8801. Its own comment ties this to the step after a
        /// factory-default reload.
        /// </summary>
        public void SetPassword()
        {
            // Write Password to the Motor after Reload Factory Defaults
            //           Register(s)    Value(s)
            UInt16 reg = 8801;      UInt16 val = 13;
            WriteSingleRegisterWrapper(reg, val);
        }

        /// <summary>
        /// Writes value 12 to register 9001.
        /// </summary>
        public void ReloadFactoryDefaults()
        {
            //           Register(s)    Value(s)
            UInt16 reg = 9001;      UInt16 val = 12;
            WriteSingleRegisterWrapper(reg, val);
        }

        /// <summary>
        /// Reads registers 7031, 7032 and 7037 one at a time and joins them with dots. For example,
        /// the values 2, 9 and 0 give "2.9.0". Client exceptions propagate unwrapped here, unlike
        /// in ReadSerialNum and the other read methods.
        /// </summary>
        public String ReadINVFWVersion()
        {
            //read inv firmware version registers 
            UInt16[] registerVersion = new UInt16[3];
            registerVersion[0] = Convert.ToUInt16(7031);
            registerVersion[1] = Convert.ToUInt16(7032);
            registerVersion[2] = Convert.ToUInt16(7037);

            //convert from byte to string
            String invFirmwareVersion;
            Int16 fWVersion;

            // Major Revision
            fWVersion = (Int16)modbusClient.ReadHoldingRegisters(registerVersion[0], 1)[0];
            invFirmwareVersion = fWVersion.ToString();

            // Minor Revision
            fWVersion = (Int16)modbusClient.ReadHoldingRegisters(registerVersion[1], 1)[0];
            invFirmwareVersion = invFirmwareVersion + "." + fWVersion.ToString();

            // Build Revision
            fWVersion = (Int16)modbusClient.ReadHoldingRegisters(registerVersion[2], 1)[0];
            invFirmwareVersion = invFirmwareVersion + "." + fWVersion.ToString();

            return invFirmwareVersion;
        }

        /// <summary>
        /// Same scheme as ReadINVFWVersion, using registers 7033, 7034 and 7038.
        /// </summary>
        public String ReadCIMFWVersion()
        {
            //read cim firmware version registers 
            UInt16[] registerVersion = new UInt16[3];
            registerVersion[0] = Convert.ToUInt16(7033);
            registerVersion[1] = Convert.ToUInt16(7034);
            registerVersion[2] = Convert.ToUInt16(7038);

            //convert from byte to string
            String cimFirmwareVersion;
            Int16 fWVersion;

            // Major Revision
            fWVersion = (Int16)modbusClient.ReadHoldingRegisters(registerVersion[0], 1)[0];
            cimFirmwareVersion = fWVersion.ToString();

            // Minor Revision
            fWVersion = (Int16)modbusClient.ReadHoldingRegisters(registerVersion[1], 1)[0];
            cimFirmwareVersion = cimFirmwareVersion + "." + fWVersion.ToString();

            // Build Revision
            fWVersion = (Int16)modbusClient.ReadHoldingRegisters(registerVersion[2], 1)[0];
            cimFirmwareVersion = cimFirmwareVersion + "." + fWVersion.ToString();

            return cimFirmwareVersion;
        }

        /// <summary>
        /// Builds a serial string from registers 7011 to 7014. Each of the first two registers
        /// holds two ASCII characters, high byte first. The last two are numbers padded to at least
        /// three digits. For example, 0x4142, 0x4344, 7 and 45 give "ABCD007045".
        /// </summary>
        public String ReadSerialNum()
        {
            //read serial num registers  
            int[] regData_v1_v2, regData_v3_v4, regData_date, regData_run;
            try
            {
                regData_v1_v2 = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7011), 1);
                regData_v3_v4 = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7012), 1);
                regData_date  = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7013), 1);
                regData_run   = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7014), 1);
            }
            catch
            {
                throw new Exception("\nA failure occurred!\n");
            }
            
            //convert from byte to string
            String serialNum = "";
            // The low byte is taken first but appended second, so 0x4142 yields 'B' here and 'A'
            // below, and the pair is written as "AB".
            var val1 = (Byte)regData_v1_v2[0];
            var val1_ch = Convert.ToChar(val1);
            var val2 = (Byte)(regData_v1_v2[0] >> 8);
            var val2_ch = Convert.ToChar(val2);
            serialNum = serialNum + val2_ch + val1_ch;

            var val3 = (Byte)regData_v3_v4[0];
            var val3_ch = Convert.ToChar(val3);
            var val4 = (Byte)(regData_v3_v4[0] >> 8);
            var val4_ch = Convert.ToChar(val4);
            serialNum = serialNum + val4_ch + val3_ch;

            // Build Date

            if (regData_date[0] < 10)
            {
                serialNum = serialNum + "00" + regData_date[0].ToString();
            }
            else if (regData_date[0] < 100)
            {
                serialNum = serialNum + "0" + regData_date[0].ToString();
            }
            else
            {
                serialNum = serialNum + regData_date[0].ToString();
            }

            // Run Number
            if (regData_run[0] < 10)
            {
                serialNum = serialNum + "00" + regData_run[0].ToString();
            }

            else if (regData_run[0] < 100)
            {
                serialNum = serialNum + "0" + regData_run[0].ToString();
            }

            else
            {
                serialNum = serialNum + regData_run[0].ToString();
            }
            return serialNum;
        }

        /// <summary>
        /// Reads register 7021 and returns it as signed 16-bit text. Any read failure is rethrown
        /// with a generic message.
        /// </summary>
        public String ReadMotorModel()
        {
            int[] inReg;     

            try
            {  
                inReg = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7021), 1);
            }
            catch
            {
                throw new Exception("\nA failure occurred!\n");
            }          

            //convert from byte to string
            return ((Int16)inReg[0]).ToString();
        }
        /// <summary>
        /// Same as ReadMotorModel, reading register 7035.
        /// </summary>
        public String ReadMotorType()
        {
            int[] inReg;

            try
            {
                inReg = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7035), 1);
            }
            catch
            {
                throw new Exception("\nA failure occurred!\n");
            }

            //convert from byte to string
            return ((Int16)inReg[0]).ToString();
        }

        /// <summary>
        /// Same as ReadMotorModel, reading register 8857.
        /// </summary>
        public String ReadMotorFSFRevision()
        {
            int[] inReg;

            try
            {
                inReg = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(8857), 1);
            }
            catch
            {
                throw new Exception("\nA failure occurred!\n");
            }           
           
            // convert from byte to string
            return ((Int16)inReg[0]).ToString();
        }

        public Int32[] ReadHoldingRegistersWrapper(UInt32 inStartRegister, int inQuantity)
        {
            Int32[] outData;
            // Convert.ToInt32 runs outside the try, so a start register above Int32.MaxValue
            // throws OverflowException directly instead of the generic message.
            Int32 inRegister = Convert.ToInt32(inStartRegister);

            try
            {
                // Read Data
                outData = modbusClient.ReadHoldingRegisters(inRegister, inQuantity);
            }

            catch
            {
                // Any client exception is replaced by this message, and the original type and
                // details are not kept.
                throw new Exception("\nAn exception has occurred in the EasyModbus package!\n");
            }

            return outData;
        }

        /// <summary>
        /// Used by all the single-register command methods. It records the attempt before writing,
        /// so the recorded values describe the last write tried even if the write then throws.
        /// </summary>
        public void WriteSingleRegisterWrapper(UInt32 inRegister, Int32 inValue)
        {
            LastRegisterWritten = inRegister;
            LastValueWritten = inValue;
            LastRegisterWriteSuccess = false;

            int inRegisterInt = Convert.ToInt32(inRegister);

            try
            {
                // Write data
                modbusClient.WriteSingleRegister(inRegisterInt, inValue);
            }

            catch
            {
                throw new Exception("\nAn exception has occurred in the EasyModbus package!\n");
            }
        }

        public void WriteMultipleRegistersWrapper(UInt16 inStartRegister, UInt16[] inDataValues)
        {
            LastRegisterWritten = inStartRegister;
            // Reads element 0 before anything is sent, so an empty array throws
            // IndexOutOfRangeException and a null array throws NullReferenceException at this
            // point.
            LastValueWritten = inDataValues[0];
            LastRegisterWriteSuccess = false;

            Int32 inStartRegisterInt = Convert.ToInt32(inStartRegister);
            Int32[] inDataValuesInt; // Convert UInt[] to Int32[]

            // Convert to Int32[]
            inDataValuesInt = ArrayUtilities.UInt16ArrayToInt32Array(inDataValues);

            try
            {
                // Write data
                modbusClient.WriteMultipleRegisters(inStartRegisterInt, inDataValuesInt);
            }

            catch
            {
                throw new Exception("\nAn exception has occurred in the EasyModbus package!\n");
            }

        }
    }
}
