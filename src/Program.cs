using System;
using System.Windows.Forms;

namespace SidebarStyler
{
    static class Program
    {
        /// <summary>
        /// The style format version: Save writes 2.0, and Load reads an older file's options in the
        /// old layout and rejects a newer file.
        /// </summary>
        public static readonly Version g_vVersion = new Version(2, 0);

        /// <summary>
        /// The title of the main window and of the error dialogs.
        /// </summary>
        public const string g_strTitle = "Sidebar Styler";

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FormMain());
        }
    }
}
