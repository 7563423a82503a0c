namespace KBDTools
{
    using System;
    using System.Windows.Forms;

    public partial class MainDlg : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuAddKey;
        private System.Windows.Forms.MenuItem menuMenu;
        private System.Windows.Forms.MenuItem menuImport;
        private System.Windows.Forms.MenuItem menuExport;
        private System.Windows.Forms.MenuItem menuRestore;
        private System.Windows.Forms.MenuItem menuAbout;
        private System.Windows.Forms.MenuItem menuAbort;
        private System.Windows.Forms.ComboBox planeList;
        private System.Windows.Forms.Label physicalKeyLabel;
        private System.Windows.Forms.ComboBox physicalKeyList;
        private System.Windows.Forms.Label keyValueLabel;
        private System.Windows.Forms.ComboBox keyValueList;
        private System.Windows.Forms.Label currentLabel;
        private System.Windows.Forms.Label defaultLabel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuAddKey = new System.Windows.Forms.MenuItem();
            this.menuMenu = new System.Windows.Forms.MenuItem();
            this.menuImport = new System.Windows.Forms.MenuItem();
            this.menuExport = new System.Windows.Forms.MenuItem();
            this.menuRestore = new System.Windows.Forms.MenuItem();
            this.menuAbout = new System.Windows.Forms.MenuItem();
            this.menuAbort = new System.Windows.Forms.MenuItem();
            this.planeList = new System.Windows.Forms.ComboBox();
            this.physicalKeyLabel = new System.Windows.Forms.Label();
            this.physicalKeyList = new System.Windows.Forms.ComboBox();
            this.keyValueLabel = new System.Windows.Forms.Label();
            this.keyValueList = new System.Windows.Forms.ComboBox();
            this.currentLabel = new System.Windows.Forms.Label();
            this.defaultLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuAddKey);
            this.mainMenu1.MenuItems.Add(this.menuMenu);
            // 
            // menuAddKey
            // 
            this.menuAddKey.Text = "Add Key";
            this.menuAddKey.Click += new System.EventHandler(this.MenuAddKey_Click);
            // 
            // menuMenu
            // 
            this.menuMenu.MenuItems.Add(this.menuImport);
            this.menuMenu.MenuItems.Add(this.menuExport);
            this.menuMenu.MenuItems.Add(this.menuRestore);
            this.menuMenu.MenuItems.Add(this.menuAbout);
            this.menuMenu.MenuItems.Add(this.menuAbort);
            this.menuMenu.Text = "Menu";
            // 
            // menuImport
            // 
            this.menuImport.Text = "Import...";
            this.menuImport.Click += new System.EventHandler(this.MenuImport_Click);
            // 
            // menuExport
            // 
            this.menuExport.Text = "Export...";
            this.menuExport.Click += new System.EventHandler(this.MenuExport_Click);
            // 
            // menuRestore
            // 
            this.menuRestore.Text = "Restore Defaults";
            this.menuRestore.Click += new System.EventHandler(this.MenuRestore_Click);
            // 
            // menuAbout
            // 
            this.menuAbout.Text = "About";
            this.menuAbout.Click += new System.EventHandler(this.MenuAbout_Click);
            // 
            // menuAbort
            // 
            this.menuAbort.Text = "Abort";
            this.menuAbort.Click += new System.EventHandler(this.MenuAbort_Click);
            // 
            // planeList
            // 
            this.planeList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.planeList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.planeList.Location = new System.Drawing.Point(4, 6);
            this.planeList.Name = "planeList";
            this.planeList.Size = new System.Drawing.Size(233, 22);
            this.planeList.TabIndex = 0;
            this.planeList.SelectedIndexChanged += new System.EventHandler(this.Selection_Changed);
            // 
            // physicalKeyLabel
            // 
            this.physicalKeyLabel.Location = new System.Drawing.Point(4, 36);
            this.physicalKeyLabel.Name = "physicalKeyLabel";
            this.physicalKeyLabel.Size = new System.Drawing.Size(233, 20);
            this.physicalKeyLabel.Text = "Physical key:";
            // 
            // physicalKeyList
            // 
            this.physicalKeyList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.physicalKeyList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.physicalKeyList.Location = new System.Drawing.Point(4, 58);
            this.physicalKeyList.Name = "physicalKeyList";
            this.physicalKeyList.Size = new System.Drawing.Size(233, 22);
            this.physicalKeyList.TabIndex = 1;
            this.physicalKeyList.SelectedIndexChanged += new System.EventHandler(this.Selection_Changed);
            // 
            // keyValueLabel
            // 
            this.keyValueLabel.Location = new System.Drawing.Point(4, 88);
            this.keyValueLabel.Name = "keyValueLabel";
            this.keyValueLabel.Size = new System.Drawing.Size(233, 20);
            this.keyValueLabel.Text = "Key value:";
            // 
            // keyValueList
            // 
            this.keyValueList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.keyValueList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.keyValueList.Location = new System.Drawing.Point(4, 110);
            this.keyValueList.Name = "keyValueList";
            this.keyValueList.Size = new System.Drawing.Size(233, 22);
            this.keyValueList.TabIndex = 2;
            // 
            // currentLabel
            // 
            this.currentLabel.Location = new System.Drawing.Point(4, 146);
            this.currentLabel.Name = "currentLabel";
            this.currentLabel.Size = new System.Drawing.Size(233, 40);
            // 
            // defaultLabel
            // 
            this.defaultLabel.Location = new System.Drawing.Point(4, 192);
            this.defaultLabel.Name = "defaultLabel";
            this.defaultLabel.Size = new System.Drawing.Size(233, 40);
            // 
            // MainDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.defaultLabel);
            this.Controls.Add(this.currentLabel);
            this.Controls.Add(this.keyValueList);
            this.Controls.Add(this.keyValueLabel);
            this.Controls.Add(this.physicalKeyList);
            this.Controls.Add(this.physicalKeyLabel);
            this.Controls.Add(this.planeList);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "MainDlg";
            this.Text = "KBDTools";
            this.Load += new System.EventHandler(this.MainDlg_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainDlg_Closing);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
