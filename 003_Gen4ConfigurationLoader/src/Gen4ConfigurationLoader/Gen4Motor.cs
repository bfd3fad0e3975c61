using System;
using System.Linq;
using EasyModbus;  
using System.IO.Ports;

namespace Gen4ConfigurationLoader
{
    /// <summary>
    /// Wraps one EasyModbus client over either TCP or RTU. connectionMethod ("-tcp" or "-rtu")
    /// decides how frames are parsed in the send and receive handlers, so it must match the
    /// constructor used.
    /// </summary>
    internal class Gen4Motor
    {
        public ModbusClient modbusClient;
        private byte[] LastRequestData;
        private byte[] LastResponseData;
        private uint LastRegisterWritten;
        private int LastValueWritten;
        public bool LastRegisterWriteSuccess;
        public bool CallbacksEnabled;

        public string connectionMethod = "";

        /// <summary>
        /// Constructor for Modbus TCP connection
        /// </summary>
        /// <param name="ipaddress"></param>
        /// <param name="tcpport"></param>
        public Gen4Motor(string ipaddress, int tcpport)
        {
            // This value must match the string compared in the send and receive handlers, or no
            // writes are logged or checked.
            this.connectionMethod = "-tcp";
            this.modbusClient = new ModbusClient(ipaddress, tcpport);

            // Handlers are attached at construction, so write echo checking is on by default.
            // Calling DisableEventHandlers also stops LastRegisterWriteSuccess from ever becoming
            // true.
            this.AddEventHandlers();
        }

        /// <summary>
        /// Constructor for Modbus RTU connection
        /// </summary>
        /// <param name="portname"></param>
        /// <param name="baudrate"></param>
        /// <param name="parity"></param>
        /// <param name="stopbits"></param>
        /// <param name="slaveaddress"></param>
        public Gen4Motor(string portname, int baudrate, Parity parity, StopBits stopbits, byte slaveaddress)
        {
            this.connectionMethod = "-rtu";

            // Create an instance of a ModbusClient object with RTU properties
            this.modbusClient = new ModbusClient(portname);

            // Set the baud rate
            this.modbusClient.Baudrate = baudrate;

            // Set the parity
            this.modbusClient.Parity = parity;

            // Set the stop bits
            this.modbusClient.StopBits = stopbits;

            // Set the slave address number
            this.modbusClient.UnitIdentifier = slaveaddress;

            this.AddEventHandlers();
        }

