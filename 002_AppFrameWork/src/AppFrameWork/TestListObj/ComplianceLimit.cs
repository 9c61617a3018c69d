/*
 * Formats a test compliance limit for display, turning its stored limit strings into a relation
 * such as "<= 5.0000 uV". ToString drives the work. It calls GetAdjustedValue to rescale the
 * relevant limit values and GetPrecision to pick the matching metric prefix. Both helpers make the
 * same choice of values and scale, so the numbers and the prefix always agree. GetLimits returns
 * the raw, unscaled limit text instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AppFrameWork.TestListObj
{
    public class ComplianceLimit
    {
        /// <summary>
        /// Limits are held as strings and are parsed only when formatted. LimitType decides which
        /// of UpperLimit, LowerLimit and EqualLimit is read.
        /// </summary>
        public string LimitDescription = "N/A";
        public LimitType LimitType { get; set; }
        public string UpperLimit = "0";
        public string LowerLimit = "0";
        public string EqualLimit = "0";
        public string Unit { get; set; }
        public string Precision { get; set; }
        public bool ReportTrueFalse = false;

        /// <summary>
        /// Copies the type, the three limits, unit, precision and flag into a new instance;
        /// LimitDescription is not assigned and stays "N/A".
        /// </summary>
        public ComplianceLimit Clone()
        {
            ComplianceLimit oLimit = new ComplianceLimit();
            oLimit.LimitType = this.LimitType;
            oLimit.UpperLimit = UpperLimit;
            oLimit.LowerLimit = LowerLimit;
            oLimit.EqualLimit = EqualLimit;
            oLimit.Unit = Unit;
            oLimit.Precision = Precision;
            oLimit.ReportTrueFalse = ReportTrueFalse;
            return oLimit;
        }

        /// <summary>
        /// Returns the relevant limit text exactly as stored, with no parsing or scaling. A type
        /// not listed gives an empty string.
        /// </summary>
        public string GetLimits()
        {
            string Output = "";
            switch (LimitType)
            {
                case LimitType.Equal:
                    Output = EqualLimit;
                    break;
                case LimitType.GreaterThan:
                    Output = LowerLimit;
                    break;
                case LimitType.LessThan:
                    Output = UpperLimit;
                    break;
                case LimitType.Range:
                    // Range ends are joined lower first, e.g. lower "1" and upper "5" give "1,5".
                    Output = LowerLimit + "," + UpperLimit;
                    break;
                case LimitType.GreaterThanEqual:
                    Output = LowerLimit;
                    break;
                case LimitType.LessThanEqual:
                    Output = UpperLimit;
                    break;
                case LimitType.RangeEqual:
                    Output = LowerLimit + "," + UpperLimit;
                    break;
                case LimitType.TrueFalse:
                    Output = "True/False";
                    break;
                default:
                    break;
            }
            return Output;
        }

        /// <summary>
        /// Returns the relevant limits as "F4" strings, divided by a common power of a thousand. It
        /// returns null for TrueFalse, and also after showing a message box when parsing fails.
        /// </summary>
        public List<string> GetAdjustedValue()
        {
            try
            {
                List<string> parameter = new List<string>();

                switch (LimitType)
                {
                    case LimitType.Equal:
                        parameter.Add(EqualLimit);
                        break;
                    case LimitType.GreaterThan:
                        parameter.Add(LowerLimit);
                        break;
                    case LimitType.LessThan:
                        parameter.Add(UpperLimit);
                        break;
                    case LimitType.Range:
                        // Ranges put the upper limit at index 0 and the lower at index 1; ToString
                        // depends on this order.
                        parameter.Add(UpperLimit);
                        parameter.Add(LowerLimit);
                        break;
                    case LimitType.GreaterThanEqual:
                        parameter.Add(LowerLimit); break;
                    case LimitType.LessThanEqual:
                        parameter.Add(UpperLimit); break;
                    case LimitType.RangeEqual:
                        parameter.Add(UpperLimit);
                        parameter.Add(LowerLimit);
                        break;
                    case LimitType.TrueFalse:
                        // Returns null without a message box; ToString checks for TrueFalse before
                        // treating null as an error.
                        return null;
                    default:
                        break;
                }


                // Only the first value sets the scale, so both ends of a range share one prefix.
                // For a type not listed, the list is empty and this index throws into the catch.
                double val = double.Parse(parameter[0]);
                List<double> Val = new List<double> { 0.001, 0.000001, 0.000000001, 0.000000000001 };
                List<string> Var = new List<string> { "m", "u", "n", "p" };
                // Values within 1e-36 of zero are left unscaled, and an exact zero prints as "0"
                // rather than "0.0000".
                if (val > -1e-36 && val < 1e-36)
                {
                    List<string> param = new List<string>();
                    for (int i = 0; i < parameter.Count; i++)
                    {
                        param.Add(double.Parse(parameter[i]) == 0 ? "0" : double.Parse(parameter[i]).ToString("F4"));
                    }
                    return param;
                }
                // Values of at least 0.001 in magnitude keep their units, e.g. "2.5" gives
                // "2.5000".
                if (Math.Abs(val) >= 0.001)
                {
                    List<string> param = new List<string>();
                    for (int i = 0; i < parameter.Count; i++)
                    {
                        param.Add(double.Parse(parameter[i]).ToString("F4"));
                    }
                    return param;
                }
                // Picks the first scale that leaves a nonzero integer part. For example, 4.7e-6
                // gives 0.0047 at 1e-3, which truncates to 0, then 4.7 at 1e-6, so the result is
                // "4.7000".
                for (int i = 0; i < Val.Count; i++)
                {
                    double tempVal = val / Val[i];
                    if ((int)Math.Abs(tempVal) > 0)
                    {
                        List<string> param = new List<string>();
                        for (int ii = 0; ii < parameter.Count; ii++)
                        {
                            param.Add((double.Parse(parameter[ii]) / Val[i]).ToString("F4"));
                        }
                        return param;
                    }
                }
                // Values below 1e-12 are still given in units of 1e-12, e.g. 5e-14 gives "0.0500".
                int index = Val.Count - 1;
                {
                    List<string> param = new List<string>();
                    for (int i = 0; i < parameter.Count; i++)
                    {
                        param.Add((double.Parse(parameter[i]) / Val[index]).ToString("F4"));
                    }
                    return param;
                }
            }
            catch (Exception)
            {
                // Reached on a parse error or an empty limit list; callers then receive null.
                MessageBox.Show("Error in precision conversion");
            }
            return null;
        }

        /// <summary>
        /// Returns the metric prefix for the scale GetAdjustedValue would choose: empty for
        /// TrueFalse, zero or magnitudes of at least 0.001, otherwise "m", "u", "n" or "p".
        /// </summary>
        public string GetPrecision()
        {
            try
            {
                List<string> parameter = new List<string>();
                switch (LimitType)
                {
                    case LimitType.Equal:
                        parameter.Add(EqualLimit);
                        break;
                    case LimitType.GreaterThan:
                        parameter.Add(LowerLimit);
                        break;
                    case LimitType.LessThan:
                        parameter.Add(UpperLimit);
                        break;
                    case LimitType.Range:
                        parameter.Add(UpperLimit);
                        parameter.Add(LowerLimit);
                        break;
                    case LimitType.GreaterThanEqual:
                        parameter.Add(LowerLimit); break;
                    case LimitType.LessThanEqual:
                        parameter.Add(UpperLimit); break;
                    case LimitType.RangeEqual:
                        parameter.Add(UpperLimit); parameter.Add(LowerLimit);
                        break;
                    case LimitType.TrueFalse:
                        return "";
                    default:
                        break;

                }


                // These checks repeat those in GetAdjustedValue step for step, so the prefix
                // matches the divided numbers.
                double val = double.Parse(parameter[0]);
                List<double> Val = new List<double> { 0.001, 0.000001, 0.000000001, 0.000000000001 };
                List<string> Var = new List<string> { "m", "u", "n", "p" };
                if (val > -1e-36 && val < 1e-36)
                {
                    return "";
                }
                if (Math.Abs(val) >= 0.001)
                {
                    return "";
                }
                for (int i = 0; i < Val.Count; i++)
                {
                    double tempVal = val / Val[i];
                    if ((int)Math.Abs(tempVal) > 0)
                    {
                        return Var[i];
                    }
                }

                // Anything smaller than 1e-12 falls back to "p", matching the pico fallback in
                // GetAdjustedValue.
                return Var[Var.Count - 1];


            }
            catch (Exception)
            {
                MessageBox.Show("Error in precision conversion");
            }
            // Only the first value is parsed here, so a bad second range value does not reach this
            // point.
            return "Error";

        }

        /// <summary>
        /// Builds the display text from the operator, the scaled values and the prefix followed by
        /// Unit, or "True/False" for that type. GetAdjustedValue is called again for each value
        /// used.
        /// </summary>
        public override string ToString()
        {
            string Output = "";
            // A failed conversion shows its message box once here and returns "Error" before any
            // indexing. A type not listed in the switch also ends here.
            if (LimitType.TrueFalse != LimitType && this.GetAdjustedValue() == null)
            {
                return "Error";
            }
            switch (LimitType)
            {
                case LimitType.Equal:
                    Output += "= " + this.GetAdjustedValue()[0];
                    break;
                case LimitType.GreaterThan:
                    Output += "> " + this.GetAdjustedValue()[0];
                    break;
                case LimitType.LessThan:
                    Output += "< " + this.GetAdjustedValue()[0];
                    break;
                case LimitType.Range:
                    // Lower then upper, using the list order; e.g. lower "0.000001" and upper
                    // "0.000005" give "1.0000< X < 5.0000".
                    Output += this.GetAdjustedValue()[1] + "< X < " + this.GetAdjustedValue()[0];
                    break;
                case LimitType.GreaterThanEqual:
                    Output += ">= " + this.GetAdjustedValue()[0];
                    break;
                case LimitType.LessThanEqual:
                    Output += "<= " + this.GetAdjustedValue()[0];
                    break;
                case LimitType.RangeEqual:
                    Output += this.GetAdjustedValue()[1] + "<= X <= " + this.GetAdjustedValue()[0];
                    break;
                case LimitType.TrueFalse:
                    Output = "True/False";
                    break;
                default:
                    break;
            }
            // TrueFalse limits get no prefix or unit.
            if (LimitType.TrueFalse == LimitType)
            {
                return Output;
            }
            string Adjusted = this.GetPrecision();
            // For example, LessThanEqual with upper "0.000005" and Unit "V" gives "<= 5.0000 uV".
            return Output + " " + Adjusted + Unit;
        }
    }

}
