/*
 * Holds a byte count and a pointer to unmanaged bytes, and converts them to and from an 8-byte
 * unmanaged block holding the count at offset 0 and the pointer as a 32-bit value at offset 4. The
 * implicit operators let an instance and an IntPtr stand in for each other. Only the byte-array
 * constructor allocates data that the instance later frees.
 */
using System;
using System.Runtime.InteropServices;
using InTheHand.Runtime.InteropServices;

namespace InTheHand.PocketOutlook
{
    internal class CeBlob : IDisposable
    {
        public Int32 dwCount;
        public IntPtr lpByte;
        /// <summary>
        /// Set only by the byte-array constructor; Dispose frees lpByte only when this is true.
        /// </summary>
        private bool ownsData;

        public CeBlob()
        {
            this.dwCount = 0;
            this.lpByte = IntPtr.Zero;
        }

        public IntPtr ToHLocal()
        {
            // The caller receives this block; the instance keeps no reference to it.
            IntPtr lp = ComMarshal.AllocHGlobal(8);
            Marshal.WriteInt32(lp, this.dwCount);
            Marshal.WriteInt32(lp, 4, this.lpByte.ToInt32());
            return lp; 
        }

        public static CeBlob FromHLocal(IntPtr p)
        {
            CeBlob b = new CeBlob();
            b.dwCount = Marshal.ReadInt32(p, 0);
            b.lpByte = (IntPtr)Marshal.ReadInt32(p, 4);
            return b;
        }

        /// <summary>
        /// Every conversion allocates a new 8-byte block.
        /// </summary>
        public static implicit operator IntPtr(CeBlob b)
        {
            return b.ToHLocal();
        }

        /// <summary>
        /// The returned CeBlob does not own lpByte and never frees it; whoever made the data frees it.
        /// </summary>
        public static implicit operator CeBlob(IntPtr p)
        {
            return FromHLocal(p);
        }

        public CeBlob(byte[] byteArray)
        {
            this.dwCount = byteArray.Length;
            // For a 3-byte array this allocates 3 bytes and copies indexes 0 through 2.
            this.lpByte = ComMarshal.AllocHGlobal(this.dwCount);
            this.ownsData = true;
            for (int i = 0; i < this.dwCount; i++)
            {
                Marshal.WriteByte(this.lpByte, i, byteArray[i]);
            }
        }

        public byte[] Data
        {
            get
            {
                // When dwCount is 0, this returns an empty array without reading lpByte.
                byte[] data = new byte[this.dwCount];
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = Marshal.ReadByte(this.lpByte, i);
                }
                return data;
            }
        }

        public void Dispose()
        {
            if(this.ownsData && this.lpByte != IntPtr.Zero)
            {
                ComMarshal.FreeHGlobal(this.lpByte);
                // Zeroing the pointer makes a second call, such as the finalizer after an explicit
                // Dispose, do nothing.
                this.lpByte = IntPtr.Zero;
            }
        }

        ~CeBlob()
        {
            Dispose();
        }
    }
}