        /// <summary>
        /// Connect to the TCP/RTU device
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            try
            {
                // Any connection error is swallowed. Callers only learn of failure through the
                // false return.
                this.modbusClient.Connect();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Disconnect from the TCP/RTU device
        /// </summary>
        /// <returns></returns>
        public bool Disconnect()
        {
            try
            {
                this.modbusClient.Disconnect();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Get whether the TCP/RTU device is connected
        /// </summary>
        public bool Connected
        { 
            get { return modbusClient.Connected; }
        }

        /// <summary>
        /// Adds callbacks for debug printing in cmd.exe
        /// </summary>
        public void AddEventHandlers()
        {
            // AddEventHandlers is public. Calling it again while handlers are attached subscribes
            // them twice, so each frame is logged twice.
            modbusClient.ConnectedChanged += new ModbusClient.ConnectedChangedHandler(ConnectedChangeHandler);
            modbusClient.ReceiveDataChanged += new ModbusClient.ReceiveDataChangedHandler(ReceiveDataChangedHandler);
            modbusClient.SendDataChanged += new ModbusClient.SendDataChangedHandler(SendDataChangedHandler);
            CallbacksEnabled = true;
        }

        /// <summary>
        /// Remove callbacks preventing debug printing in cmd.exe
        /// </summary>
        public void DisableEventHandlers()
        {
            // Removing with a new delegate works because delegate equality compares target and
            // method.
            modbusClient.ConnectedChanged -= new ModbusClient.ConnectedChangedHandler(ConnectedChangeHandler);
            modbusClient.ReceiveDataChanged -= new ModbusClient.ReceiveDataChangedHandler(ReceiveDataChangedHandler);
            modbusClient.SendDataChanged -= new ModbusClient.SendDataChangedHandler(SendDataChangedHandler);
            CallbacksEnabled = false;
        }

        /// <summary>
        /// Handler which is invoked whenever the ConnectedChanged event of the 
        /// modbusClient notificated that the state of the object is changed. 
        /// </summary>
        /// <param name="sender"></param>
        private void ConnectedChangeHandler(object sender)
        {
        }

        /// <summary>
        /// Handler which is invoked whenever the ReceiveDataChanged event of the 
        /// modbusClient notificated that data was received over the serial interface. 
        /// Logs response data for Modbus RTU Write Operations
        /// </summary>
        /// <param name="sender"></param>
        private void ReceiveDataChangedHandler(object sender)
        {
            // The cast yields null if the sender is not a ModbusClient, and the next line would
            // then throw.
            ModbusClient modbusObject = sender as ModbusClient;

            // Runs on the client's receive event. Every response updates LastResponseData, but
            // only write replies are logged or checked.
            if (modbusObject.receiveData != null)
            {
                this.LastResponseData = modbusObject.receiveData;

                // LastRequestData is set by SendDataChangedHandler, so this relies on the request
                // event firing before the response event. If a response arrives with no prior
                // request, LastRequestData is null and indexing it throws.
                if((this.connectionMethod == "-rtu") && (this.LastRequestData[1] == 0x06))
                {
                    Console.WriteLine(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt") + " Modbus-RTU Write (F6-WriteSingleRegister) Response: " + BitConverter.ToString(this.LastResponseData));

                    // parse response data for registers and values...scan register and scan value with bytes reversed, so that they can be converted by the BitConverter class properly
                    uint modbusResponseRegister   = BitConverter.ToUInt16(new byte[] { this.LastResponseData[3], this.LastResponseData[2], }, 0);
                    // The Modbus echo is big-endian and BitConverter reads little-endian here, so
                    // the bytes are swapped. For example, a register of 0x1B77 arrives as bytes 1B
                    // 77 and is fed in as {77, 1B} to give 7031.
                    uint modbusResponseScanValue  = BitConverter.ToUInt16(new byte[] { this.LastResponseData[5], this.LastResponseData[4], }, 0);

                    // A Write Single Register reply echoes the request's address and value. The
                    // write counts as taken only when both match what WriteSingleRegisterWrapper
                    // recorded.
                    if (modbusResponseRegister == this.LastRegisterWritten)
                    {
                        // The echo is read as unsigned 0..65535 but LastValueWritten is a signed
                        // int, so only its low 16 bits are compared. A negative value then matches
                        // its two's-complement echo.
                        if (modbusResponseScanValue == (ushort)this.LastValueWritten)
                        {
                            this.LastRegisterWriteSuccess = true;
                        }
                        else
                        {
                            this.LastRegisterWriteSuccess = false;
                        }
                    }
                    else
                    {
                        this.LastRegisterWriteSuccess = false;
                    }
                }
                // Write Multiple Registers replies are only logged. LastRegisterWriteSuccess stays
                // false after WriteMultipleRegistersWrapper.
                if ((this.connectionMethod == "-rtu") && (this.LastRequestData[1] == 0x10))
                {
                    Console.WriteLine("Modbus RTU Write Response: " + BitConverter.ToString(this.LastResponseData)); // log the command
                }

                // TCP frames carry a 7-byte MBAP header (transaction, protocol, length, unit id),
                // so the function code sits at byte 7. The register and value then follow at bytes
                // 8..11.
                if ((this.connectionMethod == "-tcp") && (this.LastRequestData[7] == 0x06))
                {
                    Console.WriteLine(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt") + " Modbus-TCP Write (F6-WriteSingleRegister) Response: " + BitConverter.ToString(this.LastResponseData));

                    // parse response data for registers and values...scan register and scan value with bytes reversed, so that they can be converted by the BitConverter class properly
                    uint modbusResponseRegister  = BitConverter.ToUInt16(new byte[] { this.LastResponseData[9], this.LastResponseData[8], }, 0);
                    uint modbusResponseScanValue = BitConverter.ToUInt16(new byte[] { this.LastResponseData[11], this.LastResponseData[10], }, 0);

                    if (modbusResponseRegister == this.LastRegisterWritten)
                    {
                        if (modbusResponseScanValue == (ushort)this.LastValueWritten)
                        {
                            this.LastRegisterWriteSuccess = true;
                        }
                        else
                        {
                            this.LastRegisterWriteSuccess = false;
                        }
                    }
                    else
                    {
                        this.LastRegisterWriteSuccess = false;
                    }
                }
                if ((this.connectionMethod == "-tcp") && (this.LastRequestData[7] == 0x10))
                {
                    Console.WriteLine("Modbus TCP Write Response: " + BitConverter.ToString(this.LastResponseData)); // log the command
                }

            }
        }

        /// <summary>
        /// Handler which is invoked whenever the SendDataChangedHandler event of the 
        /// modbusClient notificated that data was sent over the serial interface. 
        /// Logs request data for Modbus RTU Write Operations
        /// </summary>
        /// <param name="sender"></param>
        private void SendDataChangedHandler(object sender)
        {
            ModbusClient modbusObject = sender as ModbusClient;

            if (modbusObject.sendData != null)
            {
                // Stored so ReceiveDataChangedHandler can tell which function code the reply
                // belongs to.
                this.LastRequestData = modbusObject.sendData;

                // Same function-code offsets as the receive handler: byte 1 for RTU, byte 7 after
                // the MBAP header for TCP.
                if ((this.connectionMethod == "-rtu") && (this.LastRequestData[1] == 0x06))
                {
                    Console.WriteLine(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt") + " Modbus-RTU Write (F6-WriteSingleRegister) Request: " + BitConverter.ToString(this.LastRequestData));
                }
                if ((this.connectionMethod == "-rtu") && (this.LastRequestData[1] == 0x10))
                {
                    Console.WriteLine("Modbus RTU Write Request: " + BitConverter.ToString(this.LastRequestData)); // log the command
                }

                if ((this.connectionMethod == "-tcp") && (this.LastRequestData[7] == 0x06))
                {
                    Console.WriteLine(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt") + " Modbus-TCP Write (F6-WriteSingleRegister) Request: " + BitConverter.ToString(this.LastRequestData));
                }
                if ((this.connectionMethod == "-tcp") && (this.LastRequestData[7] == 0x10))
                {
                    Console.WriteLine("Modbus TCP Write Request: " + BitConverter.ToString(this.LastRequestData)); // log the command
                }
            }
        }


        public void AdjustRetries(int retries)
        {
            this.modbusClient.NumberOfRetries = retries;
        }

        public void AdjustTimeout(int timeout)
        {
            this.modbusClient.ConnectionTimeout = timeout;
        }

        public string ReadINVFWVersion()
        {
            int[] data;
            string response;
            try
            {
                // Each part of the version is a separate single-register read. A failure at any
                // step aborts the whole version with a generic exception.
                data = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7031), 1); // Read holding registers from UI16 register address 7031
            }
            catch
            {
                throw new Exception(" An unknown failure occurred!");
            }

            // Registers are returned as ints. The cast to Int16 makes values above 32767 print as
            // negative.
            Int16 major = (Int16)data[0];
            response = major.ToString();

            try
            {
                data = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7032), 1); // Read holding registers from UI16 register address 7032
            }
            catch
            {
                throw new Exception(" An unknown failure occurred!");
            }

            Int16 branch = (Int16)data[0];
            // Output is "a.b.c" from registers 7031, 7032 and 7037. For example, 4, 2 and 117 give
            // "4.2.117".
            response = response + "." + branch.ToString();

            try
            {
                data = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7037), 1); // Read holding registers from UI16 register address 7037
            }
            catch
            {
                throw new Exception(" An unknown failure occurred!");
            }

            Int16 buildnumber = (Int16)data[0];
            response = response + "." + buildnumber.ToString();

            return response;
        }

        public string ReadCIMFWVersion()
        {
            int[] data;
            string response;
            try
            {
                data = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7033), 1); // Read holding registers from UI16 register address 7033
            }
            catch
            {
                throw new Exception(" An unknown failure occurred!");
            }

