/*
 * Bit flags for warnings held in one int; the members with values 1 through 256 match
 * OverTempFaults member for member in sensor and value, so a bit position marks the same sensor in
 * both.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
	/// <summary>
	/// Enum representing various Warnings
	/// </summary>
	[Flags]
	public enum Warnings : int
	{
		[Description("No Warnings")]
		No_Warnings = 0,
        
		[Description("Thermistor 1 Temp")]
		Thermistor_1_Temp = 1,
        
		[Description("Thermistor 2 Temp")]
		Thermistor_2_Temp = 2,
        
		[Description("Thermistor 3 Temp")]
		Thermistor_3_Temp = 4,
        
		[Description("Thermistor 4 Temp")]
		Thermistor_4_Temp = 8,
        
		[Description("Thermistor 5 Temp")]
		Thermistor_5_Temp = 16,
        
		[Description("Thermistor 6 Temp")]
		Thermistor_6_Temp = 32,
        
		[Description("Stator RTD Temp")]
		Stator_RTD_Temp = 64,
        
		[Description("Stator Phase Temp")]
		Stator_Phase_Temp = 128,
        
		[Description("Board Temp")]
		Board_Temp = 256,
        
		/// <summary>
		/// This member and every member after it carry no Description attribute; these first three
		/// give one software overcurrent bit for each phase U, V and W.
		/// </summary>
		Software_Overcurrent_U = 512,
		
		Software_Overcurrent_V = 1024,
		
		Software_Overcurrent_W = 2048,
		
		Undefined_4096 = 4096,
		
		Undefined_8192 = 8192,
		
		Undefined_16384 = 16384,
		
		Undefined_32768 = 32768
	}
}
