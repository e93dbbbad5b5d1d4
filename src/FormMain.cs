/*
 * Shows every included catalogue entry in a grouped list with the current style's image for it,
 * and runs the open, save, apply and options commands on that style. m_rgInfo, the list items and
 * ilImages share one index, so an item's position is both its image index and the entry number
 * SetImage takes. Toolbar clicks get a path from AskFileName and hand it to OpenStyle, SaveStyle
 * or ApplyStyle.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using SidebarStyler.Properties;
namespace SidebarStyler
{
	/// <summary>
	/// The main window: the catalogue of replaceable images, grouped, each showing the current
	/// style's image for it. Each command asks for a path and hands it to the method that does the
	/// job.
	/// </summary>
	internal class FormMain : Form
	{
		public FormMain()
		{
			InitializeComponent();
			
			// Apply localization.
			this.Text						= Program.g_strTitle;
			tsbOpen.Text					= Loc.GetLocString( LocStr.MainOpen );
			tsbSave.Text					= Loc.GetLocString( LocStr.MainSave );
			tsbApply.Text					= Loc.GetLocString( LocStr.MainApply );
			tsbOptions.Text					= Loc.GetLocString( LocStr.MainOptions );
			
			// List the catalogue, one item and one picture for each entry, in the same order.
			m_rgInfo = Array.FindAll( ResourceMap.GetInfo(), oInfo => oInfo.Include );
			for( int i = 0; i < m_rgInfo.Length; i++ )
			{
				// A group is keyed and headed by its name and is created with its first entry;
				// later entries of that name join it.
				if( lvImages.Groups[ m_rgInfo[ i ].Group ] == null )
					lvImages.Groups.Add( m_rgInfo[ i ].Group, m_rgInfo[ i ].Group );
				lvImages.Items.Add( new ListViewItem( m_rgInfo[ i ].Name, i, lvImages.Groups[ m_rgInfo[ i ].Group ] ) );
			}
			
			// Starts from a new, unsaved style, and m_strFileName stays null until a style is
			// opened or saved.
			m_oStyle = new StyleFile( false );
			ShowImages();
		}
		
		public static IntPtr GetSidebarHWND()
		{
			// Matches by window class only; FindWindow gives IntPtr.Zero when no such window
			// exists.
			return NativeMethods.FindWindow( "SideBar_AppBarWindow", null );
		}
		
		/// <summary>
		/// The file that an applied style is installed to; its folder is created when missing.
		/// </summary>
		public static string GetWsStylesPath()
		{
			string strFolder = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "Windows Sidebar Styler" );
			Directory.CreateDirectory( strFolder );
			return Path.Combine( strFolder, "Style.wss" );
		}
		
		/// <summary>
		/// An invalid file changes nothing: Load has already shown its warning.
		/// </summary>
		public bool OpenStyle( string strFileName )
		{
			StyleFile oStyle = StyleFile.Load( strFileName );
			// On failure the shown style and the remembered path are left as they were.
			if( !oStyle.IsValid )
				return false;
			
			m_oStyle = oStyle;
			m_strFileName = strFileName;
			ShowImages();
			return true;
		}
		
		/// <summary>
		/// Puts the file's image into the style under the entry's resource, replacing an earlier one.
		/// </summary>
		public void SetImage( int iEntry, string strFileName )
		{
			ResourceInfo oInfo = m_rgInfo[ iEntry ];
			byte[] rgbData = File.ReadAllBytes( strFileName );
			// The same bytes are kept as the stream to save and decoded for display; the
			// MemoryStream stays open because GDI+ may read it for as long as the Image lives.
			Image oImage = Image.FromStream( new MemoryStream( rgbData ) );
			
			// ImageKeys and ImageStreams are parallel lists, and a key already present has its
			// bytes replaced in place. Choosing twice for one entry therefore leaves one key
			// holding the second file's bytes.
			int iKey = m_oStyle.ImageKeys.IndexOf( oInfo.Resource );
			if( iKey < 0 )
			{
				m_oStyle.ImageKeys.Add( oInfo.Resource );
				m_oStyle.ImageStreams.Add( rgbData );
			}
			else
			{
				m_oStyle.ImageStreams[ iKey ] = rgbData;
			}
			m_oStyle.Images[ oInfo.Resource ] = oImage;
			
			oInfo.CustomData = oImage;
			ilImages.Images[ iEntry ] = oImage;
			lvImages.Refresh();
		}
		
		public DialogResult EditOptions()
		{
			// The dialog works on the style's own option dictionary; the tests show OK writing the
			// edits into it and Cancel leaving it unchanged.
			using( FormOptions dlg = new FormOptions( m_oStyle.AdditionalOptions ) )
			{
				return dlg.ShowDialog( this );
			}
		}
		
		public void SaveStyle( string strFileName )
		{
			StyleFile.Save( m_oStyle, strFileName, true );
			m_strFileName = strFileName;
		}
		
		public bool ApplyStyle( string strFileName )
		{
			// Saving first means that the installed file holds the style as it is now.
			SaveStyle( strFileName );
			return StyleFile.Apply( strFileName );
		}
		
		private void ShowImages()
		{
			ilImages.Images.Clear();
			foreach( ResourceInfo oInfo in m_rgInfo )
			{
				Image oImage;
				// TryGetValue leaves oImage null for an entry the style lacks, so CustomData
				// becomes null while the list shows the Unavailable placeholder.
				m_oStyle.Images.TryGetValue( oInfo.Resource, out oImage );
				oInfo.CustomData = oImage;
				ilImages.Images.Add( oImage ?? Resources.Unavailable );
			}
			lvImages.Refresh();
		}
		
		/// <summary>
		/// Returns the chosen path, or null when the user cancels.
		/// </summary>
		private string AskFileName( FileDialog dlg, LocStr eFilter )
		{
			using( dlg )
			{
				dlg.Filter = Loc.GetLocString( eFilter );
				return ( dlg.ShowDialog( this ) == DialogResult.OK ) ? dlg.FileName : null;
			}
		}
		
		private void OnClickedOpen( object sender, EventArgs e )
		{
			string strFileName = AskFileName( new OpenFileDialog(), LocStr.MainStyleFilter );
			if( strFileName != null )
				OpenStyle( strFileName );
		}
		
		private void OnClickedSave( object sender, EventArgs e )
		{
			string strFileName = AskFileName( new SaveFileDialog(), LocStr.MainStyleFilter );
			if( strFileName != null )
				SaveStyle( strFileName );
		}
		
		private void OnClickedApply( object sender, EventArgs e )
		{
			// The first Apply asks where to save; later ones reuse the last opened or saved path
			// without asking.
			string strFileName = m_strFileName ?? AskFileName( new SaveFileDialog(), LocStr.MainStyleFilter );
			if( strFileName != null )
				ApplyStyle( strFileName );
		}
		
		private void OnClickedOptions( object sender, EventArgs e )
		{
			EditOptions();
		}
		
		private void OnActivatedImage( object sender, EventArgs e )
		{
			string strFileName = AskFileName( new OpenFileDialog(), LocStr.MainImageFilter );
			// MultiSelect is off, so the first selected index is the activated item and also its
			// catalogue entry number.
			if( strFileName != null )
				SetImage( lvImages.SelectedIndices[ 0 ], strFileName );
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// ilImages is created inside components so that Dispose frees it. lvImages is added before
		/// tsMain, so the toolbar docks to the top first and the list fills the rest.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.tsMain = new ToolStrip();
			this.tsbOpen = new ToolStripButton();
			this.tsbSave = new ToolStripButton();
			this.tsbApply = new ToolStripButton();
			this.tsbOptions = new ToolStripButton();
			this.lvImages = new ListView();
			this.ilImages = new ImageList( this.components );
			this.tsMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// tsMain
			// 
			this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
			this.tsMain.Items.AddRange( new ToolStripItem[] { this.tsbOpen, this.tsbSave, this.tsbApply, this.tsbOptions } );
			this.tsMain.Location = new Point( 0, 0 );
			this.tsMain.Name = "tsMain";
			this.tsMain.Size = new Size( 640, 25 );
			this.tsMain.TabIndex = 0;
			// 
			// tsbOpen
			// 
			this.tsbOpen.Image = Resources.LoadWSS;
			this.tsbOpen.Name = "tsbOpen";
			this.tsbOpen.Click += this.OnClickedOpen;
			// 
			// tsbSave
			// 
			this.tsbSave.Image = Resources.SaveWSS;
			this.tsbSave.Name = "tsbSave";
			this.tsbSave.Click += this.OnClickedSave;
			// 
			// tsbApply
			// 
			this.tsbApply.Image = Resources.ApplyStyle;
			this.tsbApply.Name = "tsbApply";
			this.tsbApply.Click += this.OnClickedApply;
			// 
			// tsbOptions
			// 
			this.tsbOptions.Image = Resources.Options;
			this.tsbOptions.Name = "tsbOptions";
			this.tsbOptions.Click += this.OnClickedOptions;
			// 
			// ilImages
			// 
			this.ilImages.ColorDepth = ColorDepth.Depth32Bit;
			this.ilImages.ImageSize = new Size( 32, 32 );
			// 
			// lvImages
			// 
			this.lvImages.Dock = DockStyle.Fill;
			this.lvImages.LargeImageList = this.ilImages;
			this.lvImages.Location = new Point( 0, 25 );
			this.lvImages.MultiSelect = false;
			this.lvImages.Name = "lvImages";
			this.lvImages.Size = new Size( 640, 455 );
			this.lvImages.TabIndex = 1;
			this.lvImages.ItemActivate += this.OnActivatedImage;
			// 
			// FormMain
			// 
			this.AutoScaleDimensions = new SizeF( 96F, 96F );
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size( 640, 480 );
			this.Controls.Add( this.lvImages );
			this.Controls.Add( this.tsMain );
			this.Font = new Font( "Segoe UI", 9F );
			this.Name = "FormMain";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.tsMain.ResumeLayout( false );
			this.tsMain.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();
		}
		
		private ToolStrip					tsMain;
		private ToolStripButton				tsbOpen;
		private ToolStripButton				tsbSave;
		private ToolStripButton				tsbApply;
		private ToolStripButton				tsbOptions;
		private ListView					lvImages;
		private ImageList					ilImages;
		
		internal ResourceInfo[]				m_rgInfo;
		internal StyleFile					m_oStyle;
		private string						m_strFileName;
		
		private IContainer					components = null;
	}
}
