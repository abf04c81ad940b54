/*
 * Declares the kinds of status a device can report, the rename result codes, and the fixed-size
 * structures that each status's data is read into. Every structure uses sequential layout with
 * Pack = 1 and fixed-length arrays. This makes Marshal.SizeOf give the exact byte count, so
 * Marshal.PtrToStructure can read a structure from the start of a byte buffer, as
 * DataPackHelper.ToStruct does.
 */
using System;
using System.Runtime.InteropServices;

namespace DanteDll
{
    /// <summary>
    /// The status a PoeDevMsg carries, in its StType.
    /// </summary>
    public enum QueryType : ushort
    {
        /// <summary>
        /// Interfaces is 1 and each following member is one more, so Clock is 7. QueryCmdType takes
        /// its values from these, and ControlMon_Query sends the value as an int.
        /// </summary>
        Interfaces = 1,
        Ifstats,
        Manf,
        Version,
        Encoding,
        Samplerate,
        Clock
    }

    public enum DanteDllErrorCode
    {
        /// <summary>
        /// ReNameSucess is 0 and ReNameError is 1.
        /// </summary>
        ReNameSucess = 0,
        ReNameError
    }

    /// <summary>
    /// The status structures travel in PoeDevMsg.Data, laid out like RdDanteNetwork with Pack = 1.
    /// Texts are UTF-8, padded with NULs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RdDanteInterface
    {
        /// <summary>
        /// The array always marshals room for two interfaces, whatever NumInterface holds.
        /// </summary>
        public ushort Mode;
        public ushort NumInterface;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public RdDanteNetwork[] DanteNetwork;
    }

    /// <summary>
    /// Utilisation in bytes per second.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DanteIfstat
    {
        /// <summary>
        /// Four uints make 16 bytes, so DanteIfstats, holding two of them, is 32 bytes.
        /// </summary>
        public uint TxUtil;
        public uint TxErrors;
        public uint RxUtil;
        public uint RxErrors;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DanteIfstats
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public DanteIfstat[] DtIfstats;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ManufacturerInfo
    {
        /// <summary>
        /// Five 32-byte texts make 160 bytes; ManufacturerMame is the first of them.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] ManufacturerMame;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] ModelName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] ModelVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] FirmwareVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] SoftwareVersion;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DanteVersion
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] DanteModelName;
    }

    /// <summary>
    /// The first AvailCount entries of rate are valid; CurrentValue is one of them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DanteEncoding
    {
        /// <summary>
        /// 4 + 4 + 8 × 4 gives 40 bytes; rate has room for at most eight values.
        /// </summary>
        public uint AvailCount;
        public uint CurrentValue;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public uint[] rate;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DanteSamplerate
    {
        /// <summary>
        /// Same layout and size as DanteEncoding, 40 bytes.
        /// </summary>
        public uint AvailCount;
        public uint CurrentValue;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public uint[] Samplerate;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DanteClockStatus
    {
        /// <summary>
        /// 4 + 32 + 32 gives 68 bytes.
        /// </summary>
        public uint ClockPreferred;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] State1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] State2;
    }
}
