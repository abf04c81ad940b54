/*
 * Filter and equalizer device structures, packed to one byte. Filter_Info3_t is the compact 7-byte
 * section (2 + 2 + 2 + 1 + 1), repeated inside ParamEqualizer2_t and AFC_t. FilterAtrr_t (10
 * bytes) and Filter_Info_t (12 bytes) are a wider form that holds Level and QValue as Int32.
 */
using System;
using System.Runtime.InteropServices;

namespace Tiger.bas.Core.Topo_S
{
    /// <summary>
    /// Device filter kinds, numbered as TBQ_Type; the device knows none past bqVariableQ2.
    /// </summary>
    public enum FilterType_e : byte
    {
        bqEQ,
        bqLowShelf,
        bqHighShelf,
        bqVariableQ1,
        bqVariableQ2
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FilterAtrr_t
    {
        public UInt16 Freq;
        public Int32 Level;
        public Int32 QValue;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Filter_Info_t
    {
        public FilterAtrr_t FilterAttr;
        public FilterType_e FType;
        public byte ByPass;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Filter_Info3_t
    {
        public UInt16 Freq;
        public Int16 Level;
        public UInt16 QValue;
        /// <summary>
        /// FType is a plain byte here rather than FilterType_e, so the field itself puts no limit
        /// on its value.
        /// </summary>
        public byte FType;
        public byte ByPass;
    }

    /// <summary>
    /// 31 filter sections, of which PEQSectionNum are in use.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ParamEqualizer2_t
    {
        public byte ByPassAll;
        public byte Type;
        /// <summary>
        /// PEQSectionNum counts the sections in use, but PEQFilter always marshals 31 of them, so
        /// the struct is 4 + 31 × 7 = 221 bytes whatever the count.
        /// </summary>
        public byte PEQSectionNum;
        public byte GEQBw;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public Filter_Info3_t[] PEQFilter;

        public ParamEqualizer2_t(int init)
            : this()
        {
            // PEQFilter must hold at least 31 elements before marshalling;
            // default(ParamEqualizer2_t) leaves it null.
            PEQFilter = new Filter_Info3_t[31];
        }
    }

    /// <summary>
    /// Feedback suppression with 16 notch filters, of which EQNum are in use.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AFC_t
    {
        public byte ByPass;
        public byte Ns;
        public Int16 Type;
        public Int16 threshold;
        public Int16 limiter;
        public Int16 Frep;
        public Int16 FftNum;
        /// <summary>
        /// 14 header bytes, then 16 × 7 = 112 for EQ: 126 bytes in all.
        /// </summary>
        public Int16 EQNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Filter_Info3_t[] EQ;

        /// <summary>
        /// new AFC_t() runs this parameterless constructor, but default(AFC_t), array elements and
        /// AFC_t fields of an enclosing struct skip it. In those cases EQ stays null.
        /// </summary>
        public AFC_t()
        {
            this = default(AFC_t);
            EQ = new Filter_Info3_t[16];
        }
    }
}
