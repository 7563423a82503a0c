namespace KBDTools
{
    using System;
    using System.Windows.Forms;

    public partial class Export_Dlg : global::System.Windows.Forms.Form
    {

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MainMenu mainMenu1;

        private System.Windows.Forms.TextBox ExportInfo;

        private System.Windows.Forms.Label ExportLabel;

        private System.Windows.Forms.TextBox ExportfileName;

        private System.Windows.Forms.MenuItem menuAbort;

        private System.Windows.Forms.MenuItem exportMenuAbort;

        private System.Windows.Forms.MenuItem menuExport;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.exportMenuAbort = new System.Windows.Forms.MenuItem();
            this.menuExport = new System.Windows.Forms.MenuItem();
            this.ExportInfo = new System.Windows.Forms.TextBox();
            this.ExportLabel = new System.Windows.Forms.Label();
            this.ExportfileName = new System.Windows.Forms.TextBox();
            this.menuAbort = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.exportMenuAbort);
            this.mainMenu1.MenuItems.Add(this.menuExport);
            // 
            // exportMenuAbort
            // 
            this.exportMenuAbort.Text = "Abort";
            this.exportMenuAbort.Click += new System.EventHandler(this.MenuAbort_Click);
            // 
            // menuExport
            // 
            this.menuExport.Text = "Export";
            this.menuExport.Click += new System.EventHandler(this.MenuExport_Click);
            // 
            // ExportInfo
            // 
            this.ExportInfo.AcceptsReturn = true;
            this.ExportInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ExportInfo.Location = new System.Drawing.Point(4, 63);
            this.ExportInfo.Multiline = true;
            this.ExportInfo.Name = "ExportInfo";
            this.ExportInfo.ReadOnly = true;
            this.ExportInfo.Size = new System.Drawing.Size(233, 196);
            this.ExportInfo.TabIndex = 5;
            // 
            // ExportLabel
            // 
            this.ExportLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ExportLabel.Location = new System.Drawing.Point(4, 10);
            this.ExportLabel.Name = "ExportLabel";
            this.ExportLabel.Size = new System.Drawing.Size(233, 20);
            this.ExportLabel.Text = "label1";
            // 
            // ExportfileName
            // 
            this.ExportfileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ExportfileName.Location = new System.Drawing.Point(4, 36);
            this.ExportfileName.Name = "ExportfileName";
            this.ExportfileName.Size = new System.Drawing.Size(233, 23);
            this.ExportfileName.TabIndex = 4;
            // 
            // menuAbort
            // 
            this.menuAbort.Text = "";
            // 
            // Export_Dlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.ExportInfo);
            this.Controls.Add(this.ExportLabel);
            this.Controls.Add(this.ExportfileName);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "Export_Dlg";
            this.Text = "Export";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Export_Dlg_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Export_Dlg_Closing);
            this.ResumeLayout(false);

        }

    }
}
