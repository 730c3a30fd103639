/*
 * Converts between structs and byte arrays through a temporary block of unmanaged memory. The
 * block is sized by Marshal.SizeOf and freed in a finally block, even when marshaling throws.
 */
using System;
using System.Runtime.InteropServices;

namespace DeviceUI.SDK
{
    /// <summary>
    /// Moves the daemon's Pack = 1 structs to and from the byte buffers that DaemonApi.dll reads
    /// and fills.
    /// </summary>
    public class kmp_SDK
    {
        /// <summary>
        /// With Pack = 1 there is no padding: 2 bytes of wSize plus 32 bytes of name make 34 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_DATA_HEAD
        {
            public ushort wSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] chName;
        }

        /// <summary>The marshaled bytes of the struct; fields left null go as zeros.</summary>
        public static byte[] StructToBytes(object structure)
        {
            int size = Marshal.SizeOf(structure);
            byte[] bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                // AllocHGlobal memory starts uninitialized. Copying the zeroed array in first
                // means any byte StructureToPtr doesn't write reads back as zero.
                Marshal.Copy(bytes, 0, ptr, size);
                // fDeleteOld is false because the block is new and holds no earlier structure to
                // free.
                Marshal.StructureToPtr(structure, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        public static object ByteToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                // No more than the struct's size is copied, so a longer buffer is cut at the
                // struct's end.
                Marshal.Copy(bytes, 0, ptr, Math.Min(size, bytes.Length));
                return Marshal.PtrToStructure(ptr, type);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// Gives the marshaled size, the same length StructToBytes returns.
        /// </summary>
        public static int getSizeof(object structure)
        {
            return Marshal.SizeOf(structure);
        }
    }
}
