/*
 * Fixed-size callback message laid out without padding for native interop: two 16-bit fields, then
 * 32-byte and 1000-byte arrays, 1036 bytes in all.
 */
using System;
using System.Runtime.InteropServices;

namespace DanteDll
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PoeDevMsg
    {
        public UInt16 Size;    
        public UInt16 StType;   
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] DevName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
        public byte[] Data;

        /// <summary>
        /// Zeroes the fields in place; both arrays must already be allocated.
        /// </summary>
        public void clear()
        {
            Size = 0;
            StType = 0;
            for (int i = 0; i < DevName.Length; i++)
            {
                DevName [i] = 0;
            }
            for (int i = 0; i < Data.Length; i++)
            {
                Data[i] = 0;
            }
        }
    };
}
