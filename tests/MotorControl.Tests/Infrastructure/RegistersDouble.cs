using System;
using System.Collections.Generic;
using System.Reflection;
using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Tests.Infrastructure
{
    /// <summary>
    /// Test double for the drive's registers: every property reads the value the test put under
    /// its name, else "" for strings and the default for value types.
    /// </summary>
    public class RegistersDouble : DispatchProxy
    {
        private Dictionary<string, object> _values;

        public static IModBusRegisters Create(Dictionary<string, object> values)
        {
            var registers = Create<IModBusRegisters, RegistersDouble>();
            ((RegistersDouble)(object)registers)._values = values;
            return registers;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            var name = method.Name.Substring(4);
            if (method.Name.StartsWith("set_"))
            {
                _values[name] = args[0];
                return null;
            }
            if (_values.TryGetValue(name, out var value)) return value;
            return method.ReturnType == typeof(string) ? "" : method.ReturnType.IsValueType ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }
}
