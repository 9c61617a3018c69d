namespace FenvoDex
{
    // Enumerations of the offline waveform file (OfflineCapture, BRIVATRAWaveformFormat). The file
    // stores them as Int32; the code names the members but not their numbers, so the members
    // follow the order the code relies on and take their position as value.

    /// <summary>
    /// Header revision of an offline waveform file; later revisions compare greater (the readers
    /// test ranges with >=).
    /// </summary>
    public enum eSigRev
    {
        SIG_REV_F,
        SIG_REV_G,
        SIG_REV_H,
        SIG_REV_H_COMPRESS,
        SIG_REV_I,
        SIG_REV_J,
        SIG_REV_K
    }

    /// <summary>
    /// Kind of waveform record; the histogram and database kinds are read as Int32 points.
    /// </summary>
    public enum eWavType
    {
        DATABASE_WAV,
        VERT_HIST_WAV,
        HORZ_HIST_WAV
    }

    /// <summary>
    /// Unit of an axis, in the order of OfflineCapture.BaseUnitsString.
    /// </summary>
    public enum eBaseUnits
    {
        UNKNOWN_UNIT,
        VOLT,
        WATT,
        AMP,
        OHM,
        REFLECT_C,
        GAIN,
        DECIBEL,
        DEGREE,
        CONSTANT,
        LOGIC,
        SECOND,
        METER,
        INCH,
        HERTZ,
        PERCENT,
        RATIO,
        SAMPLE,
        WPOINT,
        DIVISION,
        DECIBELM,
        HOUR,
        HOUR2,
        WAVEFORM,
        HITS,
        BIT,
        FEET,
        INDUCTANCE,
        CAPACITANCE,
        MINUTE,
        TEMPERATURE,
        UNIT_INTERVAL
    }

    /// <summary>
    /// Acquisition sampling mode as stored in the file header; only kept, never compared.
    /// </summary>
    public enum eAcqSamplingMode
    {
    }
}
