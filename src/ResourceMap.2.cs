using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace SidebarStyler
{
    /// <summary>
    /// Catalogue of the panel images that can be replaced, each with the checksum of its unmodified
    /// image so a changed one can be told apart.
    /// </summary>
    internal static class ResourceMap
    {
        /// <summary>
        /// Builds a fresh array on every call, so callers may change the entries they get without
        /// touching anyone else's copy.
        /// </summary>
        public static ResourceInfo[] GetInfo()
        {
            // The size must match the highest index filled in below plus one; adding an entry
            // means raising 41 and keeping the indexes contiguous, or a null slot will be left.
            ResourceInfo[] resourceInfo = new ResourceInfo[41];
            // Checksums are 20 bytes written in hyphenated hex, the same layout
            // BitConverter.ToString gives for a SHA-1 digest, so a comparison must produce that
            // exact text form.
            resourceInfo[0] = new ResourceInfo(20027, @"Main Window\Add Gadget Button", "55-F9-6A-D6-F0-1D-31-A7-9F-E1-BD-A4-8B-EC-A7-6D-02-2E-55-10", true);
            resourceInfo[1] = new ResourceInfo(20028, @"Main Window\Next Button", "B4-C6-4B-27-00-20-55-C4-FF-40-64-98-9C-D4-52-87-14-73-E9-61", true);
            resourceInfo[2] = new ResourceInfo(20029, @"Main Window\Back Button", "24-2B-39-B2-76-14-EE-63-2E-E1-0F-6A-AF-D0-D7-82-EF-FB-BA-C2", true);
            resourceInfo[3] = new ResourceInfo(20031, @"Main Window\Panel Background", "5C-11-0A-5C-BB-C6-AA-1D-11-8B-64-01-43-43-3D-DC-C8-F7-5E-3D", true);
            resourceInfo[4] = new ResourceInfo(20032, @"Main Window\Panel ToolTip Overlay - Docked on the Right", "F5-54-86-E3-FC-E7-6B-AE-C8-14-7E-06-4C-06-99-80-66-7B-60-F2", true);
            resourceInfo[5] = new ResourceInfo(20033, @"Main Window\Panel ToolTip Overlay - Docked on the Left", "CB-FF-98-90-60-9F-E7-DA-2C-B2-94-BD-24-AE-7F-44-8E-0F-BF-51", true);
            resourceInfo[6] = new ResourceInfo(20023, @"Background\Aero - Always On Top - Docked on the Left", "9A-E1-82-DF-A1-99-22-8D-6C-CE-77-E0-39-7B-1F-01-BC-FB-EC-0B", true);
            resourceInfo[7] = new ResourceInfo(20024, @"Background\Aero - Always On Top - Docked on the Right", "07-5A-48-40-24-2F-F0-D6-CD-15-B1-15-57-50-8B-2B-D4-1B-CA-C1", true);
            resourceInfo[8] = new ResourceInfo(20025, @"Background\Aero - Hovered (Overlay) - Docked on the Left", "D4-C3-A2-D2-5F-B8-D1-9F-C9-D4-D3-45-27-33-5B-51-B5-49-56-B4", true);
            resourceInfo[9] = new ResourceInfo(20026, @"Background\Aero - Hovered (Overlay) - Docked on the Right", "7B-65-24-53-14-4B-85-80-6D-AA-DA-8F-61-A2-44-39-7A-B7-EA-FA", true);
            resourceInfo[10] = new ResourceInfo(20000, @"Background\Aero - Docked on the Left", "8E-C7-B9-7A-52-99-3F-07-4C-3D-ED-DB-04-13-8D-4E-3B-B9-0D-95", true);
            resourceInfo[11] = new ResourceInfo(20001, @"Background\Aero - Docked on the Right", "8F-48-85-88-CB-5A-F3-76-F2-23-43-24-F2-37-A7-F5-EA-97-2F-3F", true);
            resourceInfo[12] = new ResourceInfo(20034, @"Background\None - Docked on the Left", "B9-39-2E-5C-45-17-C6-0B-AF-B9-F1-65-FC-F4-51-7C-50-E8-70-62", true);
            resourceInfo[13] = new ResourceInfo(20035, @"Background\None - Docked on the Right", "D7-9F-36-12-97-CC-57-14-E7-ED-FD-5C-46-75-6F-83-98-2F-98-77", true);
            resourceInfo[14] = new ResourceInfo(20004, @"Common Controls\Horizontal Scroller - Back", "30-53-E3-8A-D3-BF-C4-52-27-77-DC-19-F4-5D-B7-6D-26-E8-04-3A", true);
            resourceInfo[15] = new ResourceInfo(20005, @"Common Controls\Horizontal Scroller - Next", "FA-94-F4-2B-62-56-9E-26-36-B4-A0-49-1A-9D-0F-89-D3-9C-D8-7D", true);
            resourceInfo[16] = new ResourceInfo(20012, @"Common Controls\Gadget Gallery Scroller - Next", "FB-EA-E6-B9-42-0C-26-9E-D1-FA-D0-7F-19-A9-97-8C-31-AF-C8-57", true);
            resourceInfo[17] = new ResourceInfo(20013, @"Common Controls\Gadget Gallery Scroller - Back", "48-FE-D6-8B-B2-62-F1-BD-08-DE-73-6F-89-CA-8F-FC-97-13-BC-5C", true);
            resourceInfo[18] = new ResourceInfo(20016, @"Common Controls\Button", "8A-AF-70-8D-B9-E5-4E-EA-0C-FF-F6-11-A4-FA-8A-1F-96-36-DF-11", true);
            resourceInfo[19] = new ResourceInfo(20020, @"Common Controls\Check Box", "A1-69-3F-90-0A-DE-E3-A0-96-4C-4D-3E-D5-FB-1D-91-49-23-3E-29", true);
            resourceInfo[20] = new ResourceInfo(20021, @"Common Controls\Radio Box", "E5-C1-7C-9D-E0-99-F6-82-2B-EA-20-89-E5-39-8A-B7-C2-BC-70-DE", true);
            // These three are looked up by string name rather than by numeric id, have no known
            // checksum ("?"), and carry false as their last flag.
            resourceInfo[21] = new ResourceInfo("IDB_SIDEBAR_CURVEDBACKGROUNDBOTTOMRIGHT", @"Background (Deprecated)\Curved Sidebar (Right) - Bottom", "?", false);
            resourceInfo[22] = new ResourceInfo("IDB_SIDEBAR_CURVEDBACKGROUNDMIDDLERIGHT", @"Background (Deprecated)\Curved Sidebar (Right) - Middle", "?", false);
            resourceInfo[23] = new ResourceInfo("IDB_SIDEBAR_CURVEDBACKGROUNDTOPRIGHT", @"Background (Deprecated)\Curved Sidebar (Right) - Top", "?", false);
            resourceInfo[24] = new ResourceInfo(4008, @"Gallery\'Download More Gadgets' Image", "54-60-03-4A-B3-03-E8-B2-5D-19-80-D4-21-FC-7C-0E-6B-E9-DE-97", true);
            // Several entries share the label "Gallery\Unknown Image", so the label alone cannot
            // identify an entry; the id must be used.
            resourceInfo[25] = new ResourceInfo(4010, @"Gallery\Unknown Image", "?", false);
            resourceInfo[26] = new ResourceInfo(4011, @"Gallery\Unknown Image", "?", false);
            resourceInfo[27] = new ResourceInfo(4012, @"Gallery\Expander - Styled", "4A-A9-C8-D4-29-4A-54-0F-A0-D7-5E-03-91-5F-52-5C-6D-96-4B-F1", true);
            resourceInfo[28] = new ResourceInfo(4013, @"Gallery\Uninstall Gadget Overlay", "6C-E3-24-C2-64-49-CB-9D-D0-E7-87-E7-4E-B4-B7-35-D2-90-ED-17", true);
            resourceInfo[29] = new ResourceInfo(5004, @"Gallery\Default Gadget Icon", "50-F6-E2-44-C6-CE-06-2A-B2-EB-4D-B7-B2-0D-D3-A4-B8-23-83-29", true);
            resourceInfo[30] = new ResourceInfo(5016, @"Gallery\Unknown Image", "?", false);
            resourceInfo[31] = new ResourceInfo(20014, @"Gallery\List View Selection Overlay", "14-D7-7B-7B-41-F2-06-E6-AA-82-FC-D6-A2-E1-96-F0-13-0E-11-E4", true);
            resourceInfo[32] = new ResourceInfo(20022, @"Gadget Options\Window", "EE-17-DD-28-9D-AB-5B-A5-20-8F-3A-25-65-E3-0D-EA-DF-3A-24-F6", true);
            resourceInfo[33] = new ResourceInfo(20045, @"Gadget Options\Header", "12-D7-44-47-07-74-C1-35-E4-CC-5C-8D-7E-AE-A0-0E-52-3F-B0-95", true);
            resourceInfo[34] = new ResourceInfo(4000, @"Gadget\Close Button (Large)", "1A-59-B8-91-FA-B3-55-34-6F-F7-3A-86-8B-0B-B1-FA-8E-81-72-07", true);
            resourceInfo[35] = new ResourceInfo(4001, @"Gadget\Options Button (Large)", "35-E7-D2-65-AE-81-4E-46-23-33-6B-0D-44-9D-18-DD-C4-D2-C5-6B", true);
            resourceInfo[36] = new ResourceInfo(4002, @"Gadget\Close Button (Small)", "5F-83-EA-78-6E-98-B9-E1-A6-00-03-56-60-0E-15-94-82-33-FB-19", true);
            resourceInfo[37] = new ResourceInfo(4003, @"Gadget\Options Button (Small)", "B2-D1-26-51-2E-BF-0D-0A-8F-7B-B0-64-AF-24-08-AD-E4-C5-C7-4E", true);
            resourceInfo[38] = new ResourceInfo(4005, @"Gadget\Drag Handle (Large)", "93-1D-C4-6F-94-F4-84-C6-4C-5F-3F-F5-49-23-7C-3F-A8-D4-3B-F6", true);
            resourceInfo[39] = new ResourceInfo(4004, @"Gadget\Drag Handle (Small)", "85-0C-3F-58-37-A6-C0-AE-17-99-71-2F-32-35-4F-15-27-37-C5-D1", true);
            resourceInfo[40] = new ResourceInfo(5017, @"Other\Image Placeholder", "1D-C3-B2-CE-47-E6-7E-D5-F7-C6-E7-16-85-DD-7B-DB-62-96-2E-87", true);
            return resourceInfo;
        }
    }
}
