/*
 * Shows a small fixed dialog with one check box that mirrors the SpyActive value under HKLM
 * software\lorrolio\zendalor. The constructor loads that value after building the controls.
 * Pressing OK writes it back before the dialog closes with DialogResult.OK, while Cancel closes it
 * without writing.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
namespace ZendaLor
{
    /// <summary>
    /// The dialog that Extra Opties opens: switches the spy of the service on or off through
    /// zendalor\SpyActive (DWORD 1/0).
    /// </summary>
    public class ExtraForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.CheckBox checkSpy;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        public ExtraForm()
        {
          InitializeComponent();
          // OpenSubKey returns null while the key does not exist yet, so on a fresh registry the
          // box simply stays unchecked.
          RegistryKey regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\zendalor");
          if (regkey != null)
          {
            // A missing value means the spy is off.
            this.checkSpy.Checked = (int)regkey.GetValue("SpyActive", 0) == 1;
            regkey.Close();
          }
        }

        private void InitializeComponent()
        {
          this.checkSpy = new System.Windows.Forms.CheckBox();
          this.buttonOK = new System.Windows.Forms.Button();
          this.buttonCancel = new System.Windows.Forms.Button();
          this.SuspendLayout();
          // 
          // checkSpy
          // 
          this.checkSpy.AutoSize = true;
          this.checkSpy.Location = new System.Drawing.Point(12, 12);
          this.checkSpy.Name = "checkSpy";
          this.checkSpy.Size = new System.Drawing.Size(80, 17);
          this.checkSpy.TabIndex = 0;
          this.checkSpy.Text = "Spy actief";
          this.checkSpy.UseVisualStyleBackColor = true;
          // 
          // buttonOK
          // 
          this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
          this.buttonOK.Location = new System.Drawing.Point(46, 40);
          this.buttonOK.Name = "buttonOK";
          this.buttonOK.Size = new System.Drawing.Size(75, 23);
          this.buttonOK.TabIndex = 1;
          this.buttonOK.Text = "OK";
          this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
          // 
          // buttonCancel
          // 
          this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
          this.buttonCancel.Location = new System.Drawing.Point(127, 40);
          this.buttonCancel.Name = "buttonCancel";
          this.buttonCancel.Size = new System.Drawing.Size(75, 23);
          this.buttonCancel.TabIndex = 2;
          this.buttonCancel.Text = "Annuleren";
          // 
          // ExtraForm
          // 
          this.AcceptButton = this.buttonOK;
          this.CancelButton = this.buttonCancel;
          this.ClientSize = new System.Drawing.Size(214, 75);
          this.Controls.Add(this.checkSpy);
          this.Controls.Add(this.buttonOK);
          this.Controls.Add(this.buttonCancel);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
          this.MaximizeBox = false;
          this.MinimizeBox = false;
          this.Name = "ExtraForm";
          this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
          this.Text = "Extra Opties";
          this.ResumeLayout(false);
          this.PerformLayout();
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
          // CreateSubKey makes the key on first save, so the value can be written even when the
          // constructor found no key to read.
          RegistryKey regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\zendalor");
          if (regkey != null)
          {
            // Stored as DWORD 1/0, the form Form1.button2_Click reads back with an (int) cast.
            regkey.SetValue("SpyActive", this.checkSpy.Checked ? 1 : 0);
            regkey.Close();
          }
        }
    }
}
