/*
 * Defines an internal measurement contract whose members take channel and type names as strings,
 * plus enums naming measurement kinds, statistics and math operations, where members without
 * explicit values count up from the previous one.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace FenvoDex.MeasurementLib
{
    #region Measurement

    internal interface IMeasurementLib
    {
        void Measure(string Channel, string MeasType, string StatType);
        /// <summary>
        /// Unlike the overload taking a statistic, this one returns its results as a string array.
        /// </summary>
        string[] Measure(string Channel, string MeasType);
        void AssignChannel(string Channel);
    }

    public enum MeasurementType
    {
        Voltage = 0,
        Frequency,
        DataRate
    }

    public enum StatType
    {
        Max = 0,
        Min,
        Mean,
        StdDev,
        Variance
    }

    #endregion

    #region Math

    public enum MathType
    {
        Butterworth2,
        LowPassFilter,
        HighPassFilter,
        BandPassFilter,
        FFT,
        Minus,
        Add,
        Multiply,
        Divide
    }

    #endregion
}
