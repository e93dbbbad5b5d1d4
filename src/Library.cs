using System;
using System.Runtime.InteropServices;

namespace SidebarStyler
{
  class Library : IDisposable
  {
    /// <summary>
    /// The library's path
    /// </summary>
    string m_strFileName;

    /// <summary>
    /// Zero means nothing is loaded or open.
    /// </summary>
    IntPtr m_hModule = IntPtr.Zero;

    /// <summary>
    /// Initializes a <see cref="Library"/> instance.
    /// </summary>
    /// <param name="strFileName">The DLL to load.</param>
    /// <param name="fLoad">If true, then load the library immediately.</param>
    public Library(string strFileName, bool fLoad)
    {
      m_strFileName = strFileName;

      if (fLoad)
      {
        m_hModule = NativeMethods.LoadLibrary(strFileName);
        if (IntPtr.Zero == m_hModule)
        {
          NativeMethods.ThrowLastError();
        }
      } //if
    } //constructor

    ~Library()
    {
      // Releases the module if Dispose was never called.
      Free();
    } //destructor

    public void Dispose()
    {
      Free();
    }

    /// <summary>
    /// Gets the underlying module handle.
    /// </summary>
    public IntPtr Handle
    {
      get
      {
        return m_hModule;
      } //get Handle
    } //Handle

    /// <summary>
    /// Unloads the module.
    /// </summary>
    public void Free()
    {
      if (m_hModule != IntPtr.Zero)
      {
        NativeMethods.FreeLibrary(m_hModule);
        // Zeroing makes a later Free a no-op, so Dispose followed by the finalizer frees only
        // once.
        m_hModule = IntPtr.Zero;
      } //if
    } //Free

    /// <summary>
    /// Finds a resource in an already-loaded module.
    /// </summary>
    /// <param name="pName">The name of the resource to find.</param>
    /// <param name="pType">The type of resource to find.</param>
    /// <returns>A resource handle for the resource that
    /// was found.</returns>
    public IntPtr FindResource(IntPtr pName, IntPtr pType)
    {
      // Not checked here; the result is zero when the resource is missing.
      IntPtr hResource = NativeMethods.FindResource(m_hModule, pName, pType);
      return hResource;
    } //FindResource

    /// <summary>
    /// Loads a resource from an already-loaded module.
    /// </summary>
    /// <param name="hResource">A resource handle obtained from 
    /// Library.FindResource.</param>
    /// <returns>A handle to the original data.</returns>
    public IntPtr LoadResource(IntPtr hResource)
    {
      IntPtr hGlobal = NativeMethods.LoadResource(m_hModule, hResource);
      if (IntPtr.Zero == hGlobal)
      {
        NativeMethods.ThrowLastError();
      }
      return hGlobal;
    } //LoadResource

    /// <summary>
    /// Return the size of the resource.
    /// </summary>
    /// <param name="hResource">The resource handle obtained 
    /// from Library.FindResource.</param>
    /// <returns>The size of the resource</returns>
    public uint SizeofResource(IntPtr hResource)
    {
      uint uSize = NativeMethods.SizeofResource(m_hModule, hResource);
      // A zero size is treated as a failure.
      if (uSize == 0)
      {
        NativeMethods.ThrowLastError();
      } //if
      return uSize;
    } //SizeofResource

    /// <summary>
    /// Gets a pointer to a resource.
    /// </summary>
    /// <param name="hGlobal">The global handle to the resource
    /// returned from LoadResource.</param>
    /// <returns>A pointer to the resource.</returns>
    static public IntPtr LockResource(IntPtr hGlobal)
    {
      IntPtr pTable = NativeMethods.LockResource(hGlobal);
      if (IntPtr.Zero == pTable)
      {
        NativeMethods.ThrowLastError();
      } //if
      return pTable;
    } //LockResource

    /// <summary>
    /// Frees a resource.
    /// </summary>
    /// <param name="hGlobal">The global handle to free.</param>
    /// <returns>Zero if the handle was freed.</returns>
    static public IntPtr FreeResource(IntPtr hGlobal)
    {
      IntPtr retVal = NativeMethods.FreeResource(hGlobal);
      // If the retval is not equal to zero, an error has occured.
      // The handle has NOT been freed.
      if (retVal != IntPtr.Zero)
        NativeMethods.ThrowLastError();
      return retVal;
    } //FreeResource

    /// <summary>
    /// Call this first before calling Library.UpdateResource.  
    /// Be sure to load this Library with (fLoad == false) when 
    /// calling the Library constructor.
    /// </summary>
    public void BeginUpdate()
    {
      // This overwrites m_hModule with an update handle, so a loaded module handle would be lost.
      // False keeps the file's other resources.
      m_hModule = NativeMethods.BeginUpdateResource(m_strFileName, false);
      if (IntPtr.Zero == m_hModule)
      {
        NativeMethods.ThrowLastError();
      }
    } //BeginUpdate

    /// <summary>
    /// Updates a resource.
    /// </summary>
    /// <param name="strResName">Name of the resource to update.</param>
    /// <param name="bData">The data to update the resource with.</param>
    public void UpdateResource(string strResName, byte[] bData)
    {
      // #### Magic numbers
      // 10 is RT_RCDATA
      // 1033 is US English
      IntPtr hRes = IntPtr.Zero;
      if (strResName.StartsWith("#"))
      {
        // A "#" prefix marks a numeric ID: "#101" is passed as the integer 101 in place of a name
        // pointer. A non-numeric suffix makes Convert.ToInt32 throw.
        hRes = new IntPtr(Convert.ToInt32(strResName.Substring(1)));
      }
      else
      {
        // Named resources need an unmanaged string copy; it is released after the update.
        hRes = Marshal.StringToHGlobalAuto(strResName);
      }
      
      // Pinning keeps the array at a fixed address while the native call reads it.
      GCHandle hData = GCHandle.Alloc(bData, GCHandleType.Pinned);
      try
      {
        NativeMethods.UpdateResource(m_hModule, new IntPtr(10), hRes, 1033, Marshal.UnsafeAddrOfPinnedArrayElement(bData, 0), bData.Length);
      }
      finally
      {
        hData.Free();
      }

      // Only the string copy is freed; a numeric ID is not a real pointer.
      if (!strResName.StartsWith("#"))
        Marshal.FreeHGlobal(hRes);
    } //UpdateResource

    /// <summary>
    /// Saves all resource changes.
    /// </summary>
    public void EndUpdate()
    {
      // False commits the pending changes to the file.
      NativeMethods.EndUpdateResource(m_hModule, false);
      // The update handle is closed now and is no module for Free to release.
      m_hModule = IntPtr.Zero;
    } //EndUpdate
  } //class Library
} //namespace SidebarStyler
