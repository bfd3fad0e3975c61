/*
 * Loads connection and timing settings from a text file of key=value lines into string fields, and
 * does so inside the constructor, so a failed read means no object is created. Values stay as raw
 * strings except parity and stop bits, which are normalised to fixed spellings. Keys absent from
 * the file keep their previous values: null for the connection fields and empty for the two delay
 * settings. Import can be called again to reread the same file over the current values.
 */
using System;

namespace Gen4ConfigurationLoader
{
    internal class Gen4AppConfigFile
    {
        /// <summary>
        /// Null until a matching line sets them. Import never clears a field, so a key missing from
        /// the file leaves it null.
        /// </summary>
        string address;
        string port;
        string comport;
        string baudrate;
        string parity;
        string stopbits;
        string slaveaddress;
        string cfgFilename = "";

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        public string Port
        {
            get { return port; }
            set { port = value; }
        }
        public string Comport
        {
            get { return comport; }
            set { comport = value; }
        }
        public string Baudrate
        {
            get { return baudrate; }
            set { baudrate = value; }
        }
        public string Parity
        {
            get { return parity; }
            set { parity = value; }
        }
        public string StopBits
        {
            get { return stopbits; }
            set { stopbits = value; }
        }

        public string SlaveAddress
        {
            get { return slaveaddress; }
            set { slaveaddress = value; }
        }

        string appCfgParameterSaveDelayMs = "";
        public string AppCfgParameterSaveDelayMs
        {
            get { return appCfgParameterSaveDelayMs; }
            set { appCfgParameterSaveDelayMs = value; }
        }

        string appCfgReloadFactoryDefaultDelayMs = "";
        public string AppCfgReloadFactoryDefaultDelayMs
        {
            get { return appCfgReloadFactoryDefaultDelayMs; }
            set { appCfgReloadFactoryDefaultDelayMs = value; }
        }
        /// <summary>
        /// Import runs here, so any read or parse failure propagates out of the constructor as the
        /// generic exception from the catch block.
        /// </summary>
        public Gen4AppConfigFile(string filename)
        {
            cfgFilename = filename;
            this.Import();
        }

        public void Import()
        {
            try
            {
                // This exception is caught by the catch below and replaced, so callers see only
                // the generic failure message, not this one.
                if (!System.IO.File.Exists(cfgFilename))
                {
                    throw new Exception(" File not found error!");
                }

                using (System.IO.StreamReader rdr = new System.IO.StreamReader(cfgFilename))
                {
                    string line;
                    while ((line = rdr.ReadLine()) != null)
                    {
                        // Splits on every '='. "BaudRate=38400" gives two parts, but "Address=a=b"
                        // gives three and a line with no '=' gives one, and both of those are
                        // skipped by the length check.
                        string[] parseLine = line.Split('=');
                        if (parseLine.Length == 2)
                        {
                            // Keys match exactly and case-sensitively, with no trimming, so
                            // "Address = x" or "address=x" set nothing. A repeated key lets the
                            // later line win.
                            switch (parseLine[0])
                            {
                                case "Address":
                                    address = parseLine[1];
                                    break;
                                case "Port":
                                    port = parseLine[1];
                                    break;
                                case "ComPort":
                                    comport = parseLine[1];
                                    break;
                                case "BaudRate":
                                    baudrate = parseLine[1];
                                    break;
                                case "Parity":
                                    // Parity accepts only the exact words Even, Odd and None. Any
                                    // other text leaves the earlier value in place.
                                    if (parseLine[1] == "Even")
                                    {
                                        parity = "Even";
                                    }
                                    else if (parseLine[1] == "Odd")
                                    {
                                        parity = "Odd";
                                    }
                                    else if (parseLine[1] == "None")
                                    {
                                        parity = "None";
                                    }
                                    break;
                                case "StopBits":
                                    // Stop bits compare case-insensitively: "one" or "ONE" both
                                    // store "One". Any other text, such as "2", is ignored.
                                    if (parseLine[1].ToUpper() == "TWO")
                                    {
                                        stopbits = "Two";
                                    }
                                    else if (parseLine[1].ToUpper() == "ONE")
                                    {
                                        stopbits = "One";
                                    }
                                    break;
                                case "SlaveAddress":
                                    slaveaddress = parseLine[1];
                                    break;
                                // The delay values are stored through their properties with no
                                // numeric check, so "abc" is kept as is.
                                case "AppCfgParameterSaveDelayMs":
                                    this.AppCfgParameterSaveDelayMs = parseLine[1];
                                    break;
                                case "AppCfgReloadFactoryDefaultDelayMs":
                                    this.AppCfgReloadFactoryDefaultDelayMs = parseLine[1];
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Every exception from the not-found check, reading or parsing ends here and is
                // replaced by a new exception with this message and no inner exception.
                throw new Exception(" A failure occurred!");
            }
        }
    }
}
