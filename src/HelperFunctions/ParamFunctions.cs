/*
 * Maps combo-box selection indices to configuration values and back, one pair of functions per
 * profile setting. The settings are units, left and right digit counts, decimal separator, dataset
 * format, measurement count, mode, language and message type. Each function falls back to a fixed
 * default for an unknown input, and the two defaults of a pair do not always point to the same
 * entry.
 */
using microsensys.DevTools.Converter;
using TELID200_Configuration_Tool.Configurations;

namespace TELID200_Configuration_Tool.HelperFunctions
{
    public class ParamFunctions
    {
        /// <summary>
        /// 0 gives Temp_Celcius, 1 Temp_Fahrenheit and 2 HumidityRel; any other index gives
        /// Temp_Celcius.
        /// </summary>
        public static Units UnitfromSelection(int _select)
        {
            switch (_select)
            { 
                case 0:
                    return Units.Temp_Celcius;
                case 1:
                    return Units.Temp_Fahrenheit;
                case 2:
                    return Units.HumidityRel;
                default:
                    return Units.Temp_Celcius;
            }
        }

        public static byte SelectionfromUnit(Units _unit)
        {
            // Reverse of UnitfromSelection. Unknown units give index 0.
            switch (_unit)
            {
                case Units.Temp_Celcius:
                    return 0;
                case Units.Temp_Fahrenheit:
                    return 1;
                case Units.HumidityRel:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Index i gives i + 1 digits for 0 to 3. Any other index gives 3, the same as index 2.
        /// </summary>
        public static byte LeftDigitsfromSelection(int _select)
        {
            switch (_select)
            {
                case 0:
                    return 1;
                case 1:
                    return 2;
                case 2:
                    return 3;
                case 3:
                    return 4;
                default:
                    return 3;
            }
        }
        //left digits selection from byte value
        public static int SelectionfromLeftDigits(byte _value)
        {
            // Counts 1 to 4 give indices 0 to 3; any other count gives index 2, which maps back to
            // 3 digits.
            switch (_value)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return 2;
                case 4:
                    return 3;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Index and digit count are equal for 0 to 4; any other index gives 2.
        /// </summary>
        public static byte RightDigitsfromSelection(int _select)
        {
            switch (_select)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 3;
                case 4:
                    return 4;
                default:
                    return 2;
            }
        }
        public static int SelectionfromRigthDigits(byte _value)
        {
            // Reverse of RightDigitsfromSelection, 0-4. Unknown values give index 2.
            switch (_value)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 3;
                case 4:
                    return 4;
                default:
                    return 2;
            }
        }
        //digits separator
        public static string DecSeparatorfromSelection(int _select)
        {
            // 0 gives a dot, 1 a comma, and anything else a dot.
            switch (_select)
            {
                case 0:
                    return ".";
                case 1:
                    return ",";
                default:
                    return ".";
            }
        }
        //slection in the combobox for decimal separator
        public static int SelectionfromSeparator(string _sep)
        {
            // Compares exact strings, so any text other than a single dot or comma gives index 0.
            switch (_sep)
            {
                case ".":
                    return 0;
                case ",":
                    return 1;
                default:
                    return 0;
            }
        }

        //dataset format type 
        public static DataSetType DatasetFormatfromSelection(int _select)
        {
            // Unknown indices give NDEF_MSS_Type (index 1), while the reverse maps an undefined
            // enum value to index 0, so such a value does not round-trip.
            switch (_select)
            {
                case 0:
                    return DataSetType.NDEF_Text_Plain;
                case 1:
                    return DataSetType.NDEF_MSS_Type;
                case 2:
                    return DataSetType.RAW;
                default:
                    return DataSetType.NDEF_MSS_Type;
            }
        }
        //get the DataSetFormat type from Selection
        public static int SelectionfromDataSetFormat(DataSetType _sep)
        {
            switch (_sep)
            {
                case DataSetType.NDEF_Text_Plain:
                    return 0;
                case DataSetType.NDEF_MSS_Type:
                    return 1;
                case DataSetType.RAW:
                    return 2;
                default:
                    return 0;
            }
        }


        //get the count measure fromt he selection box
        public static byte CountMeasurefromSelection(int _select)
        {
            // Index 0 means one measurement, so selection 7 gives 8. The byte cast keeps the low 8
            // bits, so 255 gives 0.
            return (byte)(_select + 1);
        }

        //get the selection in the corresponding count meassure
        public static int SelectionfromMeasureCount(byte _sep)
        {
            // Reverse of the above: 8 gives 7, and a stored 0 gives -1.
            return _sep - 1;
        }

        //get mode from selection combo
        public static int GetModeSelection(MeasureMode _mode)
        {
            // Single is index 0 and Average index 1, matching ModeFromSelection.
            switch (_mode)
            {
                case MeasureMode.Single:
                    return 0;
                case MeasureMode.Average:
                    return 1;
                default:
                    return 0;
            }
        }
        public static MeasureMode ModeFromSelection(int _select)
        {
            switch (_select)
            {
                case 0:
                    return MeasureMode.Single;
                case 1:
                    return MeasureMode.Average;
                default:
                    return MeasureMode.Single;
            }
        }

        //Get the selection from the language encoding 
        public static int LanguageSelection(byte[] _lang)
        {
            // Decodes the bytes as ASCII and compares them with exact lowercase two-letter codes;
            // any other text, including a code with extra bytes, gives 0.
            switch (ASCII.FromByteArray(_lang))
            {
                case "en":
                    return 0;
                case "de":
                    return 1;
                case "fr":
                    return 2;
                case "nl":
                    return 3;
                case "uk":
                    return 4;
                case "es":
                    return 5;
                default:
                    return 0;
            }
        }
        //get selection of sensor message type
        public static int GetMessTypeSelection(SensorMessType _mode)
        {
            // Single is index 0 and Average8 index 1; MessTypeFromSelection is the reverse.
            switch (_mode)
            {
                case SensorMessType.Single:
                    return 0;
                case SensorMessType.Average8:
                    return 1;
                default:
                    return 0;
            }
        }
        //sensor message type
        public static SensorMessType MessTypeFromSelection(int _select)
        {
            switch (_select)
            {
                case 0:
                    return SensorMessType.Single;
                case 1:
                    return SensorMessType.Average8;
                default:
                    return SensorMessType.Single;
            }
        }
    }
}
