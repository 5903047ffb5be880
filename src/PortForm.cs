/*
 * Collects a port and a working directory in two public text boxes that the caller fills before
 * ShowDialog and reads afterwards; the dialog validates and stores nothing itself. OK and Cancel
 * close it only through their DialogResult, and AcceptButton and CancelButton map Enter and Escape
 * to them.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
namespace ZendaLor
{
    /// <summary>
    /// The dialog that Add Port and Edit Port open: a port and its working directory.
    /// </summary>
    public class PortForm : System.Windows.Forms.Form
    {
        public System.Windows.Forms.TextBox textPort;
        public System.Windows.Forms.TextBox textWorkDir;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.Label labelWorkDir;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        public PortForm(ResourceManager rm, CultureInfo culture)
        {
          InitializeComponent();
          // Captions are looked up after InitializeComponent so they replace the designer's
          // English texts; the title comes only from T1074 here.
          this.Text = rm.GetString("T1074", culture);
          this.labelPort.Text = rm.GetString("T1072", culture);
          this.labelWorkDir.Text = rm.GetString("T1073", culture);
          this.buttonOK.Text = rm.GetString("T1081", culture);
          this.buttonCancel.Text = rm.GetString("T1082", culture);
        }

        private void InitializeComponent()
        {
          this.labelPort = new System.Windows.Forms.Label();
          this.textPort = new System.Windows.Forms.TextBox();
          this.labelWorkDir = new System.Windows.Forms.Label();
          this.textWorkDir = new System.Windows.Forms.TextBox();
          this.buttonOK = new System.Windows.Forms.Button();
          this.buttonCancel = new System.Windows.Forms.Button();
          this.SuspendLayout();
          // 
          // labelPort
          // 
          this.labelPort.AutoSize = true;
          this.labelPort.Location = new System.Drawing.Point(12, 15);
          this.labelPort.Name = "labelPort";
          this.labelPort.Size = new System.Drawing.Size(120, 13);
          this.labelPort.TabIndex = 0;
          this.labelPort.Text = "Ports";
          // 
          // textPort
          // 
          this.textPort.Location = new System.Drawing.Point(138, 12);
          this.textPort.Name = "textPort";
          this.textPort.Size = new System.Drawing.Size(200, 20);
          this.textPort.TabIndex = 1;
          // 
          // labelWorkDir
          // 
          this.labelWorkDir.AutoSize = true;
          this.labelWorkDir.Location = new System.Drawing.Point(12, 41);
          this.labelWorkDir.Name = "labelWorkDir";
          this.labelWorkDir.Size = new System.Drawing.Size(120, 13);
          this.labelWorkDir.TabIndex = 2;
          this.labelWorkDir.Text = "Working Directory";
          // 
          // textWorkDir
          // 
          this.textWorkDir.Location = new System.Drawing.Point(138, 38);
          this.textWorkDir.Name = "textWorkDir";
          this.textWorkDir.Size = new System.Drawing.Size(200, 20);
          this.textWorkDir.TabIndex = 3;
          // 
          // buttonOK
          // 
          this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
          this.buttonOK.Location = new System.Drawing.Point(182, 70);
          this.buttonOK.Name = "buttonOK";
          this.buttonOK.Size = new System.Drawing.Size(75, 23);
          this.buttonOK.TabIndex = 4;
          this.buttonOK.Text = "OK";
          // 
          // buttonCancel
          // 
          this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
          this.buttonCancel.Location = new System.Drawing.Point(263, 70);
          this.buttonCancel.Name = "buttonCancel";
          this.buttonCancel.Size = new System.Drawing.Size(75, 23);
          this.buttonCancel.TabIndex = 5;
          this.buttonCancel.Text = "Cancel";
          // 
          // PortForm
          // 
          this.AcceptButton = this.buttonOK;
          this.CancelButton = this.buttonCancel;
          this.ClientSize = new System.Drawing.Size(350, 105);
          this.Controls.Add(this.labelPort);
          this.Controls.Add(this.textPort);
          this.Controls.Add(this.labelWorkDir);
          this.Controls.Add(this.textWorkDir);
          this.Controls.Add(this.buttonOK);
          this.Controls.Add(this.buttonCancel);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
          this.MaximizeBox = false;
          this.MinimizeBox = false;
          this.Name = "PortForm";
          this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
          this.ResumeLayout(false);
          this.PerformLayout();
        }
    }
}
