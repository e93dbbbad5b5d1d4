/*
 * Reads and writes a binary style package: a signature, a two-byte format version, a run of named
 * images each paired with a SHA-1 hash, and a list of typed key/value options. Load builds a
 * StyleFile and fills its parallel image lists and option dictionary from the stream, marking the
 * result invalid on any non-IO failure. Save walks the same structures in the same order to write
 * them back. Apply calls Load and, only for a valid result, copies the file into the styles path
 * and signals the sidebar window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;

namespace SidebarStyler
{
    class StyleFile
    {
        /// <summary>
        /// Each option is preceded in the file by one of these values written as an Int32;
        /// SentinelValue (3) is never written by Save and falls into Load's default branch, which
        /// throws.
        /// </summary>
        private enum OptionDataType
        {
            String = 0,
            Integer = 1,
            Boolean = 2,

            SentinelValue
        }

        /// <summary>
        /// After Load the values are only string, bool or long, because each Integer option is read
        /// back as an Int64.
        /// </summary>
        public Dictionary<string, object> AdditionalOptions;
        public Dictionary<string, Image> Images;
        /// <summary>
        /// ImageKeys and ImageStreams are parallel: entry i of each describes the same image, and
        /// Save reads both by the same index, so they must be kept the same length.
        /// </summary>
        public List<string> ImageKeys;
        public List<byte[]> ImageStreams;

        /// <summary>
        /// The constructor sets this to the program version, and Load replaces it with the version
        /// read from the file header.
        /// </summary>
        public Version FormatVersion;

        public static Dictionary<string, object> GetDefaultOptions()
        {
            Dictionary<string, object> defaultOptions = new Dictionary<string, object>();

            // Any registry exception is swallowed, so the returned dictionary may hold fewer than
            // three entries, or none.
            try
            {
                // Registry.GetValue returns null when the key is missing, and Save cannot store a
                // null option, so an empty string stands in for it.
                defaultOptions["OptAuthor"] = Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Calvazo Talmevio\\Windows Sidebar Styler", "OptAuthor", "") ?? "";
                defaultOptions["OptAuthorEmail"] = Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Calvazo Talmevio\\Windows Sidebar Styler", "OptAuthorEmail", "") ?? "";
                defaultOptions["OptAuthorWebSite"] = Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Calvazo Talmevio\\Windows Sidebar Styler", "OptAuthorWebSite", "") ?? "";
            }
            catch { }

            return defaultOptions;
        }

        /// <summary>
        /// Starts true; only the general catch in Load sets it false, and Apply acts on the style
        /// only while it is true.
        /// </summary>
        public bool IsValid = true;

        /// <summary>
        /// When loading, options start empty so only what the file holds is present; a new style
        /// instead starts with the registry author defaults.
        /// </summary>
        public StyleFile(bool fIsLoading)
        {
            if (fIsLoading)
                AdditionalOptions = new Dictionary<string, object>();
            else
                AdditionalOptions = GetDefaultOptions();

            Images = new Dictionary<string, Image>();
            ImageKeys = new List<string>();
            ImageStreams = new List<byte[]>();
            FormatVersion = Program.g_vVersion;
        }

        #region Option Related Methods

        /// <summary>
        /// Safely retrieves a Boolean option, handling non-existant values
        /// </summary>
        public bool GetOptionBool(string strKey)
        {
            // A stored value that is not a bool, such as a long 1, yields false rather than being
            // converted.
            object oVal = GetOption(strKey);
            if (oVal == null)
                return false;
            else
                return (oVal is bool && (bool)oVal);
        }
        /// <summary>
        /// Safely retrieves an integer (Option which is retrieved as a Long value in C#), handling non-existant values
        /// </summary>
        public long GetOptionInt(string strKey)
        {
            // Convert.ToInt64 turns true into 1 and a string such as "5" into 5, but throws
            // FormatException for a non-numeric string.
            object oVal = GetOption(strKey);
            if (oVal == null)
                return 0;
            else
                return Convert.ToInt64(oVal);
        }
        /// <summary>
        /// Safely retrieves a String option, handling non-existant strings
        /// </summary>
        public string GetOptionString(string strKey)
        {
            // A stored value of any other type yields an empty string, not its text.
            object oVal = GetOption(strKey);

            if (oVal == null)
                return string.Empty;
            else if (oVal is string)
                return oVal as string;
            else
                return string.Empty;
        }
        /// <summary>
        /// Safely retrieves an option, handling non-existant strings
        /// </summary>
        public object GetOption(string strKey)
        {
            if (AdditionalOptions.ContainsKey(strKey))
                return AdditionalOptions[strKey];
            else
                return null;
        }

        #endregion Option Related Methods

        #region Static Load/Save Methods

        public static StyleFile Load(string strFileName)
        {
            return Load(strFileName, true);
        }
        /// <summary>
        /// The reader is opened inside the loop, so each retry after an IOException reopens the
        /// file and starts over with a fresh StyleFile.
        /// </summary>
        public static StyleFile Load(string strFileName, bool throwIfFailed)
        {
            StyleFile oStyle = null;

            BinaryReader oBinaryReader = null;
            int iAttempt = 0;
            while (true)
            {
                try
                {
                    oStyle = new StyleFile(true);
                    bool fUpgradedFormat = false;

                    oBinaryReader = new BinaryReader(File.OpenRead(strFileName));

                    // Six characters are read back in the reader's default UTF-8 encoding,
                    // matching the char array Save writes.
                    string strCheck = new string(oBinaryReader.ReadChars("SBRSTL".Length));
                    if (strCheck != "SBRSTL")
                        throw new Exception(Loc.GetLocString(LocStr.WSStylesInvalid));
                    // The minor byte comes first; Save writes 0 then 2, which reads back as
                    // version 2.0.
                    byte bMinor = oBinaryReader.ReadByte();
                    byte bMajor = oBinaryReader.ReadByte();
                    oStyle.FormatVersion = new Version(bMajor, bMinor);

                    // A newer format is rejected outright, while an older one is flagged so the
                    // options are read in the legacy layout.
                    if (oStyle.FormatVersion > Program.g_vVersion)
                        throw new Exception(string.Format(Loc.GetLocString(LocStr.WSStylesInvalid2), bMajor, bMinor));
                    else if (oStyle.FormatVersion < Program.g_vVersion)
                        fUpgradedFormat = true;

                    // Restore image files, cryptographically verify input
                    int nImages = oBinaryReader.ReadInt32();
                    for (int i = 0; i < nImages; i++)
                    {
                        SHA1Managed oSha1Cryptor = new SHA1Managed();
                        oSha1Cryptor.Initialize();
                        // Each image record is an Int32 data length, a length-prefixed name, a
                        // 20-byte SHA-1 hash and then the raw data.
                        int nStreamLength = oBinaryReader.ReadInt32();
                        string strImageName = oBinaryReader.ReadString();

                        byte[] rgbReadSha1Data = oBinaryReader.ReadBytes(20);
                        byte[] rgImageData = oBinaryReader.ReadBytes(nStreamLength);

                        byte[] rgbComputedSha1Data = oSha1Cryptor.ComputeHash(rgImageData);

                        // The hash is recomputed from the bytes just read, and any mismatch over
                        // the 20 bytes ends the load as corrupted.
                        for (int j = 0; j < rgbReadSha1Data.Length; j++)
                            if (rgbReadSha1Data[j] != rgbComputedSha1Data[j])
                                throw new Exception(Loc.GetLocString(LocStr.WSStylesCorrupted));

                        oStyle.ImageKeys.Add(strImageName);
                        oStyle.ImageStreams.Add(rgImageData);
                        // Dictionary.Add throws on a repeated image name, which the general catch
                        // turns into an invalid style.
                        oStyle.Images.Add(strImageName, Image.FromStream(new MemoryStream(rgImageData)));

                        // Clear resources
                        oSha1Cryptor.Clear();
                    }

                    // Restore Options (version 2.0)
                    int nOptions = oBinaryReader.ReadInt32();
                    // Save writes two Int16 values, the count and then 1, so three options read
                    // back as 0x00010003: the high half gives 1 and the low half gives 3.
                    int iVersionMajor = nOptions >> 16;
                    nOptions &= 0xFFFF;

                    // In the legacy layout a single Int32 follows, and any positive value becomes
                    // the OptResizing flag.
                    if (fUpgradedFormat || iVersionMajor == 0)
                    {
                        // prior to version 2.0 we only had option 1: Resizing Enabled boolean
                        oStyle.AdditionalOptions["OptResizing"] = (oBinaryReader.ReadInt32() > 0);
                    }
                    else
                    {
                        for (int i = 0; i < nOptions; i++)
                        {
                            // The cast does not check the range, so an unknown type number reaches
                            // the default branch and fails the load.
                            OptionDataType eType = (OptionDataType)oBinaryReader.ReadInt32();
                            string strKey = oBinaryReader.ReadString();
                            object oValue = null;
                            switch (eType)
                            {
                                case OptionDataType.Boolean:
                                    oValue = oBinaryReader.ReadBoolean();
                                    break;
                                case OptionDataType.Integer:
                                    oValue = oBinaryReader.ReadInt64();
                                    break;
                                case OptionDataType.String:
                                    oValue = oBinaryReader.ReadString();
                                    break;
                                default:
                                    throw new NotSupportedException();
                            }
                            oStyle.AdditionalOptions[strKey] = oValue;
                        }
                    }

                    oBinaryReader.Close();
                }
                catch (IOException iox)
                {
                    // This can happen if the user quickly applies a different style. We allow a few
                    // more attempts after sleeping for a bit.
                    if (iAttempt < 3)
                    {
                        // Up to three retries are allowed with a second's pause before each, so
                        // the file is tried four times in all.
                        iAttempt++;
                        Thread.Sleep(1000);
                        continue;
                    }

                    // This exception is raised from a catch block, so the sibling catch below does
                    // not handle it and it leaves Load after finally closes the reader.
                    throw new Exception(iox.Message, iox);
                }
                catch (Exception ex)
                {
                    // oStyle is null here only if the constructor itself threw; the fallback then
                    // carries the registry defaults.
                    if (oStyle == null)
                        oStyle = new StyleFile(false);

                    oStyle.IsValid = false;
                    // throwIfFailed does not throw: when true it shows a warning dialog with the
                    // message, and in both cases the invalid, possibly partly filled style is
                    // returned.
                    if (throwIfFailed)
                        NativeMethods.ShowTaskDialog(Loc.GetLocString(LocStr.ErrorLoadingStyle), ex.Message, Program.g_strTitle, NativeMethods.TaskDialogButtons.Close, NativeMethods.TaskDialogIcon.Warning);
                }
                finally
                {
                    if (oBinaryReader != null)
                        oBinaryReader.Close();
                }
                // Reached after success or a handled failure; only the IOException retry path
                // skips it through continue.
                break;
            }
            return oStyle;
        }
        public static void Save(StyleFile style, string strFileName, bool fShowExceptions)
        {
            BinaryWriter oBinaryWriter = null;
            try
            {
                // The image count comes from ImageKeys, so ImageStreams must hold at least as many
                // entries.
                int nImages = style.ImageKeys.Count;
                int nOptions = style.AdditionalOptions.Count;
                oBinaryWriter = new BinaryWriter(File.Create(strFileName));

                oBinaryWriter.Write("SBRSTL".ToCharArray());
                // Minor 0 is written before major 2, the order Load reads them in.
                oBinaryWriter.Write((byte)0);
                oBinaryWriter.Write((byte)2);

                // Store Images
                oBinaryWriter.Write(nImages);
                for (int i = 0; i < nImages; i++)
                {
                    SHA1Managed oSha1Cryptor = new SHA1Managed();
                    oSha1Cryptor.Initialize();
                    byte[] rgStreamData = style.ImageStreams[i];

                    oBinaryWriter.Write(rgStreamData.Length);
                    oBinaryWriter.Write(style.ImageKeys[i]);
                    oBinaryWriter.Write(oSha1Cryptor.ComputeHash(rgStreamData));
                    oBinaryWriter.Write(rgStreamData, 0, rgStreamData.Length);

                    oSha1Cryptor.Clear();
                }

                // Store Options (Version 2.1)
                oBinaryWriter.Write(checked((Int16)nOptions));
                oBinaryWriter.Write((Int16)1); // Minor Version

                foreach (string option in style.AdditionalOptions.Keys)
                {
                    OptionDataType eType = OptionDataType.Integer;
                    object value = style.AdditionalOptions[option];

                    // Any other value type, null included, throws NotSupportedException, and the
                    // file created above then keeps only what was written before it.
                    if (value is string) eType = OptionDataType.String;
                    else if (value is bool) eType = OptionDataType.Boolean;
                    else if (
                        value is int ||
                        value is uint ||
                        value is long ||
                        value is ulong ||
                       value is sbyte ||
                        value is byte ||
                        value is char) eType = OptionDataType.Integer;
                    else throw new NotSupportedException();

                    oBinaryWriter.Write((int)eType);
                    oBinaryWriter.Write(option);

                    switch (eType)
                    {
                        case OptionDataType.Boolean:
                            oBinaryWriter.Write((bool)value);
                            break;
                        case OptionDataType.Integer:
                            // A ulong above long.MaxValue makes Convert.ToInt64 throw
                            // OverflowException.
                            oBinaryWriter.Write(Convert.ToInt64(value));
                            break;
                        case OptionDataType.String:
                            oBinaryWriter.Write((string)value);
                            break;
                    }
                }
                oBinaryWriter.Close();
            }
            catch (Exception ex)
            {
                // When fShowExceptions is false, a failure is silent and the caller has no sign of
                // it.
                if (fShowExceptions)
                    NativeMethods.ShowTaskDialog(Loc.GetLocString(LocStr.ErrorSavingStyle), ex.Message, Program.g_strTitle, NativeMethods.TaskDialogButtons.Close, NativeMethods.TaskDialogIcon.Warning);
            }
            finally
            {
                if (oBinaryWriter != null)
                    oBinaryWriter.Close();
            }
        }
        /// <summary>
        /// Loads and applies a style to the currently running instance of the sidebar
        /// </summary>
        /// <returns>True if the style was loaded successfully, otherwise false</returns>
        public static bool Apply(string strFileName)
        {
            // The handle is taken before loading; a zero handle only means no message is sent at
            // the end.
            IntPtr sidebar = FormMain.GetSidebarHWND();

            // This overload shows a dialog on failure, and an IOException that outlasts the
            // retries propagates out of Apply.
            StyleFile oStyle = Load(strFileName);

            if (oStyle.IsValid)
            {
                try
                {
                    // Clearing DisableStyles is best effort; a registry failure is ignored and the
                    // apply continues.
                    Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Calvazo Talmevio\\Windows Sidebar Styler", "DisableStyles", 0);
                }
                catch { }

                try
                {
                    string strFilePath = FormMain.GetWsStylesPath();
                    // The path strings are compared exactly, and the copy overwrites any existing
                    // file before its write time is set to now.
                    if (strFileName != strFilePath)
                    {
                        File.Copy(strFileName, strFilePath, true);
                        File.SetLastWriteTime(strFilePath, DateTime.Now);
                    }
                }
                catch { }

                // The message is sent only after the copy, so the sidebar sees the new file once
                // it is in place.
                if (sidebar != IntPtr.Zero)
                    NativeMethods.SendMessage(sidebar, 0x471, IntPtr.Zero, IntPtr.Zero);
            }
            return oStyle.IsValid;
        }
        #endregion
    }
}
