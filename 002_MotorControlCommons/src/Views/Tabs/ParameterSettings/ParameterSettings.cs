/*
 * Base user control for parameter setting panels. It collects every Numeric among its logical
 * children and works on them as a group. InvalidFields reports each numeric that has errors. The
 * two operating-limit variants also compare skip speeds: one treats each skip speed as a centre
 * with a shared bandwidth, and the other as an explicit minimum-maximum pair. Revalidate runs
 * validation on every numeric, and Reset moves each stable value between its bounds.
 */
using MotorControl.Commons.Controls.Common;
using MotorControl.Core.Extensions;

using System.Collections.Generic;
using System.Windows.Controls;

namespace MotorControl.Commons.Views.Tabs.ParameterSettings
{
    //Base class that can work for all Parameter Setting controls
    public class ParameterSettings : UserControl
    {
        /// <summary>
        /// Returns the Uid of each Numeric that has errors, so an empty list means every numeric is
        /// valid. Uid works as the display name in validation messages.
        /// </summary>
        protected List<string> InvalidFields()
        {
            var invalidFields = new List<string>();
            //get all the numerics
            var numerics = this.FindLogicalChildren<MotorControl.Commons.Controls.Common.Numeric>();

            foreach (var num in numerics)
            {
                if (num.HasErrors)
                {
                    invalidFields.Add(num.Uid);
                }
            }
            return invalidFields;
        }

        /// <summary>
        /// Checks skip speeds given as centres that share one bandwidth. The first pass gathers the
        /// values it needs, and the second pass reports errors and overlaps.
        /// </summary>
        protected List<string> InvalidFieldsOperatingLimits()
        {
            var invalidFields = new List<string>();

            int MinSpeedValue = 0;
            int SkipSpeed1Value = 0;
            int SkipSpeed2Value = 0;
            int SkipBWValue = 0;
            //get all the numerics
            var numerics = this.FindLogicalChildren<MotorControl.Commons.Controls.Common.Numeric>();

            // Each value keeps 0 when no numeric has its Uid, and the (int) casts drop any
            // fraction.
            foreach (var num in numerics)
            {
                if (num.Uid == "Speed - User Minimum")
                {
                    MinSpeedValue = (int)num.Value;
                }

                if (num.Uid == "Speed - User Maximum")
                {
                    _ = (int)num.Value;
                }

                if (num.Uid == "SkipSpeed1")
                {
                    SkipSpeed1Value = (int)num.Value;
                }

                if (num.Uid == "SkipSpeed2")
                {
                    SkipSpeed2Value = (int)num.Value;
                }

                if (num.Uid == "SkipSpeedBandwidth")
                {
                   SkipBWValue = (int)num.Value;
                }
            }



            foreach (var num in numerics)
            {

                // The GEN4 min/max fields are skipped entirely, including their own errors,
                // because only InvalidFieldsOperatingLimitsGEN4 handles them.
                if (num.Uid == "SkipSpeed1Min" || num.Uid == "SkipSpeed1Max" || num.Uid == "SkipSpeed2Min" || num.Uid == "SkipSpeed2Max")
                {

                }
                else
                {
                    if (num.HasErrors)
                    {
                        invalidFields.Add(num.Uid);
                    }
                    else if(SkipBWValue > 0)
                    {
                        // Skip speed 2 is compared only when both centres are at least the user
                        // minimum speed. The overlap test is open-interval, using half the
                        // bandwidth with integer division.
                        if (num.Uid == "SkipSpeed2" && ((int)num.Value) >= MinSpeedValue && SkipSpeed1Value >= MinSpeedValue)
                        {
                            // Worked example: bandwidth 100 gives a half-width of 50. Speeds 1000
                            // and 1080 give 1130 > 950 and 1030 < 1050, so they overlap. Speeds
                            // 1000 and 1100 give 1050 < 1050, which is false, so ranges that only
                            // touch pass.
                            if ( ((int)num.Value + SkipBWValue / 2) > (SkipSpeed1Value - SkipBWValue / 2) && ((int)num.Value - SkipBWValue /2) < (SkipSpeed1Value + SkipBWValue / 2) )
                            {
                                invalidFields.Add(num.Uid + " Range inside Skip Speed 1 Range");
                            }
                        }
                        // Skip speed 3 reuses the same overlap test against speed 1 first. The
                        // else means it reports at most one overlap, even when it overlaps both
                        // speed 1 and speed 2.
                        if(num.Uid == "SkipSpeed3")
                        {
                            if (((int)num.Value) >= MinSpeedValue && SkipSpeed1Value >= MinSpeedValue
                                && ((int)num.Value + SkipBWValue / 2) > (SkipSpeed1Value - SkipBWValue / 2) && ((int)num.Value - SkipBWValue / 2) < (SkipSpeed1Value + SkipBWValue / 2))
                            {
                                invalidFields.Add(num.Uid + " Range inside Skip Speed 1 Range");
                            }
                            else if (((int)num.Value) >= MinSpeedValue && SkipSpeed2Value >= MinSpeedValue
                                && ((int)num.Value + SkipBWValue / 2) > (SkipSpeed2Value - SkipBWValue / 2) && ((int)num.Value - SkipBWValue /2) < (SkipSpeed2Value + SkipBWValue / 2))
                            {
                                invalidFields.Add(num.Uid + " Range inside Skip Speed 2 Range");
                            }
                        }

                    }
                }
            }
            return invalidFields;
        }

