/*
 * Lists measurement units as fixed integer codes, with each physical quantity given its own range,
 * such as pressure from 20 to 26 and voltage from 30 to 33.
 */
namespace TELID200_Configuration_Tool.Configurations
{
    /// <summary>
    /// Definition of measurement unites used in Telid200 family
    /// </summary>
    public enum Units : int
    {
        Temp_Celcius = 1,
        Temp_Fahrenheit = 2,
        HumidityRel = 10,
        HumidityGround = 11,
        Press_bar = 20,
        Press_mbar = 21,
        Press_psi = 22,
        Press_MPa = 23,
        Press_KPa = 24,
        Press_HPa = 25,
        Press_Pa = 26,
        Volt_V = 30,
        Volt_mV = 31,
        Volt_uV = 32,
        Volt_nV = 33,
        Current_A = 40,
        Current_mA = 41,
        Current_uA = 42,
        Load_Q = 50,
        Resist_Ohm = 60,
        Resist_KOhm = 61,
        Resist_MOhm = 62,
        /// <summary>
        /// Force takes 110 and 111 though it comes before inclination's 70 block, since each value
        /// is set explicitly rather than by its position.
        /// </summary>
        Force_N = 110,
        Force_kN = 111,
        Inclination_g = 70,
        Inclination_mg = 71,
        Inclination_ug = 72,
    }
}
