using System;
using System.Runtime.InteropServices;

namespace SidebarStyler
{
    /// <summary>
    /// Wraps one native module handle. A loaded module is freed on Dispose or finalization,
    /// whichever comes first.
    /// </summary>
    class Library : IDisposable
    {
        private string m_strFileName;
        private IntPtr m_hModule;

        /// <summary>
        /// With fLoad false no handle is taken yet; FindResource and LoadResource then run against
        /// a zero handle until BeginUpdate replaces it.
        /// </summary>
        public Library(string strFileName, bool fLoad)
        {
            m_strFileName = strFileName;
            if (fLoad)
            {
                m_hModule = NativeMethods.LoadLibrary(strFileName);
                // LoadLibrary signals failure with a null handle, so the error is raised here
                // instead of surfacing later as an invalid handle.
                if (IntPtr.Zero == m_hModule)
                    NativeMethods.ThrowLastError();
            }
        }

        ~Library()
        {
            Free();
        }

        public void Dispose()
        {
            Free();
        }

        public IntPtr Handle
        {
            get { return m_hModule; }
        }

        /// <summary>
        /// Zeroing the handle after freeing makes Free idempotent, so Dispose followed by the
        /// finalizer does not free twice.
        /// </summary>
        public void Free()
        {
            if (m_hModule != IntPtr.Zero)
            {
                NativeMethods.FreeLibrary(m_hModule);
                m_hModule = IntPtr.Zero;
            }
        }

        public IntPtr FindResource(IntPtr pName, IntPtr pType)
        {
            IntPtr ret = NativeMethods.FindResource(m_hModule, pName, pType);
            return ret;
        }

        public IntPtr LoadResource(IntPtr hResource)
        {
            IntPtr ret = NativeMethods.LoadResource(m_hModule, hResource);
            if (IntPtr.Zero == ret)
                NativeMethods.ThrowLastError();
            return ret;
        }

        public UInt32 SizeofResource(IntPtr hResource)
        {
            UInt32 ret = NativeMethods.SizeofResource(m_hModule, hResource);
            if (0 == ret)
                NativeMethods.ThrowLastError();
            return ret;
        }

        public static IntPtr LockResource(IntPtr hGlobal)
        {
            IntPtr ret = NativeMethods.LockResource(hGlobal);
            if (IntPtr.Zero == ret)
                NativeMethods.ThrowLastError();
            return ret;
        }

        public static IntPtr FreeResource(IntPtr hGlobal)
        {
            IntPtr ret = NativeMethods.FreeResource(hGlobal);
            // Unlike the other calls, success here is a zero return; a non-zero value is treated
            // as failure.
            if (ret != IntPtr.Zero)
                NativeMethods.ThrowLastError();
            return ret;
        }

        public void BeginUpdate()
        {
            // The handle from BeginUpdateResource replaces the module handle and is not checked
            // for failure; Free would later pass it to FreeLibrary.
            m_hModule = NativeMethods.BeginUpdateResource(m_strFileName, false);
        }

        /// <summary>
        /// A name beginning with "#" is taken as a decimal id, so "#1234" becomes the integer
        /// resource 1234; any other name is copied to native memory as text.
        /// </summary>
        public void UpdateResource(string strResName, byte[] bData)
        {
            IntPtr name = IntPtr.Zero;

            // if the name is a number (like "#1234"), convert it to an IntPtr
            if (strResName.StartsWith("#"))
                name = new IntPtr(Convert.ToInt32(strResName.Substring(1)));
            else
                name = Marshal.StringToHGlobalAuto(strResName);

            // Pinning keeps the array from moving while its address is passed to native code; the
            // pin is released even if the call throws.
            GCHandle hData = GCHandle.Alloc(bData, GCHandleType.Pinned);
            try
            {
                // Every write goes in as RT_RCDATA under language 0x0409, whatever type the
                // original resource had.
                NativeMethods.UpdateResource(m_hModule, new IntPtr((int)ResType.RT_RCDATA),
                                                        name, 0x0409, Marshal.UnsafeAddrOfPinnedArrayElement(bData, 0), bData.Length);
            }
            finally
            {
                hData.Free();
            }

            // Only the string name owns unmanaged memory; an integer id is not a pointer and must
            // never be passed to FreeHGlobal.
            if (!strResName.StartsWith("#"))
                Marshal.FreeHGlobal(name);
        }

        public void EndUpdate()
        {
            // Passing false commits the queued writes to the file.
            NativeMethods.EndUpdateResource(m_hModule, false);
        }
    }
}
