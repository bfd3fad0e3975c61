/*
 * Acts as a base class for the restricted engineering views and works on every Numeric input found
 * among its logical children. InvalidFields gathers the Uid of each input that reports errors.
 * Revalidate reruns validation on each input. Reset moves each input's stable value between its
 * limits.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MotorControl.Commons.Controls.Common;
using MotorControl.Core.Extensions;

namespace MotorControl.Commons.Views.Tabs.EngineeringRestricted
{
    public class EngineeringRestricted : UserControl
    {
        protected List<string> InvalidFields()
        {
            List<string> invalidFields = new List<string>();
            var numerics = this.FindLogicalChildren<Numeric>();

            foreach (var numeric in numerics)
            {
                if (numeric.HasErrors)
                {
                    invalidFields.Add(numeric.Uid);
                }
            }
            return invalidFields;
        }
        protected void Revalidate()
        {
            var numerics = this.FindLogicalChildren<Numeric>();

            foreach (var numeric in numerics)
            {
                numeric.Validate();
            }
        }
        protected void Reset()
        {
            var numerics = this.FindLogicalChildren<Numeric>();

            foreach (var numeric in numerics)
            {
                // Only this input also gets its Value set; every other input changes only
                // StableValue.
                if (numeric.Name == "speedMotorTypeMax")
                {
                    // A stable value that is not at the minimum goes to the maximum, and one
                    // already at the minimum stays there. With limits 0..3000, a stable value of
                    // 1500 becomes 3000 and 0 stays 0.
                    if (numeric.StableValue != numeric.MinValue)
                    {
                        numeric.Value = numeric.MaxValue.GetValueOrDefault();
                        numeric.StableValue = numeric.MaxValue.GetValueOrDefault();
                    }
                    else
                    {
                        numeric.Value = numeric.MinValue.GetValueOrDefault();
                        numeric.StableValue = numeric.MinValue.GetValueOrDefault();
                    }
                }
                else
                {
                    // Swaps between the limits: with limits 0..3000, a stable value of 1500
                    // becomes 0 and a stable value of 0 becomes 3000. A missing limit becomes the
                    // type's default value through GetValueOrDefault.
                    if(numeric.StableValue != numeric.MinValue)
                    {
                        numeric.StableValue = numeric.MinValue.GetValueOrDefault();
                    }
                    else
                    {
                        numeric.StableValue = numeric.MaxValue.GetValueOrDefault();
                    }
                }
            }
        }
    }
}
