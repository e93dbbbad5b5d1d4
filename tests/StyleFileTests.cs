/*
 * Writes style files to temporary paths and checks how StyleFile saves, loads and rejects them.
 * TestFiles makes unique paths, small PNG files and hand-built files that start with the style
 * signature, so each test can feed Load exactly the bytes it needs. Tests that touch the
 * remembered author use the same registry key that FormMainTests uses.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Xunit;

// WinForms and the registry are shared by every test, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SidebarStyler.Tests
{
    static class TestFiles
    {
        public const string g_strRegistryKey = "HKEY_CURRENT_USER\\SOFTWARE\\Calvazo Talmevio\\Windows Sidebar Styler";

        public static string NewPath(string strExtension)
        {
            // A new Guid per call keeps tests from reusing each other's files.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + strExtension);
        }

        public static string WritePng(Color oColor)
        {
            string strPath = NewPath(".png");
            using (Bitmap oBitmap = new Bitmap(3, 3))
            {
                // A 3 by 3 bitmap with one coloured centre pixel, so images of different colours
                // differ.
                oBitmap.SetPixel(1, 1, oColor);
                oBitmap.Save(strPath, ImageFormat.Png);
            }
            return strPath;
        }

        public static void WriteFile(string strPath, params Action<BinaryWriter>[] rgWrite)
        {
            using (BinaryWriter oWriter = new BinaryWriter(File.Create(strPath)))
            {
                // BinaryWriter writes these chars in its default UTF-8 encoding, one byte each,
                // and the actions append the remaining fields.
                oWriter.Write("SBRSTL".ToCharArray());
                foreach (Action<BinaryWriter> write in rgWrite)
                    write(oWriter);
            }
        }
    }

    public class StyleFileTests
    {
        [Fact]
        public void SavedStyleLoadsBackWithTheSameImagesAndOptions()
        {
            byte[] rgbImage = File.ReadAllBytes(TestFiles.WritePng(Color.Red));
            StyleFile oStyle = new StyleFile(true);
            oStyle.ImageKeys.Add("#20027");
            oStyle.ImageStreams.Add(rgbImage);
            oStyle.AdditionalOptions["OptResizing"] = true;
            oStyle.AdditionalOptions["OptWidth"] = 150;
            oStyle.AdditionalOptions["OptStyleName"] = "Red";
            string strPath = TestFiles.NewPath(".wss");

            StyleFile.Save(oStyle, strPath, false);
            StyleFile oLoaded = StyleFile.Load(strPath, false);

            Assert.True(oLoaded.IsValid);
            Assert.Equal(new Version(2, 0), oLoaded.FormatVersion);
            Assert.Equal(new[] { "#20027" }, oLoaded.ImageKeys);
            Assert.Equal(rgbImage, oLoaded.ImageStreams[0]);
            Assert.Equal(3, oLoaded.Images["#20027"].Width);
            Assert.Equal(true, oLoaded.AdditionalOptions["OptResizing"]);
            // An int option comes back as a long, so the expected value is 150L.
            Assert.Equal(150L, oLoaded.AdditionalOptions["OptWidth"]);
            Assert.Equal("Red", oLoaded.AdditionalOptions["OptStyleName"]);

            // Adds 127 more keys for 128 in all, and the second save must load with every one of
            // them.
            for (int i = 1; i < 128; i++)
            {
                oStyle.ImageKeys.Add("#" + (20027 + i));
                oStyle.ImageStreams.Add(rgbImage);
            }
            StyleFile.Save(oStyle, strPath, false);
            Assert.Equal(128, StyleFile.Load(strPath, false).ImageKeys.Count);
        }

        [Fact]
        public void LoadMarksUnreadableFilesInvalid()
        {
            string strNotStyle = TestFiles.NewPath(".wss");
            File.WriteAllText(strNotStyle, "This is a plain text file.");

            StyleFile oStyle = new StyleFile(true);
            oStyle.ImageKeys.Add("#20027");
            oStyle.ImageStreams.Add(File.ReadAllBytes(TestFiles.WritePng(Color.Blue)));
            string strDamaged = TestFiles.NewPath(".wss");
            StyleFile.Save(oStyle, strDamaged, false);
            byte[] rgbFile = File.ReadAllBytes(strDamaged);
            // Inverts every bit of one byte near the end, so Load must notice the damage.
            rgbFile[rgbFile.Length - 20] ^= 0xFF;
            File.WriteAllBytes(strDamaged, rgbFile);

            string strNewer = TestFiles.NewPath(".wss");
            // The signature followed by the two version bytes 0 and 3; Load must refuse this file.
            TestFiles.WriteFile(strNewer, w => w.Write((byte)0), w => w.Write((byte)3));

            Assert.False(StyleFile.Load(strNotStyle, false).IsValid);
            Assert.False(StyleFile.Load(strDamaged, false).IsValid);
            Assert.False(StyleFile.Load(strNewer, false).IsValid);
        }

        [Fact]
        public void OldFormatFileGivesItsResizingFlag()
        {
            string strPath = TestFiles.NewPath(".wss");
            // Signature, version bytes 0 and 1, then three ints; Load must accept this file and
            // report resizing on.
            TestFiles.WriteFile(strPath, w => w.Write((byte)0), w => w.Write((byte)1), w => w.Write(0), w => w.Write(0), w => w.Write(1));

            StyleFile oStyle = StyleFile.Load(strPath, false);

            Assert.True(oStyle.IsValid);
            Assert.Equal(true, oStyle.AdditionalOptions["OptResizing"]);
        }

        [Fact]
        public void SaveRefusesAnOptionOfAnUnsupportedType()
        {
            StyleFile oStyle = new StyleFile(true);
            // A double option, which Save must leave out of the file.
            oStyle.AdditionalOptions["OptScale"] = 1.5;
            string strPath = TestFiles.NewPath(".wss");

            StyleFile.Save(oStyle, strPath, false);

            // The option's name must not appear anywhere in the file's bytes read as ASCII.
            Assert.DoesNotContain("OptScale", Encoding.ASCII.GetString(File.ReadAllBytes(strPath)));
        }

        [Fact]
        public void NewStyleWithNoRememberedAuthorSaves()
        {
            // Removes the remembered settings, if any; false stops DeleteSubKeyTree from throwing
            // when the key is missing.
            Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\Calvazo Talmevio", false);
            string strPath = TestFiles.NewPath(".wss");

            StyleFile.Save(new StyleFile(false), strPath, false);

            // With nothing remembered, a new style's author option saves and loads as an empty
            // string.
            Assert.Equal("", StyleFile.Load(strPath, false).GetOption("OptAuthor"));
        }
    }
}
