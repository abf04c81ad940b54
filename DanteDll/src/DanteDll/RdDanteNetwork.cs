/*
 * Declares a packed block of network settings, with a second reboot_-prefixed set, for marshaling
 * to and from unmanaged memory.
 */
using System;
using System.Runtime.InteropServices;

namespace DanteDll
{
    /// <summary>
    /// Pack = 1 removes all padding, so the unmanaged size is the plain field sum: 114 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RdDanteNetwork
    {
        public uint IsReboot;
        public ushort Flags;
        public uint LinkSpeed;
        /// <summary>
        /// Marshaled inline as six bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] Mac;
        public uint IP;
        public uint netmask;
        public uint dns;
        public uint gateway;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] DomainName;
        public ushort reboot_flags;
        public uint reboot_ip;
        public uint reboot_netmask;
        public uint reboot_dns;
        public uint reboot_gateway;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] RebootDomainName;
    }
}
