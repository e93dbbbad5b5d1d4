using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace SidebarStyler
{

    /// <summary>
    /// P/Invoke declarations and thin wrappers for task dialogs with a MessageBox fallback, for
    /// reading and rewriting module resources, for window messages, and for shell copy, move and
    /// delete.
    /// </summary>
    internal static class NativeMethods
    {

        #region Helper Classes & Enums

        #region Task Dialog Constructs

        #region Enums

        public enum TaskDialogButtons
        {

            /// <summary>
            /// Displays an OK button.
            /// </summary>
            OK = 0x0001,
            /// <summary>
            /// Displays a Yes button.
            /// </summary>
            Yes = 0x0002,
            /// <summary>
            /// Displays a No button.
            /// </summary>
            No = 0x0004,
            /// <summary>
            /// Displays a Cancel button.
            /// </summary>
            Cancel = 0x0008,
            /// <summary>
            /// Displays a Retry button.
            /// </summary>
            Retry = 0x0010,
            /// <summary>
            /// Displays a Close button.
            /// </summary>
            Close = 0x0020,
            /// <summary>
            /// Displays buttons: <see cref="TaskDialogButtons.Yes"/> and <see cref="TaskDialogButtons.No"/>.
            /// </summary>
            YesNo = TaskDialogButtons.Yes | TaskDialogButtons.No,
            /// <summary>
            /// Displays buttons: <see cref="TaskDialogButtons.Yes"/>, <see cref="TaskDialogButtons.No"/> and <see cref="TaskDialogButtons.Cancel"/>.
            /// </summary>
            YesNoCancel = TaskDialogButtons.Yes | TaskDialogButtons.No | TaskDialogButtons.Cancel
        }


        /// <summary>
        /// Represents which button was clicked on a task dialog.
        /// </summary>
        public enum TaskDialogButton
        {

            /// <summary>
            /// No button was clicked.
            /// </summary>
            None = 0,
            /// <summary>
            /// OK button clicked.
            /// </summary>
            OK = 1,
            /// <summary>
            /// Cancel button clicked.
            /// </summary>
            Cancel = 2,
            /// <summary>
            /// Abort button clicked.
            /// </summary>
            Abort = 3,
            /// <summary>
            /// Retry button clicked.
            /// </summary>
            Retry = 4,
            /// <summary>
            /// Ignore button clicked.
            /// </summary>
            Ignore = 5,
            /// <summary>
            /// Yes button clicked.
            /// </summary>
            Yes = 6,
            /// <summary>
            /// No button clicked.
            /// </summary>
            No = 7,
            /// <summary>
            /// Close button clicked.
            /// </summary>
            Close = 8
        }


        /// <summary>
        /// Icons that can be displayed on a task dialog
        /// </summary>
        public enum TaskDialogIcon
        {
            /// <summary>
            /// No icon displayed.
            /// </summary>
            None = 0,
            /// <summary>
            /// Standard warning icon for this dialog.
            /// </summary>
            Warning = 65535,
            /// <summary>
            /// Standard error icon for this dialog.
            /// </summary>
            Error = 65534,
            /// <summary>
            /// Standard informational icon for this dialog.
            /// </summary>
            Information = 65533,
            /// <summary>
            /// Standard shield icon for this dialog.
            /// </summary>
            Shield = 65532,
            /// <summary>
            /// Standard question mark icon.
            /// </summary>
            Question = 102
        }

        #endregion Enums

        #region P/Invokes

        private const string ComCtl32 = "ComCtl32";
        private const string VComCtl32 = "VComCtl32";
        private const string Kernel32 = "Kernel32";
        private const string User32 = "User32";
        private const string Shell32 = "Shell32";

        /// <summary>
        /// The layout must match the native TASKDIALOGCONFIG field for field with 4-byte packing,
        /// because every field after cbSize is read by offset. Fields ShowTaskDialog never sets
        /// stay zero, so there are no custom buttons, radio buttons, footer, verification box or
        /// callback.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TaskDialogConfig
        {
            public uint cbSize;
            public IntPtr hwndParent;
            public IntPtr hInstance;     // used for MAKEINTRESOURCE() strings
            public int dwFlags;          // TASKDIALOG_FLAGS (TDF_XXX) flags
            public TaskDialogButtons dwCommonButtons; // TASKDIALOG_COMMON_BUTTON (TDCBF_XXX) flags
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pszWindowTitle;
            public IntPtr hMainIcon;     // word resource identifier
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pszMainInstruction;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pszContent;
            public uint cButtons;     // number of elements in pButtons array
            public IntPtr pButtons;        // TASKDIALOG_BUTTONS struct array pointer
            public int nDefaultButton;    // TASKDIALOG_COMMON_BUTTON (TDCBF_XXX) flags
            public uint cRadioButtons; // number of elements in pRadioButtons array
            public IntPtr pRadioButtons;   // TASKDIALOG_BUTTONS struct array pointer
            public int nDefaultRadioButton;
            public IntPtr pszVerificationText;
            public IntPtr pszExpandedInformation;
            public IntPtr pszExpandedControlText;
            public IntPtr pszCollapsedControlText;
            public IntPtr hFooterIcon;   // word resource identifier
            public IntPtr pszFooter;
            public IntPtr pfCallback;        // not used
            public IntPtr lpCallbackData;    // not used
            public uint cxWidth;  // width of the Task Dialog's client area in DLU's. If 0, Task Dialog will calculate the ideal width.
        };


        /// <summary>
        /// Both imports bind lazily, so a missing library or entry point throws only on the first
        /// call. ShowTaskDialog catches that and falls back to MessageBox.
        /// </summary>
        [DllImport(ComCtl32, CharSet = CharSet.Unicode)]
        private static extern int TaskDialogIndirect(ref TaskDialogConfig pTaskConfig, ref TaskDialogButton pnButton, IntPtr pnRadioButton, IntPtr pfVerificationFlagChecked);


        /// <summary>
        /// This is the same entry point loaded from VComCtl32. It is only reached when the version
        /// check fails and s_fIsVaio is set.
        /// </summary>
        [DllImport(VComCtl32, CharSet = CharSet.Unicode, EntryPoint="TaskDialogIndirect")]
        private static extern int VTaskDialogIndirect(ref TaskDialogConfig pTaskConfig, ref TaskDialogButton pnButton, IntPtr pnRadioButton, IntPtr pfVerificationFlagChecked);


        [DllImport(User32)]
        private static extern IntPtr GetForegroundWindow();


        [DllImport(Kernel32)]
        private static extern IntPtr GetModuleHandle(string lpsz);

        #endregion P/Invokes

        /// <summary>
        /// Set once by the static constructor and read by every ShowTaskDialog call.
        /// </summary>
        private static bool s_fIsVista;
        private static bool s_fIsVaio;

        static NativeMethods() 
        {
            // Any version from 6.0.5200 up takes the ComCtl32 path, and lower versions try
            // VComCtl32 and then MessageBox. For example, 6.0.6000 passes and 5.1.2600 does not.
            s_fIsVista = (Environment.OSVersion.Version >= new Version(6, 0, 5200, 0));
            
            // s_fIsVaio depends only on whether this User32 call throws, and any exception leaves
            // it false.
            try
            {
                NativeMethods.GetForegroundWindow();
                s_fIsVaio = true;
            }
            catch
            {
                s_fIsVaio = false;
            }
        }

        #region Wrappers

        /// <summary>
        /// The caller's text becomes the main instruction and the single space becomes the body. In
        /// the MessageBox fallback the text is therefore followed by a blank line and a space.
        /// </summary>
        public static TaskDialogButton ShowTaskDialog(string content, string title, TaskDialogButtons buttons, TaskDialogIcon icon)
        {

            // note: one space is all that Task Dialog needs
            return NativeMethods.ShowTaskDialog(content, " ", title, buttons, icon);

        }


        /// <summary>
        /// A zero parent makes the full overload use the foreground window.
        /// </summary>
        public static TaskDialogButton ShowTaskDialog(string mainInstruction, string content, string title, TaskDialogButtons buttons, TaskDialogIcon icon)
        {
            return NativeMethods.ShowTaskDialog(IntPtr.Zero, mainInstruction, content, title, buttons, icon);
        }

        #endregion Wrappers

        #region Wrapper Implementation

        /// <summary>
        /// Returns None when no button is reported. Any exception from the native path, including a
        /// failed library load, is swallowed, and the prompt is shown through MessageBox instead
        /// with the same text, title, buttons and icon.
        /// </summary>
        public static TaskDialogButton ShowTaskDialog(IntPtr parentWindow, string mainInstruction, string content, string title, TaskDialogButtons buttons, TaskDialogIcon icon)
        {

            // if the parent window is unset, use the foreground window to ensure it parents correctly
            if (parentWindow == IntPtr.Zero)
            {
                parentWindow = NativeMethods.GetForegroundWindow();
            }


            // default return value for no button selected is None
            TaskDialogButton ret = TaskDialogButton.None;


            try
            {

                NativeMethods.TaskDialogConfig t = new NativeMethods.TaskDialogConfig();
                // Marshal.SizeOf gives the unmanaged size under Pack = 4, which is the size the
                // native side is told it was given. It must be set before the call.
                t.cbSize = (uint)Marshal.SizeOf(t);
                // With a null name this is the running program's module. hInstance is where string
                // and icon resource identifiers are looked up.
                t.hInstance = NativeMethods.GetModuleHandle(null);
                t.pszWindowTitle = title;
                t.pszMainInstruction = mainInstruction;
                t.pszContent = content;
                t.hwndParent = parentWindow;
                t.dwCommonButtons = buttons;
                // The icon enum value is passed as a resource identifier rather than an icon
                // handle, so None becomes a zero pointer and shows no icon.
                t.hMainIcon = (IntPtr)(int)icon;


                // show the task dialog
                if (s_fIsVista)
                    TaskDialogIndirect(ref t, ref ret, IntPtr.Zero, IntPtr.Zero);
                else
                {
                    // Stays false unless VComCtl32 reported a button. A None result there, as from
                    // a failed call, falls through to MessageBox.
                    bool show = false;

                    // NOTE: test VAIO flawed code path on Windows XP only
                    if (s_fIsVaio)
                    {
                        VTaskDialogIndirect(ref t, ref ret, IntPtr.Zero, IntPtr.Zero);
                        show = (ret != TaskDialogButton.None);
                    }

                    if (!show)
                        // note: MessageBox doesn't take main instruction, so put it and a blank line above content
                        ret = ShowMessageBox(mainInstruction, content, title, buttons, icon, ret);
                }

            }
            catch
            {
                // if we can't use TaskDialogIndirect, we're on an older Windows, so fall back on MessageBox
                ret = ShowMessageBox(mainInstruction, content, title, buttons, icon, ret);
            }

            return ret;
        }


        /// <summary>
        /// Converts icon and buttons to their MessageBox equivalents and maps the result back. The
        /// passed-in button is returned unchanged when the result has no case below, such as Abort.
        /// Question has no icon case and so shows no icon.
        /// </summary>
        private static TaskDialogButton ShowMessageBox(string mainInstruction, string content, string title, TaskDialogButtons buttons, TaskDialogIcon icon, TaskDialogButton button)
        {

            // attempt to convert icon type
            MessageBoxIcon i = MessageBoxIcon.None; switch (icon)
            {

                case TaskDialogIcon.Warning:
                    i = MessageBoxIcon.Warning; break;

                case TaskDialogIcon.Error:
                    i = MessageBoxIcon.Hand; break;

                case TaskDialogIcon.Information:
                    i = MessageBoxIcon.Information; break;


                case TaskDialogIcon.Shield:
                    // MessageBox has no shield icon, so leave it at warning level
                    i = MessageBoxIcon.Exclamation; break;

            }


            // all buttons on TaskDialog are standard buttons on MessageBox, with the following exceptions:
            // 1) OK+Cancel should be OK vs. Cancel
            // 2) Retry+Cancel should be Retry vs. Cancel
            // 3) Yes+No is already standard
            // 4) Close has no counterpart on MessageBox, so it defaults to OK
            MessageBoxButtons b = MessageBoxButtons.OK;
            // Each flag picks a named set; a later flag's set replaces an earlier one.
            if ((buttons & TaskDialogButtons.OK) != 0) b = MessageBoxButtons.OK;
            if ((buttons & TaskDialogButtons.Cancel) != 0) b = MessageBoxButtons.OKCancel;
            if ((buttons & TaskDialogButtons.Retry) != 0) b = MessageBoxButtons.RetryCancel;
            if ((buttons & (TaskDialogButtons.Yes | TaskDialogButtons.No)) != 0)
                b = (buttons & TaskDialogButtons.Cancel) != 0 ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo;


            // main instruction needs to be emulated
            StringBuilder sb = new StringBuilder();
            // A null main instruction or content appends only a line break.
            sb.AppendLine(mainInstruction);
            sb.AppendLine();
            sb.AppendLine(content);


            // show the message box
            DialogResult res = MessageBox.Show(null, sb.ToString(), title, b, i);
            switch (res)
            {

                #region Negative Results

                case DialogResult.None:
                    button = TaskDialogButton.None; break;

                #endregion Negative Results


                #region Affirmative Results

                case DialogResult.Ignore:
                    button = TaskDialogButton.Ignore; break;
                    
                case DialogResult.OK:
                    button = TaskDialogButton.OK; break;

                case DialogResult.Yes:
                    button = TaskDialogButton.Yes; break;

                case DialogResult.No:
                    button = TaskDialogButton.No; break;

                case DialogResult.Cancel:
                    button = TaskDialogButton.Cancel; break;

                case DialogResult.Retry:
                    button = TaskDialogButton.Retry; break;

                #endregion Affirmative Results

            }

            return button;
        }

        #endregion Wrapper Implementation

        #region Private Helper Methods

        /// <summary>
        /// Win32Exception without arguments reads Marshal.GetLastWin32Error. This must therefore
        /// run straight after the failing native call, before another call can change the stored
        /// code.
        /// </summary>
        public static void ThrowLastError()
        {
            throw new Win32Exception();
        }

        #endregion Private Helper Methods

        #endregion Task Dialog Constructs


        #region Using DLL Resources

        /// <summary>
        /// Reading a resource goes LoadLibrary, FindResource, LoadResource, LockResource, then
        /// copies SizeofResource bytes from the locked pointer. That pointer lies inside the loaded
        /// module and is valid only until FreeLibrary. Name and type are IntPtr so that integer
        /// identifiers can be passed as well as marshalled strings.
        /// </summary>
        [DllImport(Kernel32, CharSet = CharSet.Auto)]
        public static extern IntPtr LoadLibrary(string strFileName);
        [DllImport(Kernel32)]
        public static extern bool FreeLibrary(IntPtr hModule);
        [DllImport(Kernel32, CharSet = CharSet.Auto)]
        public static extern IntPtr FindResource(IntPtr hModule, IntPtr pName, IntPtr pType);
        [DllImport(Kernel32)]
        public static extern IntPtr LoadResource(IntPtr hModule, IntPtr hResource);
        [DllImport(Kernel32)]
        public static extern uint SizeofResource(IntPtr hModule, IntPtr hResource);
        [DllImport(Kernel32)]
        public static extern IntPtr LockResource(IntPtr hGlobal);
        [DllImport(Kernel32)]
        public static extern IntPtr FreeResource(IntPtr hGlobal);

        #endregion


        #region Editing DLL Resources

        /// <summary>
        /// Edits are batched: nothing reaches the file until EndUpdateResource is called with
        /// fDiscard false, and fDiscard true drops them all. Passing bDeleteExistingResources false
        /// keeps every resource that is not replaced.
        /// </summary>
        [DllImport(Kernel32, CharSet = CharSet.Auto)]
        public static extern IntPtr BeginUpdateResource(string pFileName, bool bDeleteExistingResources);
        /// <summary>
        /// wLanguage must match the language of the existing resource to replace it. A different
        /// language adds a second copy under the same type and name.
        /// </summary>
        [DllImport(Kernel32, CharSet = CharSet.Auto)]
        public static extern bool UpdateResource(IntPtr hUpdate, IntPtr lpType, IntPtr lpName, short wLanguage, IntPtr lpData, int cbData);
        [DllImport(Kernel32, CharSet = CharSet.Auto)]
        public static extern bool EndUpdateResource(IntPtr hUpdate, bool fDiscard);

        #endregion


        #region Refreshes

        /// <summary>
        /// Message numbers count from LVM_FIRST: 0x1000 + 54 = 0x1036 sets the extended style, and
        /// 0x1000 + 55 = 0x1037 gets it.
        /// </summary>
        public enum LVM : int
        {
            LVM_FIRST = 0x1000,
            LVM_SETEXTENDEDLISTVIEWSTYLE = LVM_FIRST + 54,
            LVM_GETEXTENDEDLISTVIEWSTYLE = LVM_FIRST + 55
        }

        public enum LVS_EX : int
        {
            LVS_EX_GRIDLINES = 0x00000001,
            LVS_EX_SUBITEMIMAGES = 0x00000002,
            LVS_EX_CHECKBOXES = 0x00000004,
            LVS_EX_TRACKSELECT = 0x00000008,
            LVS_EX_HEADERDRAGDROP = 0x00000010,
            LVS_EX_FULLROWSELECT = 0x00000020, // applies to report mode only
            LVS_EX_ONECLICKACTIVATE = 0x00000040,
            LVS_EX_TWOCLICKACTIVATE = 0x00000080,
            LVS_EX_FLATSB = 0x00000100,
            LVS_EX_REGIONAL = 0x00000200,
            LVS_EX_INFOTIP = 0x00000400, // listview does InfoTips for you
            LVS_EX_UNDERLINEHOT = 0x00000800,
            LVS_EX_UNDERLINECOLD = 0x00001000,
            LVS_EX_MULTIWORKAREAS = 0x00002000,
            LVS_EX_LABELTIP = 0x00004000, // listview unfolds partly hidden labels if it does not have infotip text
            LVS_EX_BORDERSELECT = 0x00008000, // border selection style instead of highlight
            LVS_EX_DOUBLEBUFFER = 0x00010000,
            LVS_EX_HIDELABELS = 0x00020000,
            LVS_EX_SINGLEROW = 0x00040000,
            LVS_EX_SNAPTOGRID = 0x00080000,  // Icons automatically snap to grid.
            LVS_EX_SIMPLESELECT = 0x00100000  // Also changes overlay rendering to top right for icon mode.
        }

        [DllImport(User32, CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpszClassName, string lpszWindowName);
        [DllImport(User32, CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Unlike SendMessage, this returns after uTimeout milliseconds if the target window does
        /// not respond. The reply goes to lpdwResult.
        /// </summary>
        [DllImport(User32, CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessageTimeout(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, int fuFlags, int uTimeout, out IntPtr lpdwResult);

        #endregion


        #region Misc

        [DllImport(Shell32)]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);
        [DllImport(Shell32, CharSet = CharSet.Unicode)]
        public static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

        /// <summary>
        /// pFrom and pTo are raw pointers because the shell expects lists of null-terminated paths
        /// ending in an extra null, which string marshalling cannot produce. fFlags is a 16-bit
        /// field, so only flags up to 0x8000 fit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public uint wFunc;
            public IntPtr pFrom;
            public IntPtr pTo;
            public ushort fFlags;
            public int fAnyOperationsAborted;
            public IntPtr hNameMappings;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpszProgressTitle;
        }

        /// <summary>
        /// Builds one SHFileOperation call from path arrays and checks the outcome on disk
        /// afterwards.
        /// </summary>
        public class ShellFileOperation
        {

            #region Enums

	        public enum FileOperations : int
	        {
		        FO_MOVE = 0x0001,
		        FO_COPY = 0x0002,
		        FO_DELETE = 0x0003,
		        FO_RENAME = 0x0004
	        }
            [Flags]
	        public enum ShellChangeNotificationEvents : uint
	        {
		        SHCNE_RENAMEITEM = 0x00000001,
		        SHCNE_CREATE = 0x00000002,
		        SHCNE_DELETE = 0x00000004,
		        SHCNE_MKDIR = 0x00000008,
		        SHCNE_RMDIR = 0x00000010,
		        SHCNE_MEDIAINSERTED = 0x00000020,
		        SHCNE_MEDIAREMOVED = 0x00000040,
		        SHCNE_DRIVEREMOVED = 0x00000080,
		        SHCNE_DRIVEADD = 0x00000100,
		        SHCNE_NETSHARE = 0x00000200,
		        SHCNE_NETUNSHARE = 0x00000400,
		        SHCNE_ATTRIBUTES = 0x00000800,
		        SHCNE_UPDATEDIR = 0x00001000,
		        SHCNE_UPDATEITEM = 0x00002000,
		        SHCNE_SERVERDISCONNECT = 0x00004000,
		        SHCNE_UPDATEIMAGE = 0x00008000,
		        SHCNE_DRIVEADDGUI = 0x00010000,
		        SHCNE_RENAMEFOLDER = 0x00020000,
		        SHCNE_FREESPACE = 0x00040000,
		        SHCNE_EXTENDED_EVENT = 0x04000000,
		        SHCNE_ASSOCCHANGED = 0x08000000,
		        SHCNE_DISKEVENTS = 0x0002381F,
		        SHCNE_GLOBALEVENTS = 0x0C0581E0, // Global events
		        SHCNE_ALLEVENTS = 0x7FFFFFFF,
		        SHCNE_INTERRUPT = 0x80000000    // The presence of this flag indicates that the event was generated by an interrupt. It is stripped out before the clients of SHCNN_NOTIFY see it.
	        }

	        public enum ShellChangeNotificationFlags : int
	        {
		        SHCNF_IDLIST = 0x0000,
		        SHCNF_PATHA = 0x0001,
		        SHCNF_PRINTERA = 0x0002,
		        SHCNF_DWORD = 0x0003,
		        SHCNF_PATHW = 0x0005,
		        SHCNF_PRINTERW = 0x0006,
		        SHCNF_TYPE = 0x00FF,
		        SHCNF_FLUSH = 0x1000,
		        SHCNF_FLUSHNOWAIT = 0x2000
	        }
	
	        [Flags]
	        public enum ShellFileOperationFlags : int
	        {
		        FOF_MULTIDESTFILES = 0x0001,
		        FOF_CONFIRMMOUSE = 0x0002,
		        FOF_SILENT = 0x0004,  // don't create progress/report
		        FOF_RENAMEONCOLLISION = 0x0008,
		        FOF_NOCONFIRMATION = 0x0010,  // Don't prompt the user.
		        FOF_WANTMAPPINGHANDLE = 0x0020,  // Fill in SHFILEOPSTRUCT.hNameMappings. must be freed using SHFreeNameMappings
		        FOF_ALLOWUNDO = 0x0040,
		        FOF_FILESONLY = 0x0080,  // on *.*, do only files
		        FOF_SIMPLEPROGRESS = 0x0100,  // means don't show names of files
		        FOF_NOCONFIRMMKDIR = 0x0200,  // don't confirm making any needed dirs
		        FOF_NOERRORUI = 0x0400,  // don't put up error UI
		        FOF_NOCOPYSECURITYATTRIBS = 0x0800,  // dont copy NT file Security Attributes
		        FOF_NORECURSION = 0x1000,  // don't recurse into directories.
		        FOF_NO_CONNECTED_ELEMENTS = 0x2000,  // don't operate on connected file elements.
		        FOF_WANTNUKEWARNING = 0x4000,  // during delete operation, warn if nuking instead of recycling (partially overrides FOF_NOCONFIRMATION)
		        FOF_NORECURSEREPARSE = 0x8000 // treat reparse points as objects, not containers
	        }

            #endregion Enums

            #region Variables

            public FileOperations Operation = FileOperations.FO_COPY;
            public IntPtr OwnerWindow = IntPtr.Zero;
            /// <summary>
            /// By default each source has its own destination, no confirmation prompts appear,
            /// connected files are left alone, and a delete that cannot recycle warns the user.
            /// </summary>
            public ShellFileOperationFlags OperationFlags = ShellFileOperationFlags.FOF_MULTIDESTFILES | ShellFileOperationFlags.FOF_NOCONFIRMATION | 
                ShellFileOperationFlags.FOF_NO_CONNECTED_ELEMENTS | ShellFileOperationFlags.FOF_WANTNUKEWARNING;
            public string ProgressTitle = "";

            /// <summary>
            /// With FOF_MULTIDESTFILES, DestFiles[i] is the target of SourceFiles[i], so both
            /// arrays should have the same length. SourceFiles must not be null for a delete, nor
            /// DestFiles for the other operations, because DoOperation walks them after the shell
            /// call.
            /// </summary>
            public string[] SourceFiles;
            public string[] DestFiles;

            #endregion Variables

            #region Methods

            /// <summary>
            /// Returns true only when the shell call returns 0, nothing was aborted, and the disk
            /// check below passes.
            /// </summary>
            public bool DoOperation()
            {

                // fill in structure
                SHFILEOPSTRUCT lpFileOp = new SHFILEOPSTRUCT();
                lpFileOp.hwnd = this.OwnerWindow;
                lpFileOp.wFunc = (uint)this.Operation;
                
                string pFrom = this.StringArrayToMultiString(this.SourceFiles);
                string pTo = this.StringArrayToMultiString(this.DestFiles);
                
                // StringToHGlobalUni copies the embedded nulls and appends one more terminator.
                // Both buffers must be freed with FreeHGlobal once the call returns.
                lpFileOp.pFrom = Marshal.StringToHGlobalUni(pFrom);
                lpFileOp.pTo = Marshal.StringToHGlobalUni(pTo);
                lpFileOp.fFlags = (ushort)this.OperationFlags;
                lpFileOp.lpszProgressTitle = this.ProgressTitle;
                lpFileOp.fAnyOperationsAborted = 0;
                lpFileOp.hNameMappings = IntPtr.Zero;

                // do the operation
                int retVal = SHFileOperation(ref lpFileOp);

                // async notes about change
                SHChangeNotify((uint)ShellChangeNotificationEvents.SHCNE_ALLEVENTS, (uint)ShellChangeNotificationFlags.SHCNF_DWORD, System.IntPtr.Zero, System.IntPtr.Zero);

                // free local object memory
                Marshal.FreeHGlobal(lpFileOp.pFrom);
                Marshal.FreeHGlobal(lpFileOp.pTo);


                // determine success -- deleted source files must be gone, otherwise all destination files must exist
                bool allOperationsSuccessful = true;
                // For a move, only destinations are checked. File.Exists is false for a directory,
                // so a directory destination counts as missing.
                if (this.Operation == FileOperations.FO_DELETE)
                {
                    foreach (string s in this.SourceFiles) allOperationsSuccessful &= !System.IO.File.Exists(s);
                }
                else
                {
                    foreach (string s in this.DestFiles) allOperationsSuccessful &= System.IO.File.Exists(s);
                }


                // return value
                return ((allOperationsSuccessful) && (retVal == 0) && (lpFileOp.fAnyOperationsAborted == 0));

            }

            /// <summary>
            /// Joins paths with a null after each and one more at the end, so {"a.txt", "b.txt"}
            /// gives "a.txt\0b.txt\0\0". A null array gives "", which after marshalling is a single
            /// terminator.
            /// </summary>
            private string StringArrayToMultiString(string[] stringArray)
            {
                string multiString = "";
                if (stringArray == null)
                    return "";

                for (int i = 0; i < stringArray.Length; i++)
                    multiString += stringArray[i] + '\0';

                multiString += '\0';

                return multiString;
            }

            #endregion Methods

        }

        #endregion

        #endregion Helper Classes & Enums

    }

}
