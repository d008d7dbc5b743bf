/*
 * A WPF user control that shows and edits the unit and digit format of up to four measured
 * quantities (humidity, pressure, temperature and voltage), depending on the sensor product code.
 * Each quantity has its own grid. The configuring constructor first stores the product code.
 * AddUnits then fills the unit lists and shows the grids that the magnitude byte enables. After
 * that, UpdateParam selects the units and digit counts stored in a ConfigProfile. Selection-change
 * handlers redraw a sample reading for the edited quantity with the chosen decimal separator. The
 * Get_ methods read the selections back as unit code bytes and format bytes, whose high nibble
 * holds the left digit count and low nibble the right one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using TELID200_Configuration_Tool.Configurations;
using TELID200_Configuration_Tool.HelperFunctions;

namespace TELID200_Configuration_Tool.HelperControls
{
    /// <summary>
    /// Interaction logic for AppParamControl.xaml
    /// </summary>
    public partial class AppParamControl : UserControl
    {
        #region Attributes

        /// <summary>
        /// Type of sensor
        /// </summary>
        private string TELIDType;
        
        /// <summary>
        /// Separator for output format view
        /// </summary>
        public string DecSeparator
        {
            get => m_separator;
            set
            {
                m_separator = value;
                // All four quantity rows show the same separator label, so one assignment updates
                // them together. The Format...OutputChanged methods also split their sample text
                // on the first character of this value.
                Label_SepratorTemp.Content = Label_SeparatorHum.Content = Label_SepratorPress.Content = Label_SepratorVolt.Content = m_separator;
            }
        }
        
        /// <summary>
        /// Wrapped Parameter DecSeparator of the user control <see cref="DecSeparator"/>
        /// </summary>
        private string m_separator;

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public AppParamControl()
        {
            // InitializeComponent must run first so the named grids and combo boxes exist. Every
            // grid then starts collapsed, and only AddUnits makes any of them visible.
            InitializeComponent();
            HumParamGrid.Visibility = PressParamGrid.Visibility = TempParamGrid.Visibility = VoltParamGrid.Visibility = System.Windows.Visibility.Collapsed;

            // erase selected grouping
            ComboBox_HumUnit.SelectedIndex = -1;
            ComboBox_PressUnit.SelectedIndex = -1;
            ComboBox_TempUnit.SelectedIndex = -1;
            ComboBox_VoltUnit.SelectedIndex = -1;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_config">Configuration</param>
        /// <param name="_type">TELID Type</param>
        public AppParamControl(ConfigProfile _config, string _type) : this()
        {
            // TELIDType is set before AddUnits and UpdateParam because both switch on it. AddUnits
            // must run before UpdateParam so the lists hold items to select and, for unlisted
            // product codes, so the visibility checks in UpdateParam see the grids AddUnits
            // showed.
            TELIDType = _type;
            // Going through the property rather than the field also writes the separator into the
            // four labels.
            DecSeparator = _config.DigitsSeparator;
            AddUnits(_config.MeasureMagnitude);
            UpdateParam(_config);
        }

        /// <summary>
        /// Update the param with the configuration given
        /// </summary>
        /// <param name="config"><see cref="ConfigProfile"/></param>
        private void UpdateParam(ConfigProfile config)
        {
            // The product code decides which Unit_param slot feeds which quantity. For example,
            // 243m reads pressure from slot 1 and temperature from slot 2, while 29Xm reads
            // humidity, pressure and temperature from slots 1, 2 and 3.
            switch (TELIDType)
            {
                case TELIDProductCodes.TELID_200m:
                case TELIDProductCodes.TELID_21Xm:
                    ComboBox_TempUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param1.units);
                    // decformat packs two counts into one byte: the high nibble is the left digit
                    // count and the low nibble the right one. So 0x32 yields 3 and 2, and
                    // ParamFunctions turns each count into a position in its digit combo box.
                    ComboBox_TempLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param1.decformat & 0xF0) >> 4));
                    ComboBox_TempRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param1.decformat & 0x0F));
                    break;
                case TELIDProductCodes.TELID_243m:
                    // Pressure comes first here and temperature second, matching the bit order
                    // AddUnits uses for 243m.
                    ComboBox_PressUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param1.units);
                    ComboBox_PressLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param1.decformat & 0xF0) >> 4));
                    ComboBox_PressRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param1.decformat & 0x0F));
                    ComboBox_TempUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param2.units);
                    ComboBox_TempLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param2.decformat & 0xF0) >> 4));
                    ComboBox_TempRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param2.decformat & 0x0F));
                    break;
                case TELIDProductCodes.TELID_25Xm:
                    ComboBox_VoltUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param1.units);
                    ComboBox_VoltLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param1.decformat & 0xF0) >> 4));
                    ComboBox_VoltRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param1.decformat & 0x0F));
                    break;
                case TELIDProductCodes.TELID_26Xm:
                    // 26Xm uses slot 1 for voltage and slot 2 for temperature, the same pairing as
                    // its bits 0 and 1 in AddUnits.
                    ComboBox_VoltUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param1.units);
                    ComboBox_VoltLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param1.decformat & 0xF0) >> 4));
                    ComboBox_VoltRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param1.decformat & 0x0F));
                    ComboBox_TempUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param2.units);
                    ComboBox_TempLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param2.decformat & 0xF0) >> 4));
                    ComboBox_TempRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param2.decformat & 0x0F));
                    break;
                case TELIDProductCodes.TELID_29Xm:
                    ComboBox_HumUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param1.units);
                    ComboBox_HumLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param1.decformat & 0xF0) >> 4));
                    ComboBox_HumRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param1.decformat & 0x0F));
                    ComboBox_PressUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param2.units);
                    ComboBox_PressLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param2.decformat & 0xF0) >> 4));
                    ComboBox_PressRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param2.decformat & 0x0F));
                    ComboBox_TempUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param3.units);
                    ComboBox_TempLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param3.decformat & 0xF0) >> 4));
                    ComboBox_TempRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param3.decformat & 0x0F));
                    break;
                default:
                    // For any other product code, slots 1 to 4 map to humidity, pressure,
                    // temperature and voltage. A slot is applied only when it is present and
                    // AddUnits made its grid visible. The non-short-circuit & evaluates both
                    // sides, which is harmless because the right side does not touch config.
                    if (config.Unit_param1 != null & HumParamGrid.Visibility == System.Windows.Visibility.Visible)
                    {
                        ComboBox_HumUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param1.units);
                        ComboBox_HumLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param1.decformat & 0xF0) >> 4));
                        ComboBox_HumRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param1.decformat & 0x0F));
                    }
                    if (config.Unit_param2 != null & PressParamGrid.Visibility == System.Windows.Visibility.Visible)
                    {
                        ComboBox_PressUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param2.units);
                        ComboBox_PressLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param2.decformat & 0xF0) >> 4));
                        ComboBox_PressRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param2.decformat & 0x0F));
                    }
                    if (config.Unit_param3 != null & TempParamGrid.Visibility == System.Windows.Visibility.Visible)
                    {
                        ComboBox_TempUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param3.units);
                        ComboBox_TempLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param3.decformat & 0xF0) >> 4));
                        ComboBox_TempRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param3.decformat & 0x0F));
                    }
                    if (config.Unit_param4 != null & VoltParamGrid.Visibility == System.Windows.Visibility.Visible)
                    {
                        ComboBox_VoltUnit.SelectedIndex = GetSelectedUnitIndex((Units)config.Unit_param4.units);
                        ComboBox_VoltLeftDigits.SelectedIndex = ParamFunctions.SelectionfromLeftDigits((byte)((config.Unit_param4.decformat & 0xF0) >> 4));
                        ComboBox_VoltRightDigits.SelectedIndex = ParamFunctions.SelectionfromRigthDigits((byte)(config.Unit_param4.decformat & 0x0F));
                    }
                    break;
            }
        }

        /// <summary>
        /// Retrieve the index of the selected item in the param view related to the unit given.
        /// </summary>
        /// <param name="_unit">A <see cref="Units"/></param>
        /// <returns>The index of the selected item in the param view</returns>
        private int GetSelectedUnitIndex(Units _unit)
        {
            // Returns the position of the unit inside its own combo box, matching the order in
            // which AddUnits adds the names. Because of that, temperature, humidity, pressure,
            // force and voltage codes each restart at 0. Press_Pa and any unlisted code map to 0.
            switch (_unit)
            {
                case Units.Temp_Celcius: return 0;
                case Units.Temp_Fahrenheit: return 1;
                case Units.HumidityRel: return 0;
                case Units.HumidityGround: return 1;
                case Units.Press_bar: return 0;
                case Units.Press_mbar: return 1;
                case Units.Press_psi: return 2;
                case Units.Press_MPa: return 3;
                case Units.Press_KPa: return 4;
                case Units.Press_HPa: return 5;
                case Units.Press_Pa: return 0;
                case Units.Force_N: return 0;
                case Units.Force_kN: return 1;
                case Units.Volt_V: return 0;
                case Units.Volt_mV: return 1;
                case Units.Volt_uV: return 2;
                case Units.Volt_nV: return 3;
                default: return 0;
            }
        }

        /// <summary>
        /// Populate the combo boxes of HUmidity, temperature, pressure & voltage/ampere with each unit possible value
        /// Except if the magnitude byte is equal to ZERO
        /// </summary>
        /// <param name="_measConfig">Magnitude byte</param>
        private void AddUnits(byte _measConfig)
        {
            try
            {
                // All four lists are cleared first, so a zero magnitude byte returns with every
                // unit list empty and every grid left collapsed as the default constructor set it.
                ComboBox_HumUnit.Items.Clear();
                ComboBox_TempUnit.Items.Clear();
                ComboBox_PressUnit.Items.Clear();
                ComboBox_VoltUnit.Items.Clear();

                if (_measConfig == 0) return;

                // Each bit of the magnitude byte enables one quantity, and what a bit means
                // depends on the product code. Example for 29Xm or any unlisted code with 0b101:
                // bit 0 shows humidity, bit 1 is clear so pressure stays hidden, and bit 2 shows
                // temperature.
                switch (TELIDType)
                {
                    // For 200m and 21Xm any nonzero byte shows temperature; the individual bits
                    // are not inspected.
                    case TELIDProductCodes.TELID_200m:
                    case TELIDProductCodes.TELID_21Xm:
                        ComboBox_TempUnit.Items.Add(UnitsNames.TempCelcius);
                        ComboBox_TempUnit.Items.Add(UnitsNames.TempFahrenheit);
                        TempParamGrid.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case TELIDProductCodes.TELID_243m:
                        // For 243m, bit 0 enables pressure and bit 1 enables temperature. Setting
                        // only bit 1 (0b10) leaves the pressure list empty and its grid collapsed.
                        if ((_measConfig & 0b01) == 0b01)
                        {
                            // The order of these names fixes the positions used by
                            // GetSelectedUnitIndex and Get_PressUnitConfiguration: bar 0, mbar 1,
                            // psi 2, MPa 3, KPa 4, HPa 5.
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_bar);
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_mbar);
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_psi);
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_MPa);
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_KPa);
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_HPa);
                            PressParamGrid.Visibility = System.Windows.Visibility.Visible;
                        }
                        if (((_measConfig & 0b10) >> 1) == 0b01)
                        {
                            ComboBox_TempUnit.Items.Add(UnitsNames.TempCelcius);
                            ComboBox_TempUnit.Items.Add(UnitsNames.TempFahrenheit);
                            TempParamGrid.Visibility = System.Windows.Visibility.Visible;
                        }
                        break;
                    case TELIDProductCodes.TELID_25Xm:
                        // Only bit 0 matters for 25Xm; it enables the voltage row, and higher bits
                        // are ignored.
                        if ((_measConfig & 0b01) == 0b01)
                        {
                            // The order V, mV, uV, nV gives positions 0 to 3, which
                            // GetSelectedUnitIndex and Get_VoltUnitConfiguration rely on.
                            ComboBox_VoltUnit.Items.Add(UnitsNames.Volt_V);
                            ComboBox_VoltUnit.Items.Add(UnitsNames.Volt_mV);
                            ComboBox_VoltUnit.Items.Add(UnitsNames.Volt_uV);
                            ComboBox_VoltUnit.Items.Add(UnitsNames.Volt_nV);
                            VoltParamGrid.Visibility = System.Windows.Visibility.Visible;
                        }
                        break;
                    case TELIDProductCodes.TELID_26Xm:
                        if ((_measConfig & 0b01) == 0b01)
                        {
                            ComboBox_VoltUnit.Items.Add(UnitsNames.Volt_V);
                            ComboBox_VoltUnit.Items.Add(UnitsNames.Volt_mV);
                            ComboBox_VoltUnit.Items.Add(UnitsNames.Volt_uV);
                            ComboBox_VoltUnit.Items.Add(UnitsNames.Volt_nV);
                            VoltParamGrid.Visibility = System.Windows.Visibility.Visible;
                        }
                        if (((_measConfig & 0b10) >> 1) == 0b01)
                        {
                            ComboBox_TempUnit.Items.Add(UnitsNames.TempCelcius);
                            ComboBox_TempUnit.Items.Add(UnitsNames.TempFahrenheit);
                            TempParamGrid.Visibility = System.Windows.Visibility.Visible;
                        }
                        break;
                    // 29Xm shares the default branch, so an unlisted product code is treated as a
                    // three-bit humidity, pressure and temperature sensor.
                    case TELIDProductCodes.TELID_29Xm:
                    default:
                        if ((_measConfig & 0b001) == 0b001)
                        {
                            ComboBox_HumUnit.Items.Add(UnitsNames.HumRelative);
                            ComboBox_HumUnit.Items.Add(UnitsNames.HumGround);
                            HumParamGrid.Visibility = System.Windows.Visibility.Visible;
                        }
                        if (((_measConfig & 0b010) >> 1) == 0b01)
                        {
                            // Here the grid is made visible before the list is filled, the reverse
                            // of the other branches; both happen before AddUnits returns, so
                            // UpdateParam sees the same end state.
                            PressParamGrid.Visibility = System.Windows.Visibility.Visible;
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_bar);
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_mbar);
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_psi);
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_MPa);
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_KPa);
                            ComboBox_PressUnit.Items.Add(UnitsNames.Press_HPa);
                        }
                        if (((_measConfig & 0b100) >> 2) == 0b01)
                        {
                            TempParamGrid.Visibility = System.Windows.Visibility.Visible;
                            ComboBox_TempUnit.Items.Add(UnitsNames.TempCelcius);
                            ComboBox_TempUnit.Items.Add(UnitsNames.TempFahrenheit);
                        }
                        break;
                }
            }
            catch { }
        }

        #endregion

        #region Control function

        /// <summary>
        /// Update output view of temperature
        /// </summary>
        private void FormatTempOutputChanged()
        {
            // Returns early when the temperature row is hidden, so edits to an unused row produce
            // no preview.
            if (TempParamGrid.Visibility != System.Windows.Visibility.Visible) { return; }
            // A fixed sample reading is formatted with the chosen digits to preview how output
            // will look.
            double displayVal = 24.5;
            string unitOut = "";
            // The left and right digit counts become runs of '0' placeholders in a custom numeric
            // format. With 3 left and 1 right digits, the pattern is {0:000.0} followed by the
            // unit text, and 24.5 formats as 024.5 using the current culture's separator.
            if (ParamFunctions.LeftDigitsfromSelection(ComboBox_TempLeftDigits.SelectedIndex) > 0)
            {
                for (int i = 0; i < ParamFunctions.LeftDigitsfromSelection(ComboBox_TempLeftDigits.SelectedIndex); i++)
                {
                    unitOut += "0";
                }
            }
            string postdot = "";
            if (ParamFunctions.RightDigitsfromSelection(ComboBox_TempRightDigits.SelectedIndex) > 0)
            {
                for (int i = 0; i < ParamFunctions.RightDigitsfromSelection(ComboBox_TempRightDigits.SelectedIndex); i++)
                {
                    postdot += "0";
                }
            }
            // SelectedItem is null when no unit is selected, which throws here. The
            // selection-changed handler catches the exception, so the preview keeps its previous
            // text.
            unitOut = "{0:" + unitOut + "." + postdot + "} " + ComboBox_TempUnit.SelectedItem.ToString();

            // When the separator is not a dot, the formatted text is split on it directly. When it
            // is a dot, any comma the culture produced is first turned into a dot. In both cases,
            // element 0 holds the integer part and element 1 the decimal digits with the unit.
            string[] expectedResult = (DecSeparator != ".") ? string.Format(unitOut, displayVal).Split(DecSeparator.ToCharArray()[0]) : string.Format(unitOut, displayVal).Replace(",", DecSeparator).Split(DecSeparator.ToCharArray()[0]);
            if (expectedResult.Count() > 1)
            {
                // Zeros in the integer part become spaces, so 024 shows as a space followed by 24.
                // The sample 24 has no zero of its own, so only padding zeros are blanked. The
                // chosen separator is put back between the two parts.
                TextBox_TresultTemp.Text = expectedResult[0].Replace('0', ' ') + DecSeparator + expectedResult[1];
            }
            else
            {
                // When the text holds no separator character, the whole string is shown with its
                // zeros blanked.
                TextBox_TresultTemp.Text = expectedResult[0].Replace('0', ' ');
            }
        }
        
        /// <summary>
        /// Update output view of humidity
        /// </summary>
        private void FormatHumOutputChanged()
        {
            // Returns early when the humidity row is hidden, like the temperature preview.
            if (HumParamGrid.Visibility != System.Windows.Visibility.Visible) { return; }
            double displayVal = 45.5;
            string Numberstring = "";
            string unitOut = "";
            if (ParamFunctions.LeftDigitsfromSelection(ComboBox_HumLeftDigits.SelectedIndex) > 0)
            {
                for (int i = 0; i < ParamFunctions.LeftDigitsfromSelection(ComboBox_HumLeftDigits.SelectedIndex); i++)
                {
                    unitOut += "0";
                }
            }
            string postdot = "";
            if (ParamFunctions.RightDigitsfromSelection(ComboBox_HumRightDigits.SelectedIndex) > 0)
            {
                for (int i = 0; i < ParamFunctions.RightDigitsfromSelection(ComboBox_HumRightDigits.SelectedIndex); i++)
                {
                    postdot += "0";
                }
            }
            // Humidity always shows a fixed percent sign instead of the selected unit text, so
            // this preview does not read the humidity unit's SelectedItem.
            Numberstring = "{0:" + unitOut + "." + postdot + "} %";
            // Same splitting as the temperature preview: element 0 is the integer part, element 1
            // the decimals and the percent sign.
            string[] expectedResult = (DecSeparator != ".") ? string.Format(Numberstring, displayVal).Split(DecSeparator.ToCharArray()[0]) : string.Format(Numberstring, displayVal).Replace(",", DecSeparator).Split(DecSeparator.ToCharArray()[0]);
            if (expectedResult.Count() > 1)
            {
                // The sample 45 has no zero, so only padding zeros turn into spaces; with 3 left
                // digits, 045 becomes a space followed by 45.
                TextBox_TresultHum.Text = expectedResult[0].Replace('0', ' ') + DecSeparator + expectedResult[1];
            }
            else
            {
                TextBox_TresultHum.Text = expectedResult[0].Replace('0', ' ');
            }
        }
        
        /// <summary>
        /// Update output view of pressure
        /// </summary>
        private void FormatPressOutputChanged()
        {
            // Returns early when the pressure row is hidden.
            if (PressParamGrid.Visibility != System.Windows.Visibility.Visible) { return; }
            // The sample 955.5 has no zero in its integer part, so the replacement below blanks
            // only padding zeros; with 4 left digits, 0955 becomes a space followed by 955.
            double displayVal = 955.5;
            string unitOut = "";
            if (ParamFunctions.LeftDigitsfromSelection(ComboBox_PressLeftDigits.SelectedIndex) > 0)
            {
                for (int i = 0; i < ParamFunctions.LeftDigitsfromSelection(ComboBox_PressLeftDigits.SelectedIndex); i++)
                {
                    unitOut += "0";
                }
            }
            string postdot = "";
            if (ParamFunctions.RightDigitsfromSelection(ComboBox_PressRightDigits.SelectedIndex) > 0)
            {
                for (int i = 0; i < ParamFunctions.RightDigitsfromSelection(ComboBox_PressRightDigits.SelectedIndex); i++)
                {
                    postdot += "0";
                }
            }
            // The unit text comes from the pressure list, so a null selection throws here and is
            // caught by the handler.
            unitOut = "{0:" + unitOut + "." + postdot + "} " + ComboBox_PressUnit.SelectedItem.ToString();
            string[] expectedResult = (DecSeparator != ".") ? string.Format(unitOut, displayVal).Split(DecSeparator.ToCharArray()[0]) : string.Format(unitOut, displayVal).Replace(",", DecSeparator).Split(DecSeparator.ToCharArray()[0]);
            if (expectedResult.Count() > 1)
            {
                TextBox_TresultPress.Text = expectedResult[0].Replace('0', ' ') + DecSeparator + expectedResult[1];
            }
            else
            {
                TextBox_TresultPress.Text = expectedResult[0].Replace('0', ' ');
            }
        }
        
        /// <summary>
        /// Update output view of voltage/ampere
        /// </summary>
        private void FormatVoltOutputChanged()
        {
            // The sample 300.5 has zeros inside its integer part, so this method trims only
            // leading zeros and pads back to the original width. With 4 left digits, 0300 becomes
            // 300 and then a space followed by 300, whereas replacing every zero would blank the
            // zeros of 300 too.
            double displayVal = 300.5;
            string unitOut = "";
            if (ParamFunctions.LeftDigitsfromSelection(ComboBox_VoltLeftDigits.SelectedIndex) > 0)
            {
                for (int i = 0; i < ParamFunctions.LeftDigitsfromSelection(ComboBox_VoltLeftDigits.SelectedIndex); i++)
                {
                    unitOut += "0";
                }
            }
            string postdot = "";
            if (ParamFunctions.RightDigitsfromSelection(ComboBox_VoltRightDigits.SelectedIndex) > 0)
            {
                for (int i = 0; i < ParamFunctions.RightDigitsfromSelection(ComboBox_VoltRightDigits.SelectedIndex); i++)
                {
                    postdot += "0";
                }
            }
            unitOut = "{0:" + unitOut + "." + postdot + "} " + ComboBox_VoltUnit.SelectedItem.ToString();
            string[] expectedResult = (DecSeparator != ".") ? string.Format(unitOut, displayVal).Split(DecSeparator.ToCharArray()[0]) : string.Format(unitOut, displayVal).Replace(",", DecSeparator).Split(DecSeparator.ToCharArray()[0]);
            if (expectedResult.Count() > 1)
            {
                // PadLeft uses the untrimmed length, so the integer part keeps the width set by
                // the left digit count.
                TextBox_TresultVolt.Text = expectedResult[0].TrimStart('0').PadLeft(expectedResult[0].Length) + DecSeparator + expectedResult[1];
            }
            else
            {
                TextBox_TresultVolt.Text = expectedResult[0].TrimStart('0').PadLeft(expectedResult[0].Length);
            }
        }

        /// <summary>
        /// Call <see cref="FormatTempOutputChanged"/> to update output when there is a selection change in the param view
        /// </summary>
        private void AppParameterTemp_SelChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any exception from formatting, such as a missing unit selection or a null separator,
            // is swallowed, so an incomplete row leaves the preview unchanged.
            try
            {
                FormatTempOutputChanged();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Call <see cref="FormatHumOutputChanged"/> to update output when there is a selection change in the param view
        /// </summary>
        private void AppParameterHum_SelChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Exceptions from the humidity preview are swallowed the same way.
                FormatHumOutputChanged();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Call <see cref="FormatPressOutputChanged"/> to update output when there is a selection change in the param view
        /// </summary>
        private void AppParameterPress_SelChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Exceptions from the pressure preview are swallowed the same way.
                FormatPressOutputChanged();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Call <see cref="FormatVoltOutputChanged"/> to update output when there is a selection change in the param view
        /// </summary>
        private void AppParameterVolt_SelChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Exceptions from the voltage preview are swallowed the same way.
                FormatVoltOutputChanged();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Return a <see cref="MeasureParam"/> object containing the measure parameters for the temperature.<br/>
        /// based on the selection made by the user
        /// </summary>
        /// <returns>An object <see cref="MeasureParam"/>, empty if no unit is selected</returns>
        public MeasureParam Get_TempUnitConfiguration()
        {
            List<byte> temp = new List<byte>();
            // An unselected unit returns an empty MeasureParam before any digit text is read.
            if (ComboBox_TempUnit.SelectedIndex == -1) { return new MeasureParam(); }
            if (ComboBox_TempUnit.SelectedIndex != -1)
            {
                // The first byte is the unit code for the selected position. Any other index falls
                // back to the first code.
                switch (ComboBox_TempUnit.SelectedIndex)
                {
                    case 0:
                        temp.Add((byte)Units.Temp_Celcius);
                        break;
                    case 1:
                        temp.Add((byte)Units.Temp_Fahrenheit);
                        break;
                    default:
                        temp.Add((byte)Units.Temp_Celcius);
                        break;
                }
            }
            // format byte
            string formatval = $"{ComboBox_TempLeftDigits.Text}{ComboBox_TempRightDigits.Text}";
            // The left and right digit texts are joined and passed to HEXString.ToByte. With texts
            // 3 and 2 the string is 32, which read as hex is 0x32, the same nibble layout
            // UpdateParam decodes from decformat.
            temp.Add(microsensys.DevTools.Converter.HEXString.ToByte(formatval));

            // The list holds two bytes, unit code first and format byte second.
            return new MeasureParam(temp);
        }

        /// <summary>
        /// Return a <see cref="MeasureParam"/> object containing the measure parameters for the humidity.<br/>
        /// based on the selection made by the user
        /// </summary>
        /// <returns>An object <see cref="MeasureParam"/>, empty if no unit is selected</returns>
        public MeasureParam Get_HumUnitConfiguration()
        {
            List<byte> temp = new List<byte>();
            // No selection returns an empty MeasureParam, as in the temperature getter.
            if (ComboBox_HumUnit.SelectedIndex == -1) { return new MeasureParam(); }
            // Any other index falls back to position 0.
            switch (ComboBox_HumUnit.SelectedIndex)
            {
                case 0:
                    temp.Add((byte)Units.HumidityRel);
                    break;
                case 1:
                    temp.Add((byte)Units.HumidityGround);
                    break;
                default:
                    temp.Add((byte)Units.HumidityRel);
                    break;
            }
            // format byte
            string formatval = $"{ComboBox_HumLeftDigits.Text}{ComboBox_HumRightDigits.Text}";
            // The format byte is built the same way as for temperature, from the humidity digit
            // texts.
            temp.Add(microsensys.DevTools.Converter.HEXString.ToByte(formatval));
            return new MeasureParam(temp);
        }

        /// <summary>
        /// Return a <see cref="MeasureParam"/> object containing the measure parameters for the pressure.<br/>
        /// based on the selection made by the user
        /// </summary>
        /// <returns>An object <see cref="MeasureParam"/>, empty if no unit is selected</returns>
        public MeasureParam Get_PressUnitConfiguration()
        {
            List<byte> temp = new List<byte>();
            // No selection returns an empty MeasureParam.
            if (ComboBox_PressUnit.SelectedIndex == -1) { return new MeasureParam(); }
            // Positions 0 to 5 follow the order bar, mbar, psi, MPa, KPa, HPa set in AddUnits.
            switch (ComboBox_PressUnit.SelectedIndex)
            {
                case 0:
                    temp.Add((byte)Units.Press_bar);
                    break;
                case 1:
                    temp.Add((byte)Units.Press_mbar);
                    break;
                case 2:
                    temp.Add((byte)Units.Press_psi);
                    break;
                case 3:
                    temp.Add((byte)Units.Press_MPa);
                    break;
                case 4:
                    temp.Add((byte)Units.Press_KPa);
                    break;
                case 5:
                    temp.Add((byte)Units.Press_HPa);
                    break;
                default:
                    temp.Add((byte)Units.Press_bar);
                    break;
            }
            // format byte
            string formatval = $"{ComboBox_PressLeftDigits.Text}{ComboBox_PressRightDigits.Text}";
            // The format byte comes from the pressure digit texts, joined and read as hex.
            temp.Add(microsensys.DevTools.Converter.HEXString.ToByte(formatval));
            return new MeasureParam(temp);
        }

        /// <summary>
        /// Return a <see cref="MeasureParam"/> object containing the measure parameters for the voltage/ampere.<br/>
        /// based on the selection made by the user
        /// </summary>
        /// <returns>An object <see cref="MeasureParam"/>, empty if no unit is selected</returns>
        public MeasureParam Get_VoltUnitConfiguration()
        {
            List<byte> temp = new List<byte>();
            // No selection returns an empty MeasureParam.
            if (ComboBox_VoltUnit.SelectedIndex == -1) { return new MeasureParam(); }
            // Positions 0 to 3 follow the order V, mV, uV, nV set in AddUnits.
            switch (ComboBox_VoltUnit.SelectedIndex)
            {
                case 0:
                    temp.Add((byte)Units.Volt_V);
                    break;
                case 1:
                    temp.Add((byte)Units.Volt_mV);
                    break;
                case 2:
                    temp.Add((byte)Units.Volt_uV);
                    break;
                case 3:
                    temp.Add((byte)Units.Volt_nV);
                    break;
                default:
                    // Unlike the other getters, an unexpected position falls back to mV rather
                    // than to position 0, which is V.
                    temp.Add((byte)Units.Volt_mV);
                    break;
            }
            // format byte
            string formatval = $"{ComboBox_VoltLeftDigits.Text}{ComboBox_VoltRightDigits.Text}";
            temp.Add(microsensys.DevTools.Converter.HEXString.ToByte(formatval));
            return new MeasureParam(temp);
        }

        /// <summary>
        /// Return a <see cref="MeasureParam"/> object containing the measure parameters for the force.<br/>
        /// based on the selection made by the user
        /// </summary>
        /// <returns>An object <see cref="MeasureParam"/>, empty if no unit is selected</returns>
        public MeasureParam Get_ForceUnitConfiguration()
        {
            List<byte> temp = new List<byte>();
            // Reads the voltage row's selection and digit texts. Positions 0 and 1 give N and kN,
            // matching the indices GetSelectedUnitIndex returns for the force codes.
            if (ComboBox_VoltUnit.SelectedIndex == -1) { return new MeasureParam(); }
            switch (ComboBox_VoltUnit.SelectedIndex)
            {
                case 0:
                    temp.Add((byte)Units.Force_N);
                    break;
                case 1:
                    temp.Add((byte)Units.Force_kN);
                    break;
                default:
                    temp.Add((byte)Units.Force_N);
                    break;
            }
            // format byte
            string formatval = $"{ComboBox_VoltLeftDigits.Text}{ComboBox_VoltRightDigits.Text}";
            temp.Add(microsensys.DevTools.Converter.HEXString.ToByte(formatval));
            return new MeasureParam(temp);
        }

        /// <summary>
        /// Return a byte array containing all profile units (humidity, temperature & pressure) unconstructed
        /// </summary>
        /// <returns>A byte array</returns>
        public byte[] Get_UnitsConfigBytes()
        {
            // Builds seven bytes in a fixed order: the humidity, pressure and temperature unit
            // codes, a reading control byte, then the humidity, pressure and temperature format
            // bytes. No voltage or force data is included.
            List<byte> temp = new List<byte>();
            //humidity
            switch (ComboBox_HumUnit.SelectedIndex)
            {
                case 0:
                    temp.Add((byte)Units.HumidityRel);
                    break;
                case 1:
                    temp.Add((byte)Units.HumidityGround);
                    break;
                default:
                    temp.Add((byte)Units.HumidityRel);
                    break;
            }
            //pressure
            switch (ComboBox_PressUnit.SelectedIndex)
            {
                case 0:
                    temp.Add((byte)Units.Press_bar);
                    break;
                case 1:
                    temp.Add((byte)Units.Press_mbar);
                    break;
                case 2:
                    temp.Add((byte)Units.Press_psi);
                    break;
                case 3:
                    temp.Add((byte)Units.Press_MPa);
                    break;
                case 4:
                    temp.Add((byte)Units.Press_KPa);
                    break;
                case 5:
                    temp.Add((byte)Units.Press_HPa);
                    break;
                default:
                    temp.Add((byte)Units.Press_bar);
                    break;
            }
            //temperature
            switch (ComboBox_TempUnit.SelectedIndex)
            {
                case 0:
                    temp.Add((byte)Units.Temp_Celcius);
                    break;
                case 1:
                    temp.Add((byte)Units.Temp_Fahrenheit);
                    break;
                default:
                    temp.Add((byte)Units.Temp_Celcius);
                    break;
            }
            //Reading control (always data valid byte)
            temp.Add(0b0000_0001);
            // Format bytes follow the same order as the unit codes, and each joins the left and
            // right digit texts as the single-quantity getters do. This happens even for rows that
            // AddUnits left hidden.
            string formatval = $"{ComboBox_HumLeftDigits.Text}{ComboBox_HumRightDigits.Text}";
            temp.Add(microsensys.DevTools.Converter.HEXString.ToByte(formatval));
            formatval = $"{ComboBox_PressLeftDigits.Text}{ComboBox_PressRightDigits.Text}";
            temp.Add(microsensys.DevTools.Converter.HEXString.ToByte(formatval));
            formatval = $"{ComboBox_TempLeftDigits.Text}{ComboBox_TempRightDigits.Text}";
            temp.Add(microsensys.DevTools.Converter.HEXString.ToByte(formatval));
            // The returned array always has seven bytes: three unit codes, one control byte and
            // three format bytes.
            return temp.ToArray();
        }

        #endregion
    }
}
