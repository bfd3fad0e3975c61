namespace MotorEmulator { static class Program { static void Main() { } } }
