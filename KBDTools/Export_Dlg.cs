/*
 * Runs a key-definition export from a small dialog whose menu items only set DialogResult, leaving
 * all the work to the Closing handler. Unless the result is Abort, closing offers to save unsaved
 * key changes through the owning MainDlg, confirms overwriting an existing file, then calls
 * Imported.ExportKeysEx with the typed file name. Setting e.Cancel keeps the dialog open for
 * another try.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace KBDTools
{
    public partial class Export_Dlg : Form
    {
        MainDlg MainDlg { get; set; }
        internal Export_Dlg(MainDlg main)
        {
            MainDlg = main;
            InitializeComponent();
        }
        /// <summary>
        /// Replaces the designer's placeholder texts, such as "label1", with the KBDTools strings.
        /// </summary>
        private void Export_Dlg_Load(object sender, EventArgs e)
        {
            Text = KBDTools.STR_EXPORT_DLG_TEXT;
            this.ExportLabel.Text = KBDTools.STR_EXPORT_LBL;
            this.ExportInfo.Text = KBDTools.STR_EXPORT_INFO_TEXT;
            this.menuExport.Text = KBDTools.STR_EXPORT_MENU_TEXT;
            this.exportMenuAbort.Text = KBDTools.STR_MENUABORT_TEXT;
        }

        private void Export_Dlg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Abort skips every prompt and the export, so the dialog closes at once.
            if (DialogResult != DialogResult.Abort)
            {
                int nRetVal;
                // Starts as OK so that, with no unsaved changes, the flow goes straight to the
                // file check; Cancel on the save prompt skips the export, yet the dialog still
                // closes.
                DialogResult UsrResponse = DialogResult.OK;

                if (MainDlg.KeyChangesMade)
                {
                    UsrResponse = MessageBox.Show(KBDTools.STR_EXPORT_SAVE_CHANGES,
                                        KBDTools.STR_EXPORT_SAVE_CNG_CAPTION, MessageBoxButtons.OKCancel,
										MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
                    if (UsrResponse == DialogResult.OK)
                    {
                        MainDlg.SaveKeyDefinitions();
                        MainDlg.KeyChangesMade = false;
                    }
                }

                if (UsrResponse == DialogResult.OK)
                {
                    if (System.IO.File.Exists(this.ExportfileName.Text) == true)
                    {
                        UsrResponse = MessageBox.Show(KBDTools.STR_EXPORT_FILE_EXISTS,
                                    KBDTools.STR_EXPORT_FILE_EXISTS_CAPTION, MessageBoxButtons.OKCancel,
									MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
                        if (UsrResponse == DialogResult.OK)
                        {
                            System.IO.File.Delete(this.ExportfileName.Text);
                        }
                        else
                        {
                            // The file stays untouched, and UsrResponse is now Cancel, so the
                            // export below is skipped.
                            e.Cancel = true;
                        }
                    }
                    if (UsrResponse == DialogResult.OK)
                    {
                        int nBuffSize = 0;
                        // Given a null buffer and a size of zero; only the return code is checked,
                        // and any nonzero value counts as failure.
                        nRetVal = Imported.ExportKeysEx(Program.HighKbdNum, this.ExportfileName.Text,
                                                     null, ref nBuffSize);

                        if (nRetVal != 0)
                        {
                            UsrResponse = MessageBox.Show(KBDTools.STR_ERRORUNKNOWN + KBDTools.STR_ERRORINSTRUCT,
                                                  KBDTools.STR_EXPORT_ERROR, MessageBoxButtons.OKCancel,
												  MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
                            // OK keeps the dialog open to retry; Cancel closes it without a
                            // successful export.
                            if (UsrResponse == DialogResult.OK)
                            {
                                e.Cancel = true;
                            }
                        }
                    }

                }
            }
        }

        private void MenuExport_Click(object sender, EventArgs e)
        {
            // On a modally shown form, setting DialogResult closes it and runs Export_Dlg_Closing.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void MenuAbort_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Abort;
        }
    }
}
