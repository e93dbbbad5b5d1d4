/*
 * Turns each text id into the string shown to the user through one dictionary lookup; FormMain
 * takes its toolbar labels and file-dialog filters from it.
 */
using System.Collections.Generic;

namespace SidebarStyler
{
    /// <summary>
    /// The ids of the texts that the user sees.
    /// </summary>
    enum LocStr
    {
        /// <summary>
        /// The values serve only as dictionary keys, so their numbers carry no meaning in this
        /// code.
        /// </summary>
        OptionsNote,
        OptionsOK,
        OptionsCancel,
        OptionsGBStyle,
        OptionsGBUI,
        OptionsStyleName,
        OptionsStyleDesc,
        OptionsAuthorSave,
        OptionsAuthorMail,
        OptionsAuthorWeb,
        OptionsAuthorName,
        OptionsUIChangeGdtFont_Choose,
        /// <summary>
        /// This id has the same text as OptionsUIChangeGdtFont_Choose, but its own id lets each
        /// button's text be changed on its own.
        /// </summary>
        OptionsUIChangeFont_Choose,
        OptionsUIChangeGdtFont,
        OptionsUIChangeFont,
        OptionsUITrans,
        OptionsUIResizable,
        OptionsWindowTitle,
        WSStylesInvalid,
        /// <summary>
        /// Its text holds {0}.{1} placeholders, so whoever shows it must format it with two values.
        /// </summary>
        WSStylesInvalid2,
        WSStylesCorrupted,
        ErrorLoadingStyle,
        ErrorSavingStyle,
        MainOpen,
        MainSave,
        MainApply,
        MainOptions,
        /// <summary>
        /// Both filters follow the FileDialog.Filter form of a description, a bar, then
        /// semicolon-separated patterns. The image filter also matches .jpeg, which its description
        /// leaves out.
        /// </summary>
        MainStyleFilter,
        MainImageFilter
    }

    /// <summary>
    /// The English text of each id.
    /// </summary>
    static class Loc
    {
        /// <summary>
        /// Every LocStr value needs an entry here, since an id without one makes GetLocString
        /// throw.
        /// </summary>
        private static readonly Dictionary<LocStr, string> s_dictStrings = new Dictionary<LocStr, string>
        {
            { LocStr.OptionsNote, "These options are saved with the style and take effect when it is applied." },
            { LocStr.OptionsOK, "OK" },
            { LocStr.OptionsCancel, "Cancel" },
            { LocStr.OptionsGBStyle, "Style details" },
            { LocStr.OptionsGBUI, "Sidebar" },
            { LocStr.OptionsStyleName, "Style name:" },
            { LocStr.OptionsStyleDesc, "Description:" },
            { LocStr.OptionsAuthorSave, "Remember the author details for new styles" },
            { LocStr.OptionsAuthorMail, "Author e-mail:" },
            { LocStr.OptionsAuthorWeb, "Author web site:" },
            { LocStr.OptionsAuthorName, "Author name:" },
            { LocStr.OptionsUIChangeGdtFont_Choose, "Choose..." },
            { LocStr.OptionsUIChangeFont_Choose, "Choose..." },
            { LocStr.OptionsUIChangeGdtFont, "Change the font of the gadgets" },
            { LocStr.OptionsUIChangeFont, "Change the font of the sidebar" },
            { LocStr.OptionsUITrans, "Preserve transparency" },
            { LocStr.OptionsUIResizable, "Let the sidebar be resized" },
            { LocStr.OptionsWindowTitle, "Style Options" },
            { LocStr.WSStylesInvalid, "The file is not a sidebar style." },
            { LocStr.WSStylesInvalid2, "The style has format {0}.{1}, which is newer than this program can read." },
            { LocStr.WSStylesCorrupted, "The style is damaged: an image does not match its checksum." },
            { LocStr.ErrorLoadingStyle, "The style could not be opened." },
            { LocStr.ErrorSavingStyle, "The style could not be saved." },
            { LocStr.MainOpen, "Open" },
            { LocStr.MainSave, "Save" },
            { LocStr.MainApply, "Apply" },
            { LocStr.MainOptions, "Options" },
            { LocStr.MainStyleFilter, "Sidebar styles (*.wss)|*.wss" },
            { LocStr.MainImageFilter, "Images (*.png;*.jpg;*.gif;*.bmp)|*.png;*.jpg;*.jpeg;*.gif;*.bmp" }
        };

        public static string GetLocString(LocStr eId)
        {
            // The Dictionary indexer throws KeyNotFoundException for an id that has no text.
            return s_dictStrings[eId];
        }
    }
}
