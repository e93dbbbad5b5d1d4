/*
 * Lets the user edit a style's options dictionary, which the caller passes in and keeps a
 * reference to. The constructor localizes the captions and copies the recognized keys into the
 * check boxes and text boxes. It then fills any author field that is still empty from
 * StyleFile.GetDefaultOptions. OK writes every control back into that same dictionary, so the
 * caller sees the edits without a return value, and stores the author details under the current
 * user's registry key. Cancel only closes, leaving the dictionary as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Win32;
namespace SidebarStyler
{
	internal class FormOptions : Form
	{
		public FormOptions( Dictionary<string, object> dictAdditionalOptions )
		{
			m_dictAdditionalOptions = dictAdditionalOptions;
			InitializeComponent();
			
			// Apply localization.
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			lblNote.Text					= Loc.GetLocString( LocStr.OptionsNote );
			btnOk.Text						= Loc.GetLocString( LocStr.OptionsOK );
			btnCancel.Text					= Loc.GetLocString( LocStr.OptionsCancel );
			gbDetails.Text					= Loc.GetLocString( LocStr.OptionsGBStyle );
			gbUI.Text						= Loc.GetLocString( LocStr.OptionsGBUI );
			lblStyleName.Text				= Loc.GetLocString( LocStr.OptionsStyleName );
			lblStyleDesc.Text				= Loc.GetLocString( LocStr.OptionsStyleDesc );
			cbAuthorSave.Text				= Loc.GetLocString( LocStr.OptionsAuthorSave );
			lblAuthorMail.Text				= Loc.GetLocString( LocStr.OptionsAuthorMail );
			lblAuthorWeb.Text				= Loc.GetLocString( LocStr.OptionsAuthorWeb );
			lblAuthorName.Text				= Loc.GetLocString( LocStr.OptionsAuthorName );
			btnOptChangeGdtFont.Text		= Loc.GetLocString( LocStr.OptionsUIChangeGdtFont_Choose );
			btnOptChangeFont.Text			= Loc.GetLocString( LocStr.OptionsUIChangeFont_Choose );
			cbOptChangeGdtFont.Text			= Loc.GetLocString( LocStr.OptionsUIChangeGdtFont );
			cbOptChangeFont.Text			= Loc.GetLocString( LocStr.OptionsUIChangeFont );
			cbOptPreserveTransp.Text		= Loc.GetLocString( LocStr.OptionsUITrans );
			cbOptResizable.Text				= Loc.GetLocString( LocStr.OptionsUIResizable );
			this.Text						= Loc.GetLocString( LocStr.OptionsWindowTitle );
			
			// Apply existing settings.
			
			object o;
			// Only the seven keys in the switch are read and any other key is skipped. Each cast
			// assumes the stored type, so a key holding a value of another type throws
			// InvalidCastException here.
			foreach( string key in m_dictAdditionalOptions.Keys )
			{
				o = m_dictAdditionalOptions[ key ];
				
				switch( key )
				{
					case "OptPreserveTransparency":
						cbOptPreserveTransp.Checked = ( bool )o;
						break;
					
					case "OptResizing":
						cbOptResizable.Checked = ( bool )o;
						break;
					
					case "OptAuthor":
						tbAuthorName.Text = ( string )o;
						break;
						
					case "OptAuthorEmail":
						tbAuthorMail.Text = ( string )o;
						break;
						
					case "OptAuthorWebSite":
						tbAuthorWeb.Text = ( string )o;
						break;
						
					case "OptStyleName":
						tbStyleName.Text = ( string )o;
						break;
						
					case "OptStyleDescription":
						tbStyleDesc.Text = ( string )o;
						break;
				}
			}
			
			// fill in the default author details where none are set
			
			Dictionary<string, object> dictDefault = StyleFile.GetDefaultOptions();
			
			// This runs after the loop, so a non-empty value from the dictionary always wins over
			// the default. The indexer throws KeyNotFoundException if the defaults lack one of
			// these three keys.
			if( string.IsNullOrEmpty( tbAuthorName.Text ) )
			{
				tbAuthorName.Text = ( string )dictDefault[ "OptAuthor" ];
			}
			
			if( string.IsNullOrEmpty( tbAuthorMail.Text ) )
			{
				tbAuthorMail.Text = ( string )dictDefault[ "OptAuthorEmail" ];
			}
			
			if( string.IsNullOrEmpty( tbAuthorWeb.Text ) )
			{
				tbAuthorWeb.Text = ( string )dictDefault[ "OptAuthorWebSite" ];
			}
		}
		
		/// <summary>
		/// All seven keys are assigned whatever was loaded, which adds any key that was missing.
		/// The key strings must match the constructor's switch cases or values will not round-trip.
		/// </summary>
		private void OnClickedOk( object sender, EventArgs e )
		{
			// Copy to the options.
			m_dictAdditionalOptions[ "OptPreserveTransparency" ]	=   cbOptPreserveTransp	.Checked;
			m_dictAdditionalOptions[ "OptResizing" ]				=   cbOptResizable		.Checked;
			m_dictAdditionalOptions[ "OptAuthor" ]					=   tbAuthorName		.Text;
			m_dictAdditionalOptions[ "OptAuthorEmail" ]				=   tbAuthorMail		.Text;
			m_dictAdditionalOptions[ "OptAuthorWebSite" ]			=   tbAuthorWeb			.Text;
			m_dictAdditionalOptions[ "OptStyleName" ]				=   tbStyleName			.Text;
			m_dictAdditionalOptions[ "OptStyleDescription" ]		=   tbStyleDesc			.Text;
			
			// save author details for default, so next time I will not have to enter them again.
			
			try
			{
				string a, m, w;
				
				// With the box unchecked, empty strings are written, which overwrites previously
				// saved details rather than keeping them.
				if( cbAuthorSave.Checked )
				{
					a = tbAuthorName.Text;
					m = tbAuthorMail.Text;
					w = tbAuthorWeb.Text;
				}
				else
				{
					a = "";
					m = "";
					w = "";
				}
				
				// Registry.SetValue creates the key if it does not exist. Any failure, such as
				// denied access, is swallowed by the empty catch so the dialog still closes.
				const string subkey = "HKEY_CURRENT_USER\\SOFTWARE\\Calvazo Talmevio\\Windows Sidebar Styler";
				
				Registry.SetValue( subkey, "OptAuthor",         a );
				Registry.SetValue( subkey, "OptAuthorEmail",    m );
				Registry.SetValue( subkey, "OptAuthorWebSite",  w );
			}
			catch {}
			
			this.Close();
		}
		
		/// <summary>
		/// The dictionary is left untouched; the button's DialogResult.Cancel becomes the dialog's
		/// result.
		/// </summary>
		private void OnClickedCancel( object sender, EventArgs e )
		{
			this.Close();
		}
		
		/// <summary>
		/// The designer container is disposed only when disposing is true; the base call then
		/// releases the form and its child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// The two font check boxes and their buttons are created but hidden. AutoScaleMode.Dpi
		/// with a 96 dpi base rescales the fixed pixel layout to the screen's DPI.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbUI = new GroupBox();
			this.btnOptChangeGdtFont = new Button();
			this.btnOptChangeFont = new Button();
			this.cbOptChangeGdtFont = new CheckBox();
			this.cbOptChangeFont = new CheckBox();
			this.cbOptPreserveTransp = new CheckBox();
			this.cbOptResizable = new CheckBox();
			this.gbDetails = new GroupBox();
			this.tbStyleDesc = new TextBox();
			this.tbStyleName = new TextBox();
			this.tbAuthorMail = new TextBox();
			this.lblStyleName = new Label();
			this.lblStyleDesc = new Label();
			this.cbAuthorSave = new CheckBox();
			this.lblAuthorMail = new Label();
			this.tbAuthorWeb = new TextBox();
			this.lblAuthorWeb = new Label();
			this.tbAuthorName = new TextBox();
			this.lblAuthorName = new Label();
			this.btnCancel = new Button();
			this.btnOk = new Button();
			this.lblNote = new Label();
			this.gbUI.SuspendLayout();
			this.gbDetails.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbUI
			// 
			this.gbUI.Anchor = ( ( AnchorStyles )( ( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) ) );
			this.gbUI.Controls.Add( this.btnOptChangeGdtFont );
			this.gbUI.Controls.Add( this.btnOptChangeFont );
			this.gbUI.Controls.Add( this.cbOptChangeGdtFont );
			this.gbUI.Controls.Add( this.cbOptChangeFont );
			this.gbUI.Controls.Add( this.cbOptPreserveTransp );
			this.gbUI.Controls.Add( this.cbOptResizable );
			this.gbUI.FlatStyle = FlatStyle.System;
			this.gbUI.Location = new Point( 12, 53 );
			this.gbUI.Name = "gbUI";
			this.gbUI.Size = new Size( 450, 80 );
			this.gbUI.TabIndex = 1;
			this.gbUI.TabStop = false;
			// 
			// btnOptChangeGdtFont
			// 
			this.btnOptChangeGdtFont.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Top | AnchorStyles.Right ) ) );
			this.btnOptChangeGdtFont.FlatStyle = FlatStyle.System;
			this.btnOptChangeGdtFont.Location = new Point( 365, 106 );
			this.btnOptChangeGdtFont.Name = "btnOptChangeGdtFont";
			this.btnOptChangeGdtFont.Size = new Size( 75, 23 );
			this.btnOptChangeGdtFont.TabIndex = 5;
			this.btnOptChangeGdtFont.UseVisualStyleBackColor = true;
			this.btnOptChangeGdtFont.Visible = false;
			// 
			// btnOptChangeFont
			// 
			this.btnOptChangeFont.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Top | AnchorStyles.Right ) ) );
			this.btnOptChangeFont.FlatStyle = FlatStyle.System;
			this.btnOptChangeFont.Location = new Point( 365, 77 );
			this.btnOptChangeFont.Name = "btnOptChangeFont";
			this.btnOptChangeFont.Size = new Size( 75, 23 );
			this.btnOptChangeFont.TabIndex = 3;
			this.btnOptChangeFont.UseVisualStyleBackColor = true;
			this.btnOptChangeFont.Visible = false;
			// 
			// cbOptChangeGdtFont
			// 
			this.cbOptChangeGdtFont.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.cbOptChangeGdtFont.FlatStyle = FlatStyle.System;
			this.cbOptChangeGdtFont.Location = new Point( 13, 105 );
			this.cbOptChangeGdtFont.Name = "cbOptChangeGdtFont";
			this.cbOptChangeGdtFont.Size = new Size( 341, 26 );
			this.cbOptChangeGdtFont.TabIndex = 4;
			this.cbOptChangeGdtFont.UseVisualStyleBackColor = true;
			this.cbOptChangeGdtFont.Visible = false;
			// 
			// cbOptChangeFont
			// 
			this.cbOptChangeFont.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.cbOptChangeFont.FlatStyle = FlatStyle.System;
			this.cbOptChangeFont.Location = new Point( 13, 76 );
			this.cbOptChangeFont.Name = "cbOptChangeFont";
			this.cbOptChangeFont.Size = new Size( 341, 26 );
			this.cbOptChangeFont.TabIndex = 2;
			this.cbOptChangeFont.UseVisualStyleBackColor = true;
			this.cbOptChangeFont.Visible = false;
			// 
			// cbOptPreserveTransp
			// 
			this.cbOptPreserveTransp.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.cbOptPreserveTransp.FlatStyle = FlatStyle.System;
			this.cbOptPreserveTransp.Location = new Point( 13, 47 );
			this.cbOptPreserveTransp.Name = "cbOptPreserveTransp";
			this.cbOptPreserveTransp.Size = new Size( 427, 26 );
			this.cbOptPreserveTransp.TabIndex = 1;
			this.cbOptPreserveTransp.UseVisualStyleBackColor = true;
			// 
			// cbOptResizable
			// 
			this.cbOptResizable.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.cbOptResizable.FlatStyle = FlatStyle.System;
			this.cbOptResizable.Location = new Point( 13, 18 );
			this.cbOptResizable.Name = "cbOptResizable";
			this.cbOptResizable.Size = new Size( 427, 26 );
			this.cbOptResizable.TabIndex = 0;
			this.cbOptResizable.UseVisualStyleBackColor = true;
			// 
			// gbDetails
			// 
			this.gbDetails.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.gbDetails.Controls.Add( this.tbStyleDesc );
			this.gbDetails.Controls.Add( this.tbStyleName );
			this.gbDetails.Controls.Add( this.tbAuthorMail );
			this.gbDetails.Controls.Add( this.lblStyleName );
			this.gbDetails.Controls.Add( this.lblStyleDesc );
			this.gbDetails.Controls.Add( this.cbAuthorSave );
			this.gbDetails.Controls.Add( this.lblAuthorMail );
			this.gbDetails.Controls.Add( this.tbAuthorWeb );
			this.gbDetails.Controls.Add( this.lblAuthorWeb );
			this.gbDetails.Controls.Add( this.tbAuthorName );
			this.gbDetails.Controls.Add( this.lblAuthorName );
			this.gbDetails.FlatStyle = FlatStyle.System;
			this.gbDetails.Location = new Point( 12, 139 );
			this.gbDetails.Name = "gbDetails";
			this.gbDetails.Size = new Size( 450, 221 );
			this.gbDetails.TabIndex = 2;
			this.gbDetails.TabStop = false;
			// 
			// tbStyleDesc
			// 
			this.tbStyleDesc.AcceptsReturn = true;
			this.tbStyleDesc.Anchor = ( ( AnchorStyles )( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom )  | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.tbStyleDesc.Location = new Point( 189, 168 );
			this.tbStyleDesc.Multiline = true;
			this.tbStyleDesc.Name = "tbStyleDesc";
			this.tbStyleDesc.ScrollBars = ScrollBars.Vertical;
			this.tbStyleDesc.Size = new Size( 253, 42 );
			this.tbStyleDesc.TabIndex = 10;
			// 
			// tbStyleName
			// 
			this.tbStyleName.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.tbStyleName.Location = new Point( 189, 139 );
			this.tbStyleName.Name = "tbStyleName";
			this.tbStyleName.Size = new Size( 180, 23 );
			this.tbStyleName.TabIndex = 8;
			// 
			// tbAuthorMail
			// 
			this.tbAuthorMail.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.tbAuthorMail.Location = new Point( 189, 78 );
			this.tbAuthorMail.Name = "tbAuthorMail";
			this.tbAuthorMail.Size = new Size( 180, 23 );
			this.tbAuthorMail.TabIndex = 5;
			// 
			// lblStyleName
			// 
			this.lblStyleName.FlatStyle = FlatStyle.System;
			this.lblStyleName.Location = new Point( 10, 142 );
			this.lblStyleName.Name = "lblStyleName";
			this.lblStyleName.Size = new Size( 173, 20 );
			this.lblStyleName.TabIndex = 7;
			// 
			// lblStyleDesc
			// 
			this.lblStyleDesc.FlatStyle = FlatStyle.System;
			this.lblStyleDesc.Location = new Point( 10, 171 );
			this.lblStyleDesc.Name = "lblStyleDesc";
			this.lblStyleDesc.Size = new Size( 173, 20 );
			this.lblStyleDesc.TabIndex = 9;
			// 
			// cbAuthorSave
			// 
			this.cbAuthorSave.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.cbAuthorSave.Checked = true;
			this.cbAuthorSave.CheckState = CheckState.Checked;
			this.cbAuthorSave.FlatStyle = FlatStyle.System;
			this.cbAuthorSave.Location = new Point( 13, 107 );
			this.cbAuthorSave.Name = "cbAuthorSave";
			this.cbAuthorSave.Size = new Size( 427, 18 );
			this.cbAuthorSave.TabIndex = 6;
			this.cbAuthorSave.UseVisualStyleBackColor = true;
			// 
			// lblAuthorMail
			// 
			this.lblAuthorMail.FlatStyle = FlatStyle.System;
			this.lblAuthorMail.Location = new Point( 10, 81 );
			this.lblAuthorMail.Name = "lblAuthorMail";
			this.lblAuthorMail.Size = new Size( 173, 20 );
			this.lblAuthorMail.TabIndex = 4;
			// 
			// tbAuthorWeb
			// 
			this.tbAuthorWeb.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.tbAuthorWeb.Location = new Point( 189, 49 );
			this.tbAuthorWeb.Name = "tbAuthorWeb";
			this.tbAuthorWeb.Size = new Size( 180, 23 );
			this.tbAuthorWeb.TabIndex = 3;
			// 
			// lblAuthorWeb
			// 
			this.lblAuthorWeb.FlatStyle = FlatStyle.System;
			this.lblAuthorWeb.Location = new Point( 10, 52 );
			this.lblAuthorWeb.Name = "lblAuthorWeb";
			this.lblAuthorWeb.Size = new Size( 173, 20 );
			this.lblAuthorWeb.TabIndex = 2;
			// 
			// tbAuthorName
			// 
			this.tbAuthorName.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.tbAuthorName.Location = new Point( 189, 20 );
			this.tbAuthorName.Name = "tbAuthorName";
			this.tbAuthorName.Size = new Size( 180, 23 );
			this.tbAuthorName.TabIndex = 1;
			// 
			// lblAuthorName
			// 
			this.lblAuthorName.FlatStyle = FlatStyle.System;
			this.lblAuthorName.Location = new Point( 10, 23 );
			this.lblAuthorName.Name = "lblAuthorName";
			this.lblAuthorName.Size = new Size( 173, 20 );
			this.lblAuthorName.TabIndex = 0;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.FlatStyle = FlatStyle.System;
			this.btnCancel.Location = new Point( 387, 369 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size( 75, 23 );
			this.btnCancel.TabIndex = 4;
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += this.OnClickedCancel;
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.FlatStyle = FlatStyle.System;
			this.btnOk.Location = new Point( 306, 369 );
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size( 75, 23 );
			this.btnOk.TabIndex = 3;
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += this.OnClickedOk;
			// 
			// lblNote
			// 
			this.lblNote.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )  | AnchorStyles.Right ) ) );
			this.lblNote.Location = new Point( 12, 1 );
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new Size( 450, 49 );
			this.lblNote.TabIndex = 0;
			this.lblNote.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// FormOptions
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new SizeF( 96F, 96F );
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size( 474, 404 );
			this.Controls.Add( this.btnOk );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.gbDetails );
			this.Controls.Add( this.gbUI );
			this.Controls.Add( this.lblNote );
			this.DoubleBuffered = true;
			this.Font = new Font( "Segoe UI", 9F );
			this.Margin = new Padding( 3, 4, 3, 4 );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.gbUI.ResumeLayout( false );
			this.gbDetails.ResumeLayout( false );
			this.gbDetails.PerformLayout();
			this.ResumeLayout( false );
		}
		
		private GroupBox					gbUI;
		private GroupBox					gbDetails;
		
		private Button						btnCancel;
		private Button						btnOk;
		private Label						lblAuthorName;
		private TextBox						tbAuthorWeb;
		private Label						lblAuthorWeb;
		
		private TextBox						tbAuthorName;
		private TextBox						tbStyleDesc;
		private TextBox						tbAuthorMail;
		private Label						lblStyleDesc;
		private Label						lblAuthorMail;
		private TextBox						tbStyleName;
		private Label						lblStyleName;
		private Label						lblNote;
		private CheckBox					cbOptResizable;
		private CheckBox					cbOptChangeGdtFont;
		private CheckBox					cbOptChangeFont;
		private CheckBox					cbOptPreserveTransp;
		private Button						btnOptChangeGdtFont;
		private Button						btnOptChangeFont;
		private CheckBox					cbAuthorSave;
		
		/// <summary>
		/// This is the caller's own dictionary, not a copy; only OnClickedOk writes to it.
		/// </summary>
		private Dictionary<string, object>	m_dictAdditionalOptions;
		
		private IContainer					components = null;
	}
}
