/*
 * Enumerations shared by the core. None of the members has an explicit value, so each one numbers
 * from 0 in declared order. TBQ_Type is byte-sized, and its first five members match FilterType_e.
 * GainType has no members.
 */
namespace Tiger.bas.Core
{
    public enum SmartErrorType
    {
        None,
        File,
        Device,
        Network
    }

    public enum SmartLogLevel
    {
        Debug,
        Info,
        Warn,
        Error
    }

    /// <summary>
    /// Biquad filter kinds of a filter section.
    /// </summary>
    public enum TBQ_Type : byte
    {
        bqEQ,
        bqLowShelf,
        bqHighShelf,
        bqVariableQ1,
        bqVariableQ2,
        bqAllpass1st,
        bqAllpass2nd
    }

    public enum GainType
    {
    }

    public enum GenType
    {
        None,
        Sine,
        PinkNoise,
        WhiteNoise
    }

    public enum InputType
    {
        Mic,
        Line
    }
}
