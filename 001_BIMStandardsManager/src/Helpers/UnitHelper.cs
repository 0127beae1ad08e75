/*
 * Converts and formats measurements between the internal units the code assumes and the metric or
 * imperial units shown to users: feet, square feet, cubic feet, radians, and Kelvin for
 * temperature. It also fills WinForms combo boxes with the unit choices. UnitInfo describes one
 * selectable unit and converts values to and from internal units through UnitHelper.Converter.
 * UnitDisplayValue pairs a UnitInfo with a display name from EnumDisplayHelper so that a ComboBox
 * can bind to it. The display-unit getters, the Parser methods and the combo-box default all read
 * the current model through SessionManager, so a model must be loaded before they are called.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System.Windows.Forms;
using System.Collections;

namespace BIMStandardsManager.Helpers
{
    /// <summary>
    /// A static class to help convert length from metric to imperial, vice versa 
    /// </summary>
    public static class UnitHelper
    {
        /// <summary>
        /// Reads the display unit that the current model's Units use for length; the angle and area
        /// getters below do the same for their unit types.
        /// </summary>
        public static DisplayUnitType GetCurrentLengthDisplayUnit()
        {
            FormatOptions fo = SessionManager.GetInstance().CurrentModel.GetRevitDoc().GetUnits().GetFormatOptions(UnitType.UT_Length);
            return fo.DisplayUnits;
        }

        public static DisplayUnitType GetCurrentAngleDisplayUnit()
        {
            FormatOptions fo = SessionManager.GetInstance().CurrentModel.GetRevitDoc().GetUnits().GetFormatOptions(UnitType.UT_Angle);
            return fo.DisplayUnits;
        }

        public static DisplayUnitType GetCurrentAreaDisplayUnit()
        {
            FormatOptions fo = SessionManager.GetInstance().CurrentModel.GetRevitDoc().GetUnits().GetFormatOptions(UnitType.UT_Area);
            return fo.DisplayUnits;
        }

        public static class Converter
        {
            #region Converter Constants

            /// <summary>
            /// Feet in one meter, which is 1 / 0.3048; the area and volume conversions square and
            /// cube this factor.
            /// </summary>
            private const double FeetPerMeter = 3.2808398950131235;

            #endregion

            public static double ConvertToMetersFromFeet(double feet)
            {
                return feet / FeetPerMeter;
            }

            public static double ConvertToFeetFromMeters(double meters)
            {
                return meters * FeetPerMeter;
            }

            public static double ConvertToFeetFromInch(double inches)
            {
                // Twelve inches make a foot, so 18 inches gives 1.5 feet.
                return inches / 12;
            }

            public static double ConvertToFeetFromCM(double centimeters)
            {
                // The factor is FeetPerMeter / 100, so 250 cm gives about 8.2021 feet.
                return centimeters * 0.03280839895013123;
            }

            public static double ConvertToCMFromFeet(double feet)
            {
                // Converts to meters and then scales by 100: 1 foot gives 0.3048 m, which is 30.48
                // cm.
                return (feet / FeetPerMeter) * 100.00;
            }

            public static double ConvertToINFromFeet(double feet)
            {
                return feet * 12;
            }

            /// <summary>
            /// Converts from degrees to radians.
            /// </summary>
            public static double ConvertToRadianFromDegree(double degree)
            {
                return degree * Math.PI / 180;
            }

            /// <summary>
            /// Converts from radians to degrees.
            /// </summary>
            public static double ConvertToDegreeFromRadian(double radians)
            {
                return radians * 180 / Math.PI;
            }

            public static double ConvertToSqMetersFromSqFeet(double area)
            {
                // Area scales by the square of the linear factor: 1 square meter is about 10.7639
                // square feet, so 100 sq ft gives about 9.2903 sq m.
                return area / (FeetPerMeter * FeetPerMeter);
            }

            public static double ConvertToSqFeetFromSqMeters(double area)
            {
                return area * (FeetPerMeter * FeetPerMeter);
            }

            public static double ConvertToCbFeetFromCbMeters(double volume)
            {
                // Volume scales by the cube of the linear factor: 1 cubic meter is about 35.3147
                // cubic feet.
                return volume * FeetPerMeter * FeetPerMeter *
                    FeetPerMeter;
            }

            /// <summary>
            /// Gives the same result as ConvertToRadianFromDegree; for example 90 degrees becomes
            /// PI/2.
            /// </summary>
            public static double ConvertToRadianFromDegrees(double degrees)
            {
                return Math.PI / 180.0 * degrees;
            }

            public static double ConvertToCelsiusFromFahrenheit(double Tf)
            {
                // 212 °F gives 5/9 × 180 = 100 °C; writing 5.0 / 9.0 keeps the division in
                // doubles, so the factor does not truncate to 0 as integer division would.
                return (5.0 / 9.0) * (Tf - 32.0);
            }

            public static double ConvertToFahrenheitFromCelsius(double Tc)
            {
                // Inverse of the Celsius conversion: 100 °C gives 1.8 × 100 + 32 = 212 °F.
                return (9.0 / 5.0) * Tc + 32.0;
            }
        }

        public static class Parser
        {
            /// <summary>
            /// Takes a length in internal feet and returns the rounded number, a space and a unit
            /// name. For a metric model the value is converted to meters, so 10 ft with 2 digits
            /// becomes 3.05 followed by the meters display name; otherwise it stays in decimal
            /// feet.
            /// </summary>
            public static string ParseDistance(double dist, int fractionalDigits)
            {
                double d = dist;
                string unitStr = EnumDisplayHelper.Instance.FindDisplayName(DisplayUnitType.DUT_DECIMAL_FEET);


                if (SessionManager.GetInstance().CurrentModel.IsMetricUnits())
                {
                    d = UnitHelper.Converter.ConvertToMetersFromFeet(dist);
                    unitStr = EnumDisplayHelper.Instance.FindDisplayName(DisplayUnitType.DUT_METERS);
                }

                // Math.Round defaults to round-half-to-even, so 2.125 with 2 digits gives 2.12;
                // the number is then concatenated using current-culture formatting.
                d = Math.Round(d, fractionalDigits);
                return d + " " + unitStr;
            }

            /// <summary>
            /// Same pattern for area given in square feet: metric models get square meters, so 100
            /// sq ft with 1 digit gives 9.3 and the square meters name.
            /// </summary>
            public static string ParseArea(double area, int fractionalDigits)
            {
                double d = area;
                string unitStr = EnumDisplayHelper.Instance.FindDisplayName(DisplayUnitType.DUT_SQUARE_FEET);

                if (SessionManager.GetInstance().CurrentModel.IsMetricUnits())
                {
                    d = UnitHelper.Converter.ConvertToSqMetersFromSqFeet(area);
                    unitStr = EnumDisplayHelper.Instance.FindDisplayName(DisplayUnitType.DUT_SQUARE_METERS);
                }

                d = Math.Round(d, fractionalDigits);
                return d + " " + unitStr;
            }


            /// <summary>
            /// Angles are converted from internal radians to degrees whatever the unit system:
            /// 1.5708 with 1 digit gives 90.
            /// </summary>
            public static string ParseAngle(double angle, int fractionalDigits)
            {
                double d = UnitHelper.Converter.ConvertToDegreeFromRadian(angle);
                d = Math.Round(d, fractionalDigits);
                return d + " " + EnumDisplayHelper.Instance.FindDisplayName(DisplayUnitType.DUT_DECIMAL_DEGREES);
            }
        }

        public static class UnitAndComboBoxConnector
        {
            /// <summary>
            /// Binds the list through UnitDisplayValue's DisplayName and Value properties, then
            /// selects index 0 for a metric document and index 1 otherwise. This relies on the list
            /// holding the metric unit first and the imperial unit second. The list itself is
            /// returned unchanged.
            /// </summary>
            private static ArrayList BindAndSetIndex(ComboBox comUnit, ArrayList unitList)
            {
                comUnit.DisplayMember = "DisplayName";
                comUnit.ValueMember = "Value";
                comUnit.DataSource = unitList;

                if (SessionManager.GetInstance().CurrentModel.GetRevitDoc().DisplayUnitSystem == DisplayUnit.METRIC)
                {
                    comUnit.SelectedIndex = 0;
                }
                else
                {
                    comUnit.SelectedIndex = 1;
                }
                return unitList;
            }

            /// <summary>
            /// Builds the list as the overload below does, then replaces the document-based
            /// default: isMetric selects index 0, and false selects index 1.
            /// </summary>
            public static void InitializeUnitComboBox(ComboBox comUnit, UnitType unitType, bool isMetric)
            {
                InitializeUnitComboBox(comUnit, unitType);
                comUnit.SelectedIndex = isMetric ? 0 : 1;
            }

            /// <summary>
            /// DropDownList stops typing, so only the listed units can be chosen. Each two-entry
            /// list is built metric first and imperial second, as BindAndSetIndex expects. Unit
            /// types other than the five handled here leave the combo box without a data source.
            /// </summary>
            public static void InitializeUnitComboBox(ComboBox comUnit, UnitType unitType)
            {
                comUnit.DropDownStyle = ComboBoxStyle.DropDownList;
                if (unitType == UnitType.UT_Length)
                {
                    ArrayList lengthUnits = new ArrayList();

                    /// Add 'Meters' unit to dropdown
                    lengthUnits.Add(new UnitDisplayValue(UnitInfo.CreateMetersUnitInfo()));

                    /// Add 'Decimal Feet' unit to dropdown
                    lengthUnits.Add(new UnitDisplayValue(UnitInfo.CreateDecimalFeetUnitInfo()));

                    BindAndSetIndex(comUnit, lengthUnits);
                }
                else if (unitType == UnitType.UT_Area)
                {
                    ArrayList areaUnits = new ArrayList();

                    /// Add 'Square Meters' unit to dropdown
                    areaUnits.Add(new UnitDisplayValue(UnitInfo.CreateSqMetersUnitInfo()));

                    /// Add 'Square Decimal Feet' unit to dropdown
                    areaUnits.Add(new UnitDisplayValue(UnitInfo.CreateSqDecimalFeetUnitInfo()));

                    BindAndSetIndex(comUnit, areaUnits);
                }
                else if (unitType == UnitType.UT_Volume)
                {
                    ArrayList volumeUnits = new ArrayList();

                    /// Add 'Cubic Meters' unit to dropdown
                    volumeUnits.Add(new UnitDisplayValue(UnitInfo.CreateCbMetersUnitInfo()));

                    /// Add 'Cubic Decimal Feet' unit to dropdown
                    volumeUnits.Add(new UnitDisplayValue(UnitInfo.CreateCbDecimalFeetUnitInfo()));

                    BindAndSetIndex(comUnit, volumeUnits);
                }
                else if (unitType == UnitType.UT_Angle)
                {
                    // Angle has only decimal degrees, so BindAndSetIndex is bypassed; its imperial
                    // index 1 would not exist in a one-entry list.
                    ArrayList angleUnits = new ArrayList();

                    /// Add 'Decimal Degrees' unit to dropdown
                    angleUnits.Add(new UnitDisplayValue(UnitInfo.CreateDecimalDegrees()));

                    comUnit.DisplayMember = "DisplayName";
                    comUnit.ValueMember = "Value";
                    comUnit.DataSource = angleUnits;

                    comUnit.SelectedIndex = 0;
                }
                else if (unitType == UnitType.UT_HVAC_Temperature)
                {
                    ArrayList temperatureUnits = new ArrayList();

                    /// Add 'Celsius' unit to dropdown
                    temperatureUnits.Add(new UnitDisplayValue(UnitInfo.CreateCelsius()));

                    /// Add 'Fahrenheit' unit to dropdown
                    temperatureUnits.Add(new UnitDisplayValue(UnitInfo.CreateFahrenheit()));

                    BindAndSetIndex(comUnit, temperatureUnits);
                }
            }
        }
    }

    /// <summary>
    /// Describes one selectable unit and converts values between that unit and the internal units
    /// the code assumes: feet, square feet, cubic feet, radians and Kelvin.
    /// </summary>
    public class UnitInfo
    {
        /// <summary>
        /// Type and Unit drive the conversion methods below; System and Group are only stored and
        /// returned by their properties.
        /// </summary>
        private DisplayUnit system;
        private UnitGroup group;
        private UnitType type;
        private DisplayUnitType unit;

        public UnitInfo()
        {
        }

        public UnitInfo(DisplayUnit du, UnitGroup ug, UnitType ut, DisplayUnitType dut)
        {
            system = du;
            group = ug;
            type = ut;
            unit = dut;
        }

        public DisplayUnit System
        {
            get { return system; }
            set { system = value; }
        }

        public UnitGroup Group
        {
            get { return group; }
            set { group = value; }
        }

        public UnitType Type
        {
            get { return type; }
            set { type = value; }
        }

        public DisplayUnitType Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        /// <summary>
        /// True exactly for the five unit types the combo-box code builds lists for: length, area,
        /// volume, angle and HVAC temperature.
        /// </summary>
        public static bool IsUnitTypeSupported(UnitType ut)
        {
            if (ut == UnitType.UT_Length || ut == UnitType.UT_Area || ut == UnitType.UT_Volume ||
                ut == UnitType.UT_Angle ||
                ut == UnitType.UT_HVAC_Temperature)
                return true;
            else
                return false;
        }

        /// <summary>
        /// ParameterType counterpart of IsUnitTypeSupported; it accepts length, area, volume, HVAC
        /// temperature and angle.
        /// </summary>
        public static bool IsParameterTypeSupported(ParameterType pt)
        {
            if (pt == ParameterType.Length || pt == ParameterType.Area || pt == ParameterType.Volume ||
                pt == ParameterType.HVACTemperature || 
                pt == ParameterType.Angle)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Create Meters Unit
        /// </summary>
        public static UnitInfo CreateMetersUnitInfo()
        {
            return new UnitInfo(Autodesk.Revit.DB.DisplayUnit.METRIC, Autodesk.Revit.DB.UnitGroup.UG_Length,
                Autodesk.Revit.DB.UnitType.UT_Length,
                Autodesk.Revit.DB.DisplayUnitType.DUT_METERS);
        }

        /// <summary>
        /// Create Decimal Feet Unit
        /// </summary>
        public static UnitInfo CreateDecimalFeetUnitInfo()
        {
            return new UnitInfo(Autodesk.Revit.DB.DisplayUnit.IMPERIAL, Autodesk.Revit.DB.UnitGroup.UG_Length,
                Autodesk.Revit.DB.UnitType.UT_Length,
                Autodesk.Revit.DB.DisplayUnitType.DUT_DECIMAL_FEET);
        }

        /// <summary>
        /// Create Square Meters Unit
        /// </summary>
        public static UnitInfo CreateSqMetersUnitInfo()
        {
            return new UnitInfo(Autodesk.Revit.DB.DisplayUnit.METRIC, Autodesk.Revit.DB.UnitGroup.UG_Length,
                Autodesk.Revit.DB.UnitType.UT_Area,
                Autodesk.Revit.DB.DisplayUnitType.DUT_SQUARE_METERS);
        }

        /// <summary>
        /// Create Square Decimal Feet Unit
        /// </summary>
        public static UnitInfo CreateSqDecimalFeetUnitInfo()
        {
            return new UnitInfo(Autodesk.Revit.DB.DisplayUnit.IMPERIAL, Autodesk.Revit.DB.UnitGroup.UG_Length,
                Autodesk.Revit.DB.UnitType.UT_Area,
                Autodesk.Revit.DB.DisplayUnitType.DUT_SQUARE_FEET);
        }

        /// <summary>
        /// Create Cubic Meters Unit
        /// </summary>
        public static UnitInfo CreateCbMetersUnitInfo()
        {
            return new UnitInfo(Autodesk.Revit.DB.DisplayUnit.METRIC, Autodesk.Revit.DB.UnitGroup.UG_Length,
                Autodesk.Revit.DB.UnitType.UT_Volume,
                Autodesk.Revit.DB.DisplayUnitType.DUT_CUBIC_METERS);
        }

        /// <summary>
        /// Create Cubic Decimal Feet Unit
        /// </summary>
        public static UnitInfo CreateCbDecimalFeetUnitInfo()
        {
            return new UnitInfo(Autodesk.Revit.DB.DisplayUnit.IMPERIAL, Autodesk.Revit.DB.UnitGroup.UG_Length,
                Autodesk.Revit.DB.UnitType.UT_Volume,
                Autodesk.Revit.DB.DisplayUnitType.DUT_CUBIC_FEET);
        }

        /// <summary>
        /// Create Decimal Degrees Unit
        /// </summary>
        public static UnitInfo CreateDecimalDegrees()
        {
            return new UnitInfo(Autodesk.Revit.DB.DisplayUnit.METRIC, Autodesk.Revit.DB.UnitGroup.UG_Angle,
                Autodesk.Revit.DB.UnitType.UT_Angle,
                Autodesk.Revit.DB.DisplayUnitType.DUT_DECIMAL_DEGREES);
        }

        /// <summary>
        /// Celsius is tagged METRIC and Fahrenheit IMPERIAL, in the same way as the meter and foot
        /// units above.
        /// </summary>
        public static UnitInfo CreateCelsius()
        {
            return new UnitInfo(Autodesk.Revit.DB.DisplayUnit.METRIC, Autodesk.Revit.DB.UnitGroup.UG_Angle,
                Autodesk.Revit.DB.UnitType.UT_HVAC_Temperature,
                Autodesk.Revit.DB.DisplayUnitType.DUT_CELSIUS);
        }

        public static UnitInfo CreateFahrenheit()
        {
            return new UnitInfo(Autodesk.Revit.DB.DisplayUnit.IMPERIAL, Autodesk.Revit.DB.UnitGroup.UG_Angle,
                Autodesk.Revit.DB.UnitType.UT_HVAC_Temperature,
                Autodesk.Revit.DB.DisplayUnitType.DUT_FAHRENHEIT);
        }

        /// <summary>
        /// Converts structure unit into Revit internal unit
        /// </summary>
        /// <param name="value">Value in current unit type</param>
        /// <returns></returns>
        public double ConvertToRevitInternalUnit(double value)
        {
            // Dispatches on Type and then on Unit. An unrecognized length unit is treated as feet
            // and returned unchanged, and unmatched area, volume and angle units fall through to
            // the final return unchanged. For example, 2 m becomes about 6.5617 ft and 90 degrees
            // becomes about 1.5708 rad.
            switch (this.Type)
            {
                case UnitType.UT_Length:
                    switch (this.Unit)
                    {
                        case DisplayUnitType.DUT_METERS:
                            return UnitHelper.Converter.ConvertToFeetFromMeters(value);
                        case DisplayUnitType.DUT_DECIMAL_FEET:
                        default:
                            return value;
                    }
                case UnitType.UT_Area:
                    switch (this.Unit)
                    {
                        case DisplayUnitType.DUT_SQUARE_FEET:
                            return value;
                        case DisplayUnitType.DUT_SQUARE_METERS:
                            return UnitHelper.Converter.ConvertToSqFeetFromSqMeters(value);
                    }
                    break;
                case UnitType.UT_Volume:
                    switch (this.Unit)
                    {
                        case DisplayUnitType.DUT_CUBIC_FEET:
                            return value;
                        case DisplayUnitType.DUT_CUBIC_METERS:
                            return UnitHelper.Converter.ConvertToCbFeetFromCbMeters(value);
                    }
                    break;
                case UnitType.UT_Angle:
                    switch (this.Unit)
                    {
                        case DisplayUnitType.DUT_DECIMAL_DEGREES:
                            return UnitHelper.Converter.ConvertToRadianFromDegrees(value);
                    }
                    break;
                case UnitType.UT_HVAC_Temperature:
                    switch (this.Unit)
                    {
                        case DisplayUnitType.DUT_FAHRENHEIT:
                            // Fahrenheit goes through Celsius to Kelvin: 68 °F gives 20 °C and
                            // then 293.15.
                            return UnitHelper.Converter.ConvertToCelsiusFromFahrenheit(value) + 273.15;
                    }
                    // Any other temperature unit is read as Celsius, so 20 gives 293.15.
                    return value + 273.15;
            }
            return value;
        }

        /// <summary>
        /// Temperature gets its own branch because a shift of 273.15 cannot be undone by division.
        /// Every other type converts by a pure scale factor, so the value is divided by what one
        /// unit converts to. For meters that factor is 3.2808, so 10 ft gives 3.048 m; for degrees
        /// it is π/180, so 1.5708 rad gives 90. Units that convert unchanged have a factor of 1.
        /// </summary>
        public double ConvertFromRevitInternalUnit(double value)
        {
            if (this.Type == UnitType.UT_HVAC_Temperature)
            {
                switch (this.Unit)
                {
                    case DisplayUnitType.DUT_FAHRENHEIT:
                        // Kelvin goes back to Celsius and then to Fahrenheit: 293.15 gives 20 °C
                        // and then 68 °F.
                        return UnitHelper.Converter.ConvertToFahrenheitFromCelsius(value - 273.15);
                }
                return value - 273.15;
            }
            else
            {
                return value / this.ConvertToRevitInternalUnit(1.0);
            }
        }
    }

    /// <summary>
    /// Item for a data-bound ComboBox: DisplayName is the text shown and Value carries the
    /// UnitInfo, matching the member names that the combo-box code sets.
    /// </summary>
    public class UnitDisplayValue
    {
        private string displayName;
        private UnitInfo value;

        public UnitDisplayValue()
        {
        }

        public UnitDisplayValue(UnitInfo ui)
        {
            this.value = ui;
            // Takes the shown name from EnumDisplayHelper for the unit's DisplayUnitType; the
            // two-argument constructor lets the caller choose the name instead.
            this.displayName = EnumDisplayHelper.Instance.FindDisplayName(ui.Unit);
        }

        public UnitDisplayValue(string name, UnitInfo ui)
        {
            this.displayName = name;
            this.value = ui;
        }

        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }

        public UnitInfo Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