            // Same layout as ReadINVFWVersion, built from registers 7033, 7034 and 7038.
            Int16 major = (Int16)data[0];
            response = major.ToString();

            try
            {
                data = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7034), 1); // Read holding registers from UI16 register address 7034
            }
            catch
            {
                throw new Exception(" An unknown failure occurred!");
            }

            Int16 branch = (Int16)data[0];
            response = response + "." + branch.ToString();

            try
            {
                data = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7038), 1); // Read holding registers from UI16 register address 7038
            }
            catch
            {
                throw new Exception(" An unknown failure occurred!");
            }

            Int16 buildnumber = (Int16)data[0];
            response = response + "." + buildnumber.ToString();

            return response;
        }

        public string ReadSerialNum()
        {
            string response = "";
            int[] word1, word2, word3, word4;

            try
            {
                word1 = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7011), 1);
                word2 = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7012), 1);
                word3 = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7013), 1);
                word4 = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7014), 1);
            }
            catch
            {
                throw new Exception(" An unknown failure occurred!");
            }

            // Each of the first two words holds two ASCII characters, high byte first. For
            // example, 0x4142 becomes "AB".
            char Chr1 = Convert.ToChar((byte)word1[0]);
            char Chr2 = Convert.ToChar((byte)(word1[0] >> 8));
            response = response + Chr2 + Chr1; //combine chars into string

            char Chr3 = Convert.ToChar((byte)word2[0]);
            char Chr4 = Convert.ToChar((byte)(word2[0] >> 8));
            response = response + Chr4 + Chr3; //combine chars into string

            // Words 3 and 4 are zero-padded to at least three digits. For example, 7 and 45 give
            // "007045", while a value of 1000 or more adds four digits and lengthens the string.
            if (word3[0] < 10)
            {
                response = response + "00" + word3[0].ToString(); //serialnum bytes
            }
            else if (word3[0] < 100)
            {
                response = response + "0" + word3[0].ToString(); //serialnum bytes
            }
            else
            {
                response = response + word3[0].ToString(); //serialnum bytes
            }
            if (word4[0] < 10)
            {
                response = response + "00" + word4[0].ToString();
            }
            else if (word4[0] < 100)
            {
                response = response + "0" + word4[0].ToString();
            }
            else
            {
                response = response + word4[0].ToString();
            }

            return response;
        }

        public string ReadMotorModel()
        {
            int[] data;
            string response;
            try
            {
                data = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7021), 1); // Read holding registers from UI16 register address 7021
            }
            catch
            {
                throw new Exception(" An unknown failure occurred!");
            }

            // The raw register is shown as a signed decimal number.
            Int16 modelnum = (Int16)data[0];
            response = modelnum.ToString();
            
            return response;
        }

        public string ReadMotorType()
        {
            int[] data;
            string response;
            try
            {
                data = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(7035), 1); // Read holding registers from UI16 register address 7035
            }
            catch
            {
                throw new Exception(" An unknown failure occurred!");
            }

            Int16 motortype = (Int16)data[0];
            response = motortype.ToString();

            return response;
        }

        public string ReadMotorFSFRevision()
        {
            int[] data;
            string response;
            try
            {
                data = modbusClient.ReadHoldingRegisters(Convert.ToUInt16(8857), 1); // Read holding registers from UI16 register address 8857
            }
            catch
            {
                throw new Exception(" An unknown failure occurred!");
            }

            Int16 fsfrev = (Int16)data[0];
            response = fsfrev.ToString();

            return response;
        }

        public int[] ReadHoldingRegistersWrapper(uint inStartRegister, int inQuantity)
        {
            int[] data;
            // Convert.ToInt32 on a uint throws OverflowException above int.MaxValue. That happens
            // outside the try block, so it is not wrapped.
            Int32 startRegister = System.Convert.ToInt32(inStartRegister);
            try
            {
                data = modbusClient.ReadHoldingRegisters(startRegister, inQuantity);
            }
            catch
            {
                throw new Exception("An exception has occurred in the EasyModbus package!");
            }
            return data;
        }
        public void WriteSingleRegisterWrapper(uint inRegister, int inValue)
        {
            // Recorded before sending so ReceiveDataChangedHandler can compare the echo. The
            // success flag is reset so that a missing or mismatched reply leaves it false.
            LastRegisterWritten = inRegister;           // log register address written
            LastValueWritten = inValue;                 // log the value that was written
            LastRegisterWriteSuccess = false;

            Int32 register = System.Convert.ToInt32(inRegister);
            try
            {
                // The echo check runs inside the receive event. Callers read
                // LastRegisterWriteSuccess after this returns.
                modbusClient.WriteSingleRegister(register, inValue);
            }
            catch
            {
                throw new Exception("An exception has occurred in the EasyModbus package!");
            } 
           
        }

        public void WriteMultipleRegistersWrapper(ushort inStartRegister, ushort[] inDataValues)
        {
            // No address or value is recorded for multi-register writes, so this flag is never set
            // true for them.
            LastRegisterWriteSuccess = false;
            Int32 startRegister = System.Convert.ToInt32(inStartRegister);
            int[] values = UInt16ArrayToInt32Array(inDataValues);
            try
            {
                modbusClient.WriteMultipleRegisters(startRegister, values);
            }
            catch
            {
                throw new Exception("An exception has occurred in the EasyModbus package!");
            }
        }

        /// <summary>
        /// Widens each value without changing it. For example, 65535 stays 65535. An empty array
        /// gives an empty result.
        /// </summary>
        public int[] UInt16ArrayToInt32Array(ushort[] values)
        {
            // This string is built but never used.
            string result = "";
            for (var i = 0; i < values.Length; i++)
            {
                result = result + values[i].ToString() + " ";
            }

            int[] newint32array;
            newint32array = new int[values.Length];
            for (var i = 0; i < values.Length; i++)
            {
                newint32array[i] = System.Convert.ToInt32(values[i]);
            }

            return newint32array;
        }
    }
}