        /// <summary>
        /// The GEN4 counterpart checks explicit minimum-maximum pairs, and it ignores the
        /// centre-and-bandwidth fields.
        /// </summary>
        protected List<string> InvalidFieldsOperatingLimitsGEN4()
        {
            var invalidFields = new List<string>();

            int MinSpeedValue = 0;
            int SkipSpeed1MinValue = 0;
            int SkipSpeed1MaxValue = 0;
            int SkipSpeed2MinValue = 0;
            int SkipSpeed2MaxValue = 0;
            //get all the numerics
            var numerics = this.FindLogicalChildren<MotorControl.Commons.Controls.Common.Numeric>();

            foreach (var num in numerics)
            {
                if (num.Uid == "Speed - User Minimum")
                    MinSpeedValue = (int)num.Value;
                if (num.Uid == "Speed - User Maximum")
                {
                    _ = (int)num.Value;
                }
                if (num.Uid == "SkipSpeed1Min")
                    SkipSpeed1MinValue = (int)num.Value;
                if (num.Uid == "SkipSpeed1Max")
                    SkipSpeed1MaxValue = (int)num.Value;
                if (num.Uid == "SkipSpeed2Min")
                    SkipSpeed2MinValue = (int)num.Value;
                if (num.Uid == "SkipSpeed2Max")
                    SkipSpeed2MaxValue = (int)num.Value;
            }

            foreach (var num in numerics)
            {

                if (num.Uid == "SkipSpeed1" || num.Uid == "SkipSpeed2" || num.Uid == "SkipSpeed3" || num.Uid == "SkipSpeedBandwidth")
                {

                }
                else
                {
                    if (num.HasErrors)
                    {
                        invalidFields.Add(num.Uid);
                    }
                    else
                    {
                        // Each error is added only while visiting its own field, so each message
                        // appears at most once.
                        if (num.Uid == "SkipSpeed2Min" || num.Uid == "SkipSpeed2Max")
                        {
                            // The check runs only when both maximums are at least the user minimum
                            // speed.
                            if(SkipSpeed1MaxValue >= MinSpeedValue && SkipSpeed2MaxValue >= MinSpeedValue)
                            {
                                // The two endpoints of range 2 are tested inclusively, and a range 2
                                // that encloses range 1 is also reported. For
                                // example, with range 1 set to 1000–1200, a SkipSpeed2Min of 1100
                                // or of exactly 1200 is reported.
                                if(SkipSpeed2MinValue <= SkipSpeed1MaxValue && SkipSpeed2MinValue >= SkipSpeed1MinValue)
                                {
                                    if(num.Uid == "SkipSpeed2Min")
                                        invalidFields.Add("Skip Speed 2 Minimum inside Skip Speed 1 Min-Max Range");
                                }
                                if(SkipSpeed2MaxValue <= SkipSpeed1MaxValue && SkipSpeed2MaxValue >= SkipSpeed1MinValue)
                                {
                                    if (num.Uid == "SkipSpeed2Max")
                                        invalidFields.Add("Skip Speed 2 Maximum inside Skip Speed 1 Min-Max Range");
                                }
                                if(SkipSpeed2MinValue < SkipSpeed1MinValue && SkipSpeed2MaxValue > SkipSpeed1MaxValue)
                                {
                                    if (num.Uid == "SkipSpeed2Min")
                                        invalidFields.Add("Skip Speed 2 Min-Max Range encloses Skip Speed 1 Min-Max Range");
                                }
                            }
                        }
                    } 
                }
            }
            return invalidFields;
        }

        /// <summary>
        /// Makes every Numeric recheck its current value, so its HasErrors is refreshed before
        /// InvalidFields reads it.
        /// </summary>
        protected void Revalidate()
        {
            //get all the numerics
            var numerics = this.FindLogicalChildren<MotorControl.Commons.Controls.Common.Numeric>();

            foreach (var num in numerics)
            {
                num.Validate();
            }
        }

        /// <summary>
        /// Applies default-state values. Bounds that are null become the type's default value.
        /// </summary>
        protected void Reset()
        {
            //get all the numerics
            var numerics = this.FindLogicalChildren<MotorControl.Commons.Controls.Common.Numeric>();

            foreach (var num in numerics)
            {
                // For speedUserMax, both Value and StableValue go to MaxValue, unless StableValue
                // already equals MinValue, in which case both go to MinValue.
                if (num.Name == "speedUserMax")
                {
                    if (num.StableValue != num.MinValue)
                    {
                        num.Value = num.MaxValue.GetValueOrDefault();
                        num.StableValue = num.MaxValue.GetValueOrDefault();
                    }
                    else
                    {
                        num.Value = num.MinValue.GetValueOrDefault();
                        num.StableValue = num.MinValue.GetValueOrDefault();
                    }                 
                }
                else
                {

                    // Every other numeric has only its StableValue changed. It goes to MinValue,
                    // or to MaxValue when it already equals MinValue. Value itself is left as it
                    // was.
                    if (num.StableValue != num.MinValue)
                    {
                        num.StableValue = num.MinValue.GetValueOrDefault();
                    }
                    else
                    {
                        num.StableValue = num.MaxValue.GetValueOrDefault();
                    }
                }
                
            }
        }

    }
}
