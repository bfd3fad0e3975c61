namespace MotorControl.Core.Models
{
    using System;

    /// <summary>
    /// The base model with data
    /// </summary>
    public class BaseMeasureModel
    {
        /// <summary>
        /// Gets or sets the time stamp
        /// </summary>
        /// <value>The time stamp</value>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        /// <value>The value</value>
        public float Value { get; set; }
    }
}
