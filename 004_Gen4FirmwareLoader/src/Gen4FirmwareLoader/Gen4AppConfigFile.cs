/*
 * Holds the loader's communication and delay settings as strings. They start from built-in
 * defaults and are overwritten from a key=value text file that the constructor reads once. A line
 * changes a field only if it contains exactly one '=' and a known, case-sensitive key, so other
 * lines are skipped. Parity and StopBits accept only certain spellings and otherwise keep their
 * previous value, and their getters return lower-case text. Any failure while loading, including a
 * missing file, surfaces as one generic exception.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Gen4FirmwareLoader
{
    class Gen4AppConfigFile
    {
        /// <summary>
        /// Set by the constructor and reused by Import, so calling Import again rereads the same
        /// file and overwrites only the keys it finds.
        /// </summary>
        private String cfgFilename = "";

        // Ethernet Comms Parameters
        public String Address
        {
            get 
            {
                return address;
            }
            set
            {
                address = value;
            }
        }
        public String Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
            }
        }
        // Serial Port Comms Parameters
        public String Comport
        {
            get
            {
                return comport;
            }
            set
            {
                comport = value;
            }
        }
        public String Baudrate
        {
            get
            {
                return baudrate;
            }
            set
            {
                baudrate = value;
            }
        }
        public String Parity
        {
            get
            {
                // Lower-cased on the way out, so the default "None" reads as "none", a spelling
                // that StringToParity accepts.
                return parity.ToLower();
            }
            set
            {
                parity = value;
            }
        }
        public String StopBits
        {
            get
            {
                // Returns "one" or "two". StringToStopBits upper-cases the text before comparing,
                // so either form works there.
                return stopbits.ToLower();
            }
            set
            {
                stopbits = value;
            }
        }

        public String SlaveAddress
        {
            get
            {
                return slaveaddress;
            }
            set
            {
                slaveaddress = value;
            }
        }

        /// <summary>
        /// Empty unless the file supplies this key, so any numeric conversion of it has to handle
        /// an empty string.
        /// </summary>
        public String FlashSectorCimEraseDelayMs
        {
            get
            {
                return flashSectorCimEraseDelayMs;
            }
            set
            {
                flashSectorCimEraseDelayMs = value;
            }
        }

        /// <summary>
        /// Empty unless the file supplies this key, as with the erase delay above.
        /// </summary>
        public String FlashFirmwareInverterDelayMs
        {
            get
            {
                return flashFirmwareInverterDelayMs;
            }
            set
            {
                flashFirmwareInverterDelayMs = value;
            }
        }

        /// <summary>
        /// Defaults that stay in effect for every key the file leaves out or gives in an unaccepted
        /// form.
        /// </summary>
        private String address = "192.168.1.1";      // Ethernet Ip Address
        private String port = "65";                  // Ethernet Port
        private String comport = "COM3";             // Desktop Comport
        private String baudrate = "19200";           // Desktop Serial BaudRate
        private String parity = "None";              // Desktop Serial Parity
        private String stopbits = "One";             // Desktop Serial Stop Bits
        private String slaveaddress = "247";         // Desktop Serial Slave ID
        private String flashSectorCimEraseDelayMs = ""; // Delay After Erase Sector or Cim Command
        private String flashFirmwareInverterDelayMs = ""; // Delay  After Flashing Motor command

        public Gen4AppConfigFile(String filename)
        {
            cfgFilename = filename;
            // Import runs inside the constructor, so a missing or unreadable file makes
            // construction itself throw.
            Import();       // Load all configuration information
        }

        public void Import()
        {
            try
            {
                // Check to see if the file exists.
                if (File.Exists(cfgFilename) == false)
                {
                    // This message never reaches the caller, because the catch below replaces it.
                    throw new Exception(" File not found error!");
                }

                // Read the configuration file
                using (StreamReader sr = new StreamReader(cfgFilename))
                {
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        String[] tokens = line.Split('=');

                        if (tokens.Length == 2)
                        {
                            // Keys are case-sensitive and use the file's own spellings "ComPort"
                            // and "BaudRate", which differ in case from the property names.
                            switch (tokens[0])
                            {
                                case "Address":
                                    address = tokens[1];
                                    break;
                                case "Port":
                                    port = tokens[1];
                                    break;
                                case "ComPort":
                                    comport = tokens[1];
                                    break;
                                case "BaudRate":
                                    baudrate = tokens[1];
                                    break;
                                case "Parity":
                                    // Only exactly "Even", "Odd" or "None" is accepted. Lower-case
                                    // forms, "Mark" and "Space" leave the previous parity
                                    // unchanged.
                                    if (tokens[1] == "Even")
                                    {
                                        parity = "Even";
                                    }
                                    else if (tokens[1] == "Odd")
                                    {
                                        parity = "Odd";
                                    }
                                    else if (tokens[1] == "None")
                                    {
                                        parity = "None";
                                    }
                                    break;
                                case "StopBits":
                                    // Stop bits are compared case-insensitively and stored as
                                    // "Two" or "One". Any other text, including "2", keeps the
                                    // previous value.
                                    if (tokens[1].ToUpper() == "TWO")
                                    {
                                        stopbits = "Two";
                                    }
                                    else if (tokens[1].ToUpper() == "ONE")
                                    {
                                        stopbits = "One";
                                    }
                                    break;
                                case "SlaveAddress":
                                    slaveaddress = tokens[1];
                                    break;
                                case "FlashSectorCimEraseDelayMs":
                                    // Assigning through the property sets the same backing field
                                    // as a direct assignment would.
                                    FlashSectorCimEraseDelayMs = tokens[1];
                                    break;
                                case "FlashFirmwareInverterDelayMs":
                                    FlashFirmwareInverterDelayMs = tokens[1];
                                    break;

                                default: // unknown configuration
                                    break;
                            }
                        }
                    }
                }

            }

            catch
            {
                // Every error inside the try, including the not-found case above, is rethrown with
                // this single message, and the original is not attached as an inner exception.
                throw new Exception("\nA failure occurred!\n");
            };

        }
    }
}
