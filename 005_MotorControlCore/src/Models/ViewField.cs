/*
 * A name paired with an untyped object value; the constructor sets both, both stay settable, and
 * value types get boxed.
 */
using System;

namespace MotorControl.Core.Models
{
    public class ViewField
    {
        public ViewField(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public String Name { get; set; }
        public object Value { get; set; }
    }
}
