using System;
using System.IO;

namespace Gen4FirmwareLoader
{
    /// <summary>
    /// Holds a firmware image read fully into memory. The image type is taken from the first three
    /// characters of the file name.
    /// </summary>
    public class Gen4FlashFirmwareFile
    {
        private String crcFwFilePath = "";
        private String crcFwFile     = "";
        private String crcFwImageType = "";

        private byte[] crcFwFileBuffer;
        private int crcFwFileSize;

        private UInt16 total_blocks;

        // Debugging
        private Boolean Flag_Debug = false;  // Debug Flag

        /// <summary>
        /// Maps the lowercase prefix "inv", "cim" or "afe" to a display name. A prefix in any other
        /// case reports "Unknown".
        /// </summary>
        public String Fw_Image_Type
        {
            get
            {
                if (crcFwImageType == "inv") { return "Inverter"; }
                else if (crcFwImageType == "cim") { return "CIM"; }
                else if (crcFwImageType == "afe" ) { return "AFE"; }
                else
                {
                    return "Unknown";
                }
            }
        }

        /// <summary>
        /// Any failure, including a missing file or a name shorter than three characters, is
        /// rethrown as a generic exception and the original message is lost.
        /// </summary>
        public Gen4FlashFirmwareFile(String filepath)
        {
            try
            {
                crcFwFilePath  = filepath;
                crcFwFile = Path.GetFileName(filepath);

                // Check to see if the file exists.
                if (File.Exists(crcFwFilePath) == false)
                {
                    throw new Exception(" File not found error!");
                }

                // Image type is the cim, inv or afe prefix of the file name
                crcFwImageType = crcFwFile.Substring(0, 3);
                 
                //-----------------------------------------
                //  Read in the firmware file 
                //----------------------------------------
                FileStream file = new FileStream(crcFwFilePath, FileMode.Open); //Specify file name and file mode to open it- FileMode.open opens an existing file
                BinaryReader reader = new BinaryReader(file); // read file into a binary file reader             
                int fileSize = (int)file.Length;  // size of file in bytes
                crcFwFileBuffer = new byte[fileSize]; // allocate buffer for file of same size (maybe larger than needed size)
                  
                // crcFwFileSize holds the number of bytes actually read, but Upload works from the
                // buffer length instead.
                crcFwFileSize = reader.Read(crcFwFileBuffer, 0, fileSize); // read in file into buffer and return number of bytes read
                reader.Close();
                file.Close();
            }

            catch
            {
                throw new Exception("\nA failure occurred!\n");
            };

        }

        /// <summary>
        /// Writes the image to register 9100 one block at a time. The event handlers are turned off
        /// during the upload so the per-packet callbacks are skipped.
        /// </summary>
        public void Upload(Gen4Motor motor)
        {
            Boolean callbacksWereEnabled = motor.CallbacksEnabled;
            if (motor.CallbacksEnabled)
            {
                motor.DisableEventHandlers();
            }
            try
            {
                // Convert Firmware File to Bytes
                // Each block is 128 bytes of file data plus one register for the block number;
                // a last partial block is filled out with zeros.
                total_blocks = (UInt16)((crcFwFileBuffer.Length + 127) / (128));
                Array.Resize(ref crcFwFileBuffer, total_blocks * 128);
                for (UInt16 blockNum = 0; blockNum < total_blocks; blockNum++)
			
                {
                    // This holds 65 registers: 64 data words followed by the block number in the last
                    // slot.
                    UInt16[] regValues = new UInt16[(128 / 2) + 1];  // Data UInt16 = 64 or 64 Registers + 1 for block counter
                    int dataIndex = blockNum * 128;

                    for (int cnt = 0; cnt < 64; cnt++)
                    {
                        // BitConverter reads with the machine's byte order, which is little-endian on
                        // the platforms .NET Framework runs on. So bytes 0x34, 0x12 become the
                        // register value 0x1234.
                        UInt16 value = BitConverter.ToUInt16(crcFwFileBuffer, dataIndex + (cnt * 2));
                        regValues[cnt] = value;
                        if (cnt == 63)
                        {
                            regValues[cnt + 1] = blockNum;   // End of Upload, Add Block Number                        
                            if (Flag_Debug)
                            {
                                // Print Debug Info.
                                String output_text_is = "Block:  " + blockNum.ToString() + " (";
                                for (int i = 0; i < regValues.Length; i++)
                                {
                                    if (i == (regValues.Length - 1))
                                    {
                                        output_text_is += regValues[i].ToString();
                                    }
                                    if (i < (regValues.Length - 1))
                                    {
                                        output_text_is += regValues[i].ToString() + ", ";
                                    }
                                }
                                output_text_is += ")\n";
                                Console.WriteLine(output_text_is);
                            }
                            else
                            {
                                if (blockNum == 0)
                                {
                                    Console.Write("Uploading...");
                                }
                                // Prints one progress mark every 10 blocks, so 100 blocks show 10 '#'.
                                if ((blockNum % 10) == 0)
                                {
                                    Console.Write("#");
                                }
                            }
                        }
                    }

                    // Write Data Block to Controller.  Controller will throw exception on an error condition.
                    try { 
                       motor.WriteMultipleRegistersWrapper((UInt16)9100, regValues);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("\n" + e.Message + "\n");
                    }

                }

                Console.Write("\n");
                Console.Write("Done");
            }
            finally
            {
                // Upload turned the handlers off on entry, so they are added back only if they were
                // on before.
                if (callbacksWereEnabled && !motor.CallbacksEnabled)
                {
                    // Restore Motor Event Handlers
                    motor.AddEventHandlers();
                }
            }
        }
    }
}
