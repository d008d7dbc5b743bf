/*
 * Display strings for temperature, humidity, pressure and voltage units.
 */
namespace TELID200_Configuration_Tool.Configurations
{
    public class UnitsNames
    {
       //temperature units
        public static string TempCelcius = "°C";
        public static string TempFahrenheit = "°F";
        public static string HumRelative = "%RH";
        public static string HumGround = "VWC";
        public static string Press_bar = "bar";
        public static string Press_mbar = "mbar";
        public static string Press_psi = "psi";
        public static string Press_MPa = "MPa";
        public static string Press_KPa = "kPa";
        public static string Press_HPa = "hPa";
        public static string Volt_V = "V";
        public static string Volt_mV = "mV";
        public static string Volt_uV = "uV";
        public static string Volt_nV = "nV";
    }
}
