/*
 * A dialog that takes a file path from the user and imports keyboard definitions from that file as
 * the form closes. The menu handlers only set DialogResult, and the Closing handler does the
 * import unless that result is Abort. If the file is missing or the import returns nonzero, OK on
 * the prompt cancels the close so the user can retry, and Cancel lets the form close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;

namespace KBDTools
{
	/// <summary>
	/// Dialog for importing keyboard definitions from a file.
	/// </summary>
	public class Import_Dlg : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TextBox ImportfileName;
		private System.Windows.Forms.Label ImportLabel;
		private System.Windows.Forms.TextBox ImportInfo;
		private System.Windows.Forms.MenuItem menuImport;
		private System.Windows.Forms.MenuItem importMenuAbort;

		#region Construction and Destruction
		public Import_Dlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.importMenuAbort = new System.Windows.Forms.MenuItem();
			this.menuImport = new System.Windows.Forms.MenuItem();
			this.ImportfileName = new System.Windows.Forms.TextBox();
			this.ImportLabel = new System.Windows.Forms.Label();
			this.ImportInfo = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add( this.importMenuAbort );
			this.mainMenu1.MenuItems.Add( this.menuImport );
			// 
			// importMenuAbort
			// 
			this.importMenuAbort.Text = "Abort";
			this.importMenuAbort.Click += new System.EventHandler(this.MenuAbort_Click);
			// 
			// menuImport
			// 
			this.menuImport.Text = "Import";
			this.menuImport.Click += new System.EventHandler(this.MenuImport_Click);
			// 
			// ImportfileName
			// 
			this.ImportfileName.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.ImportfileName.Location = new System.Drawing.Point(4, 36);
			this.ImportfileName.Name = "ImportfileName";
			this.ImportfileName.Size = new System.Drawing.Size(233, 21);
			this.ImportfileName.TabIndex = 0;

			// 
			// ImportLabel
			// 
			this.ImportLabel.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.ImportLabel.Location = new System.Drawing.Point(4, 10);
			this.ImportLabel.Name = "ImportLabel";
			this.ImportLabel.Size = new System.Drawing.Size(233, 20);
			this.ImportLabel.Text = "label1";
			// 
			// ImportInfo
			// 
			this.ImportInfo.AcceptsReturn = true;
			this.ImportInfo.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.ImportInfo.Location = new System.Drawing.Point(4, 63);
			this.ImportInfo.Multiline = true;
			this.ImportInfo.Name = "ImportInfo";
			this.ImportInfo.ReadOnly = true;
			this.ImportInfo.Size = new System.Drawing.Size(233, 196);
			this.ImportInfo.TabIndex = 2;
			
			//
			// Import_Dlg
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size( 240, 268 );
			this.ControlBox = false;
			this.Controls.Add( this.ImportInfo );
			this.Controls.Add( this.ImportLabel );
			this.Controls.Add( this.ImportfileName );
			this.Menu = this.mainMenu1;
			this.AutoScroll = true;
			this.MinimizeBox = false;
			this.Name = "Import_Dlg";
			this.Text = "Import";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.Import_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Import_Closing);
			this.ResumeLayout( false );

		}
		#endregion

		#region Event Handling
		private void Import_Load(object sender, System.EventArgs e)
		{
			// The designer leaves placeholder text such as "label1", so every caption is replaced
			// here with KBDTools strings.
			this.Text = KBDTools.STR_IMPORT_DLG_TEXT;
			ImportLabel.Text = KBDTools.STR_LBL_IMPORT;
			ImportInfo.Text = KBDTools.STR_IMPORT_INFO_TEXT;
			menuImport.Text = KBDTools.STR_MENUIMPORT_TEXT;
			importMenuAbort.Text = KBDTools.STR_MENUABORT_TEXT;
		}
		private void Import_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Abort skips the file check and import entirely, so the form closes even with an
			// empty path.
			if (this.DialogResult == System.Windows.Forms.DialogResult.Abort)
				return; // always abort if canceled

			if( File.Exists( ImportfileName.Text ) )
			{
				// Any nonzero return counts as failure; the code itself is not shown to the user.
				int err = Imported.ImportKeysEx(Program.HighKbdNum, ImportfileName.Text, false);
				if (err != 0)
				{
					// Choosing Cancel here lets the form close with DialogResult still OK, even
					// though the import failed.
					if( MessageBox.Show( KBDTools.STR_ERRORUNKNOWN + KBDTools.STR_ERRORINSTRUCT, KBDTools.STR_IMPORT_ERROR, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1 ) == DialogResult.OK )
					{
						e.Cancel = true; // Retry import
						return;
					}
				}
			}
			else
			{
				if( MessageBox.Show( KBDTools.STR_FILENOTFOUND + KBDTools.STR_ERRORINSTRUCT, KBDTools.STR_IMPORT_ERROR, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1 ) == DialogResult.OK )
				{
					e.Cancel = true; // Retry import
				}
			}
		}
		/// <summary>
		/// Setting DialogResult starts the close, which runs Import_Closing, where the import
		/// happens.
		/// </summary>
		private void MenuImport_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void MenuAbort_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Abort;
		}
		#endregion

	}
}
