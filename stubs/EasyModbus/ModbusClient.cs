namespace EasyModbus { public class ModbusClient { } }
