namespace MotorControl.Core.Interfaces.ParameterSettings
{
    /// <summary>
    /// Interface representing the fail over settings.
    /// </summary>
    public interface IFailOverSettings
    {
        /// <summary>
        /// Gets or sets the failover enable state in the connected device.
        /// </summary>
		int SelectedIndexMbMonEnable { get; set; }

		/// <summary>
		/// Gets or sets timeout value required before the failover takes place
		/// </summary>
		int MbMonTimeout { get; set; }
		
		/// <summary>
        /// Gets or sets what the motor system will do when the connection is resumed
        /// </summary>
		int SelectedIndexMbMonResume { get; set; }		
		
		/// <summary>
		/// Gets or sets what the motor system will do when the connection is lost
		/// </summary>
		int SelectedIndexMbMonStop { get; set; }
		
		/// <summary>
		/// Gets or sets the Speed the motor will run at when the connection is lost
		/// </summary>
		int MbMonSpeed { get; set; }
    }
}
