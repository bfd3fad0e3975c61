using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.MotorControlSettings;
using MotorControl.Core.Interfaces.Tabs;

namespace MotorControl.Core.Models
{
    /// <summary>
    /// The settings for the app
    /// </summary>
    public class AppState : IMotorControlSettings, IGraphicalReadbacksSettings, IMonitorParameters
    {
        /// <summary>
        /// Gets or sets the speed
        /// </summary>
        /// <value>The speed</value>
        public int Speed { get; set; }

        /// <summary>
        /// Gets or sets the motor direction
        /// </summary>
        /// <value>The motor direction</value>
        public Rotation MotorDirection { get; set; }

        /// <summary>
        /// Gets or sets the selected left axis metrics
        /// </summary>
        /// <value>The selected left axis metrics</value>
        public string SelectedLeftAxisMetrics { get; set; }

        /// <summary>
        /// Gets or sets the selected right axis metrics
        /// </summary>
        /// <value>The selected right axis metrics</value>
        public string SelectedRightAxisMetrics { get; set; }

        /// <summary>
        /// Gets or sets the period
        /// </summary>
        /// <value>The period</value>
        public string Period { get; set; }

        /// <summary>
        /// Gets or sets the parameter 1
        /// </summary>
        /// <value>The parameter 1</value>
        public RegisterIndex Parameter1 { get; set; }

        /// <summary>
        /// Gets or sets the parameter 2
        /// </summary>
        /// <value>The parameter 2</value>
        public RegisterIndex Parameter2 { get; set; }

        /// <summary>
        /// Gets or sets the parameter 3
        /// </summary>
        /// <value>The parameter 3</value>
        public RegisterIndex Parameter3 { get; set; }

        /// <summary>
        /// Gets or sets the parameter 4
        /// </summary>
        /// <value>The parameter 4</value>
        public RegisterIndex Parameter4 { get; set; }

        /// <summary>
        /// Gets or sets the parameter 5
        /// </summary>
        /// <value>The parameter 5</value>
        public RegisterIndex Parameter5 { get; set; }

        /// <summary>
        /// Gets or sets the parameter 6
        /// </summary>
        /// <value>The parameter 6</value>
        public RegisterIndex Parameter6 { get; set; }

        /// <summary>
        /// Gets or sets the parameter 7
        /// </summary>
        /// <value>The parameter 7</value>
        public RegisterIndex Parameter7 { get; set; }

        /// <summary>
        /// Gets or sets the parameter 8
        /// </summary>
        /// <value>The parameter 8</value>
        public RegisterIndex Parameter8 { get; set; }

        /// <summary>
        /// Gets or sets the parameter 9
        /// </summary>
        /// <value>The parameter 9</value>
        public RegisterIndex Parameter9 { get; set; }

        /// <summary>
        /// Gets or sets the parameter 10
        /// </summary>
        /// <value>The parameter 10</value>
        public RegisterIndex Parameter10 { get; set; }
    }
}
