using System;
using System.Runtime.InteropServices;

namespace DanteUi.Helper
{
    public class DataPackHelper
    {
        /// <summary>
        /// Marshals the leading bytes of data into a structure of the given type. Throws when data
        /// is shorter than the structure.
        /// </summary>
        public static object ToStruct(byte[] data, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (size > data.Length)
            {
                throw new ArgumentException(string.Format("{0} needs {1} bytes, got {2}", type.Name, size, data.Length));
            }
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(data, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, type);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
