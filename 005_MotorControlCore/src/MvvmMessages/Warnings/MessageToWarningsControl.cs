namespace MotorControl.Core.MvvmMessages.Warnings
{
    /// <summary>
    /// The message to the warnings control
    /// </summary>
    public class MessageToWarningsControl
    {
        /// <summary>
        /// Gets or sets the warnings
        /// </summary>
        public uint Warnings { get; set; }

        /// <summary>
        /// Gets or sets the a value indicating whether the controller has an active warnings
        /// </summary>
        /// <value>true if has an active warnings</value>
        public bool HasActiveWarnings { get; set; }

        /// <summary>
        /// Gets or sets faults
        /// </summary>
        /// <value>faults</value>
        public uint Faults { get; set; }

        /// <summary>
        /// Gets or sets the number of updates received for cim and inv faults / warnings parameters since app started.
        /// This property is set, when we were able to read the parameters and parse them.
        /// </summary>
        /// <value>the number of updates received for cim and inv faults / warnings parameters</value>
        public int ParametersUpdate { get; set; }

        /// <summary>
        /// Gets or sets the gateDrive faults.
        /// </summary>
        /// <value>bits set for faults.</value>
        public uint GateDriveFaults { get; set; }

        /// <summary>
        /// Gets or sets the overTemp faults.
        /// </summary>
        /// <value>bits set for faults.</value>
        public uint OverTempFaults { get; set; }

        /// <summary>
        /// Gets or sets the commIO faults.
        /// </summary>
        /// <value>bits set to 1 for faults else 0.</value>
        public uint CommIOFaults { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device has an active error.
        /// </summary>
        /// <value>true if the device has an active error.</value>
        public bool HasActiveFaults { get; set; }

        /// <summary>
        /// Gets or sets the Device CIM Firmware Revsion (Major)
        /// </summary>
        /// <value>The device firmware revision major</value>
        public int DeviceFWCIMMajor { get; set; }

        /// <summary>
        /// Gets or sets the Device CIM Firmware Revsion (Minor)
        /// </summary>
        /// <value>The device firmware revision minor</value>
        public int DeviceFWCIMMinor { get; set; }

        /// <summary>
        /// Gets or sets the Device CIM Firmware Revsion (Build Number)
        /// </summary>
        /// <value>The device firmware build number</value>
        public int DeviceFWCIMBuild { get; set; }

        /// <summary>
        /// Gets or sets the Device INV Firmware Revsion (Major) 
        /// </summary>
        /// <value>The device firmware revision major</value>
        public int DeviceFWINVMajor { get; set; }

        /// <summary>
        /// Gets or sets the Device INV Firmware Revsion (Minor)
        /// </summary>
        /// <value>The device firmware revision minor</value>
        public int DeviceFWINVMinor { get; set; }

        /// <summary>
        /// Gets or sets the Device INV  Firmware Revsion (Build Number)
        /// </summary>
        /// <value>The device firmware build number</value>
        public int DeviceFWINVBuild { get; set; }

        /// <summary>
        /// Gets or sets the inverters hardware id
        /// </summary>
        /// <value>inverters hardware id</value>
        public int INVHardwareID { get; set; }

        /// <summary>
        /// Gets or sets the CIMs hardware id
        /// </summary>
        /// <value>CIMs hardware id</value>
        public int CIMHardwareID { get; set; }
    }
}
