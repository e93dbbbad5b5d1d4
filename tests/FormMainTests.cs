/*
 * Drives FormMain directly from xUnit tests, checking the catalogue list, opening and saving
 * styles, image replacement, the options dialog and Apply. Modal dialogs block the calling test,
 * so the dialog tests hook Application.Idle, which fires while the modal loop runs, and answer the
 * dialog from there. Files go to fresh temporary paths from TestFiles, and internal fields such as
 * m_rgInfo and m_oStyle are read to check results.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace SidebarStyler.Tests
{
    public class FormMainTests
    {
        /// <summary>
        /// Runs the Options command and answers the dialog once it shows: fills the style name and
        /// the author, then clicks OK or Cancel.
        /// </summary>
        static DialogResult RunOptions(FormMain oForm, string strStyleName, string strAuthor, bool fOk)
        {
            // Declared first so that the lambda can refer to itself and unhook.
            EventHandler onIdle = null;
            onIdle = (sender, e) =>
            {
                FormOptions oDialog = Application.OpenForms.OfType<FormOptions>().FirstOrDefault();
                // Idle can fire before the dialog is created or shown; those calls return and wait
                // for the next one.
                if (oDialog == null || !oDialog.Visible)
                    return;
                // Unhooking first keeps the answer from being given twice.
                Application.Idle -= onIdle;
                oDialog.Controls.Find("tbStyleName", true)[0].Text = strStyleName;
                oDialog.Controls.Find("tbAuthorName", true)[0].Text = strAuthor;
                ((Button)(fOk ? oDialog.AcceptButton : oDialog.CancelButton)).PerformClick();
            };
            Application.Idle += onIdle;
            // ShowDialog blocks here until the Idle handler clicks a button, and then its result
            // is returned.
            return oForm.EditOptions();
        }

        [Fact]
        public void MessageBoxFallbackAnswersYesNoAndCancel()
        {
            EventHandler onIdle = null;
            onIdle = (sender, e) =>
            {
                // Takes the first visible open form as the box under test.
                Form oBox = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.Visible);
                if (oBox == null)
                    return;
                Application.Idle -= onIdle;
                Button[] rgButtons = oBox.Controls.OfType<Button>().ToArray();
                (rgButtons.FirstOrDefault(o => o.DialogResult == DialogResult.Yes) ?? rgButtons[0]).PerformClick();
            };
            Application.Idle += onIdle;

            // Passes only if clicking the Yes button, or the first button when none reports Yes,
            // makes ShowTaskDialog return Yes.
            Assert.Equal(NativeMethods.TaskDialogButton.Yes, NativeMethods.ShowTaskDialog("Save?", "Title",
                NativeMethods.TaskDialogButtons.YesNoCancel, NativeMethods.TaskDialogIcon.Information));
        }

        [Fact]
        public void StartListsTheIncludedEntriesInTheirGroups()
        {
            using (FormMain oForm = new FormMain())
            {
                ListView lvImages = (ListView)oForm.Controls.Find("lvImages", true)[0];
                ResourceInfo[] rgIncluded = ResourceMap.GetInfo().Where(oInfo => oInfo.Include).ToArray();

                Assert.Equal("Sidebar Styler", oForm.Text);
                // Compares group header and item text in order, so both the filtering and the
                // order of the list are checked.
                Assert.Equal(rgIncluded.Select(oInfo => oInfo.Group + "\\" + oInfo.Name),
                    lvImages.Items.Cast<ListViewItem>().Select(oItem => oItem.Group.Header + "\\" + oItem.Text));
            }
        }

        [Fact]
        public void OpenShowsTheStylesImages()
        {
            StyleFile oStyle = new StyleFile(true);
            oStyle.ImageKeys.Add("#20028");
            oStyle.ImageStreams.Add(File.ReadAllBytes(TestFiles.WritePng(Color.Green)));
            string strPath = TestFiles.NewPath(".wss");
            StyleFile.Save(oStyle, strPath, false);

            using (FormMain oForm = new FormMain())
            {
                Assert.True(oForm.OpenStyle(strPath));

                // Makes sure entry 1 is the one keyed by the saved image before checking that its
                // CustomData is the decoded image. Entry 0, which is absent from the style, keeps
                // null.
                Assert.Equal("#20028", oForm.m_rgInfo[1].Resource);
                Assert.Same(oForm.m_oStyle.Images["#20028"], oForm.m_rgInfo[1].CustomData);
                Assert.Null(oForm.m_rgInfo[0].CustomData);
            }
        }

        [Fact]
        public void ChosenImageReplacesTheEntrysImageInTheStyle()
        {
            string strSecond = TestFiles.WritePng(Color.Yellow);
            using (FormMain oForm = new FormMain())
            {
                // Setting the same entry twice must replace the first image rather than add a
                // second key.
                oForm.SetImage(2, TestFiles.WritePng(Color.Black));
                oForm.SetImage(2, strSecond);

                string strKey = oForm.m_rgInfo[2].Resource;
                Assert.Equal(new[] { strKey }, oForm.m_oStyle.ImageKeys);
                Assert.Equal(File.ReadAllBytes(strSecond), oForm.m_oStyle.ImageStreams[0]);
                Assert.Same(oForm.m_oStyle.Images[strKey], oForm.m_rgInfo[2].CustomData);
            }
        }

        [Fact]
        public void OptionsOkWritesBackAndRemembersTheAuthor()
        {
            using (FormMain oForm = new FormMain())
            {
                Assert.Equal(DialogResult.OK, RunOptions(oForm, "Night", "Ada", true));

                Assert.Equal("Night", oForm.m_oStyle.GetOptionString("OptStyleName"));
                // After OK the resizing option holds false rather than being absent, unlike after
                // Cancel below.
                Assert.Equal(false, oForm.m_oStyle.GetOption("OptResizing"));
                // A fresh new style reads back the author name, which shows that OK also stored it
                // outside this style.
                Assert.Equal("Ada", new StyleFile(false).GetOptionString("OptAuthor"));
            }
        }

        [Fact]
        public void OptionsCancelLeavesTheOptions()
        {
            using (FormMain oForm = new FormMain())
            {
                // Sets a known name so the test can see that Cancel does not overwrite it.
                oForm.m_oStyle.AdditionalOptions["OptStyleName"] = "Day";

                Assert.Equal(DialogResult.Cancel, RunOptions(oForm, "Night", "Bob", false));

                Assert.Equal("Day", oForm.m_oStyle.GetOptionString("OptStyleName"));
                Assert.Null(oForm.m_oStyle.GetOption("OptResizing"));
            }
        }

        [Fact]
        public void SavedStyleOpensAgainTheSame()
        {
            string strPath = TestFiles.NewPath(".wss");
            using (FormMain oForm = new FormMain())
            {
                oForm.SetImage(0, TestFiles.WritePng(Color.Blue));
                oForm.m_oStyle.AdditionalOptions["OptStyleName"] = "Blue";
                oForm.SaveStyle(strPath);

                using (FormMain oOther = new FormMain())
                {
                    Assert.True(oOther.OpenStyle(strPath));
                    // Keys and image bytes must come back in the same order, and the options with
                    // the same values.
                    Assert.Equal(oForm.m_oStyle.ImageKeys, oOther.m_oStyle.ImageKeys);
                    Assert.Equal(oForm.m_oStyle.ImageStreams, oOther.m_oStyle.ImageStreams);
                    Assert.Equal(oForm.m_oStyle.AdditionalOptions, oOther.m_oStyle.AdditionalOptions);
                }
            }
        }

        [Fact]
        public void ApplyInstallsTheStyleAndEnablesStyles()
        {
            // Styles are turned off in the registry first, so the check after the block shows
            // Apply turning them back on.
            Registry.SetValue(TestFiles.g_strRegistryKey, "DisableStyles", 1);
            string strPath = TestFiles.NewPath(".wss");
            using (FormMain oForm = new FormMain())
            {
                oForm.SetImage(0, TestFiles.WritePng(Color.Red));

                Assert.True(oForm.ApplyStyle(strPath));
            }

            // The installed file must be a byte-for-byte copy of the saved one.
            Assert.Equal(File.ReadAllBytes(strPath), File.ReadAllBytes(FormMain.GetWsStylesPath()));
            Assert.Equal(0, Registry.GetValue(TestFiles.g_strRegistryKey, "DisableStyles", null));
        }
    }
}
