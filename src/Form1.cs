/*
 * Runs as a tray-resident Windows Forms controller for the Windows service whose name matches
 * "zendalor". The constructor reads and normalises settings under HKLM, converts old port entries
 * once, picks the UI language, looks up the service and starts a one-second timer that writes the
 * service state into the status label. After that the form hides, and the notify icon's menu
 * brings it back, starts or stops the service, or exits. Rows in the list view mirror the values
 * of the Ports subkey (value name is the port, data is the working folder), and add, edit and
 * remove change both. The service controller, the culture and the ResourceManager are shared by
 * every handler, so the constructor must set them before the timer ticks or ResetLanguage runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Resources;
using System.Globalization;
using System.Net;
using System.Net.Mail;
using System.Web;
using System.ComponentModel;
using System.Drawing;
using System.Data;
namespace ZendaLor
{
    public class Form1 : System.Windows.Forms.Form
    {
        public int nrRetries = 3;
        public int logRemove = 7;
        public string StationsName;
        /// <summary>
        /// Custom control codes passed to ServiceController.ExecuteCommand; Windows accepts custom
        /// service commands only in the range 128 to 255, so these three take its first values.
        /// </summary>
        public const int commandRefresh = 128;
        public const int commandSpyActivate = 129;
        public const int commandSpyStop = 130;
        /// <summary>
        /// Culture name of the chosen UI language; the combo box handler writes it to the Language
        /// value so the next start uses the same language.
        /// </summary>
        public string strLang;
        /// <summary>
        /// Together with rm, this decides which translation every GetString call in the form
        /// returns; the combo box handler replaces it.
        /// </summary>
        public CultureInfo culture;
        public ResourceManager rm;

        # region Windows Form Designer generated code
        private System.Windows.Forms.ComboBox comboBox1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button hidebutton;
        private System.ServiceProcess.ServiceController zendalor;

        private System.Windows.Forms.Button StartService;
        private System.Windows.Forms.Button StopService;
        private System.Windows.Forms.Button AddPort;
        private System.Windows.Forms.Button EditPort;
        private System.Windows.Forms.Button DelPort;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button RefreshService;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.NotifyIcon notifyIcon2;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem startToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBox1;

        public Form1()
        {
          this.culture = CultureInfo.CurrentCulture;
          // Stays nl-NL when the zendalor key cannot be opened or created.
          this.strLang = "nl-NL";

          int languageIndex = 0;

          //
          // Required for Windows Form Designer support
          //
          InitializeComponent();
          RegistryKey regkey = null;


          // The parent key is opened or created first so that the subkey under it can be created;
          // it is only needed for that and is closed at once.
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio");
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio");
          }
          regkey.Close();
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\acanet", true);
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\acanet");
          }
          if (regkey != null)
          {
            Object value;
            // StationsNameDefault may hold the text True or False instead of a number; both are
            // rewritten as DWORD 1 or 0 so the (int) cast below works. A missing value returns the
            // boxed default 1, whose text "1" matches neither test, so nothing is rewritten.
            value = regkey.GetValue("StationsNameDefault", 1);
            if (value.ToString().ToLower() == "true")
            {
              regkey.DeleteValue("StationsNameDefault");
              regkey.SetValue("StationsNameDefault", 1);
            }
            if (value.ToString().ToLower() == "false")
            {
              regkey.DeleteValue("StationsNameDefault");
              regkey.SetValue("StationsNameDefault", 0);
            }


            // 1 ticks the box, anything else clears it. Clearing it fires
            // checkBox1_CheckedChanged, which writes the same 0 back.
            int useDefault = (int)regkey.GetValue("StationsNameDefault", 1);
            if (useDefault == 1)
            {
              this.checkBox1.Checked = true;
            }
            else
            {
              this.checkBox1.Checked = false;
            }

            Object stationsName;
            stationsName = regkey.GetValue("StationsName", "");

            // Setting Text fires textBox1_TextChanged, which writes the same name straight back to
            // StationsName.
            this.textBox1.Text = stationsName.ToString();
            regkey.Close();
          }




          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio");
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio");
          }
          regkey.Close();
          // Opened read-only because only Language is read from it here.
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\zendalor");
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\zendalor");
          }
          if (regkey != null)
          {
            strLang = regkey.GetValue("Language", "nl-NL").ToString();
            regkey.Close();
            // The index order must match the combo box items (Nederlands, English, Deutsch, Frans,
            // Espagnol) and the cases in comboBox1_SelectedIndexChanged.
            switch (strLang)
            {
              case "nl-NL":
                languageIndex = 0;
                break;
              case "en-US":
                languageIndex = 1;
                break;
              case "de-DE":
                languageIndex = 2;
                break;
              case "fr-FR":
                languageIndex = 3;
                break;
              case "es-ES":
                languageIndex = 4;
                break;
            }
          }
          // An unrecognised Language string is still passed here and can throw
          // CultureNotFoundException. languageIndex keeps 0 in that case.
          this.culture = CultureInfo.CreateSpecificCulture(strLang);
          // Strings are looked up by key for the current culture; ResourceManager falls back to
          // the neutral resources when that culture has no entry.
          this.rm = new ResourceManager("AlbeLix.LangResource", typeof(Form1).Assembly);

          //localize
          label1.Text = rm.GetString("T1063", culture);

          // find the service
          ServiceController[] scServices;
          // The loop goes through every installed service on the local machine.
          scServices = ServiceController.GetServices();

          foreach (ServiceController scTemp in scServices)
          {
            CompareInfo myComp = CultureInfo.InvariantCulture.CompareInfo;
            // The name is compared case-insensitively. If several services match, the last one
            // wins. When none matches, zendalor stays null, and every handler checks for that.
            if (myComp.Compare(scTemp.ServiceName, "zendalor", CompareOptions.IgnoreCase) == 0)
            {
              zendalor = scTemp;
            }
          }
          if (zendalor == null)
          {
            // Construction goes on without a service; the buttons then do nothing and the status
            // shows the not-found text.
            MessageBox.Show("LorrolioNet service not found");
          }

          // portVersion stays null when PoortVersie is missing. Both the Ports loop and the marker
          // write below test it.
          Object portVersion = null;
          RegistryKey regkey2 = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\zendalor", true);
          if (regkey2 == null)
          {
            regkey2 = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\zendalor");
          }
          if (regkey2 != null)
          {
            // PoortVersie marks that ports are already in the current form; when it is missing,
            // SpyPort and every Ports value are converted once.
            portVersion = regkey2.GetValue("PoortVersie");
            if (portVersion == null)
            {
              Object spyvalue = regkey2.GetValue("SpyPort");
              //retrieve old value and convert it
              if (spyvalue != null)
              {
                // The old number is parsed as a 16-bit value and its byte order swapped. On a
                // little-endian machine 28971 (0x712B) becomes 0x2B71, which is 11121. Values
                // above 32767 make Convert.ToInt16 throw OverflowException.
                spyvalue = (int)IPAddress.HostToNetworkOrder(Convert.ToInt16(spyvalue));
              }
              else
              {
                // Used when no old value exists; it is written as it stands, without a byte swap.
                spyvalue = 28971;
              }
              regkey2.SetValue("SpyPort", spyvalue);
            }
          }

          // Opened writable because the conversion below deletes and rewrites values.
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\zendalor\\Ports", true);
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\zendalor\\Ports");
          }
          if (regkey != null)
          {
            //retrieve values of stored ports
            //and add to list, convert port if needed
            foreach (String name in regkey.GetValueNames())
            {


              // Renaming inside the loop does not disturb it, because GetValueNames returned a
              // separate array before the first change.
              if (portVersion == null)
              {
                // old version
                // convert the ports
                int value = IPAddress.HostToNetworkOrder(Convert.ToInt16(name));
                // The data is cast to string, so each Ports value must hold a string.
                String dir = (String)regkey.GetValue(name);
                regkey.DeleteValue(name);
                regkey.SetValue(value.ToString(), dir);
                ListViewItem item = listView1.Items.Add(value.ToString());
                item.SubItems.Add(dir);
              }
              else
              {
                // Already converted: the value name is shown as it is stored.
                ListViewItem item = listView1.Items.Add(name);
                item.SubItems.Add((String)regkey.GetValue(name));
              }
            }
            regkey.Close();
          }
          if (regkey2 != null)
          {
            // change ini to new value
            if (portVersion == null)
            {
              // This is written only after the Ports loop, because the loop relies on portVersion
              // still being null to decide whether to convert.
              regkey2.SetValue("PoortVersie", 2);
            }
            regkey2.Close();
          }
          // SelectedIndex starts at -1, so this fires comboBox1_SelectedIndexChanged, which
          // rebuilds the culture, relabels the form and writes Language back before the explicit
          // ResetLanguage call that follows.
          comboBox1.SelectedIndex = languageIndex;
          ResetLanguage();
          // The first tick comes one second later, so the status label shows only the prefix until
          // then.
          timer1.Enabled = true;
          // Hiding here does not keep Application.Run from showing the form; Form1_Shown hides it
          // again.
          this.Hide();
          this.Visible = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
          if (disposing)
          {
            if (components != null)
            {
              components.Dispose();
            }
          }
          base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
          this.components = new System.ComponentModel.Container();
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
          this.hidebutton = new System.Windows.Forms.Button();
          this.StartService = new System.Windows.Forms.Button();
          this.StopService = new System.Windows.Forms.Button();
          this.AddPort = new System.Windows.Forms.Button();
          this.EditPort = new System.Windows.Forms.Button();
          this.DelPort = new System.Windows.Forms.Button();
          this.listView1 = new System.Windows.Forms.ListView();
          this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
          this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
          this.RefreshService = new System.Windows.Forms.Button();
          this.label1 = new System.Windows.Forms.Label();
          this.timer1 = new System.Windows.Forms.Timer(this.components);
          this.notifyIcon2 = new System.Windows.Forms.NotifyIcon(this.components);
          this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
          this.startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
          this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
          this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
          this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
          this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
          this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
          this.comboBox1 = new System.Windows.Forms.ComboBox();
          this.button1 = new System.Windows.Forms.Button();
          this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
          this.button2 = new System.Windows.Forms.Button();
          this.textBox1 = new System.Windows.Forms.TextBox();
          this.label2 = new System.Windows.Forms.Label();
          this.checkBox1 = new System.Windows.Forms.CheckBox();
          this.contextMenuStrip1.SuspendLayout();
          this.SuspendLayout();
          // 
          // hidebutton
          // 
          this.hidebutton.Location = new System.Drawing.Point(265, 334);
          this.hidebutton.Name = "hidebutton";
          this.hidebutton.Size = new System.Drawing.Size(110, 24);
          this.hidebutton.TabIndex = 0;
          this.hidebutton.Text = "Hide";
          this.hidebutton.Click += new System.EventHandler(this.hidebutton_Click);
          // 
          // StartService
          // 
          this.StartService.Location = new System.Drawing.Point(19, 255);
          this.StartService.Name = "StartService";
          this.StartService.Size = new System.Drawing.Size(110, 23);
          this.StartService.TabIndex = 2;
          this.StartService.Text = "Start Service";
          this.StartService.Click += new System.EventHandler(this.StartService_Click);
          // 
          // StopService
          // 
          this.StopService.Location = new System.Drawing.Point(142, 255);
          this.StopService.Name = "StopService";
          this.StopService.Size = new System.Drawing.Size(110, 23);
          this.StopService.TabIndex = 3;
          this.StopService.Text = "Stop Service";
          this.StopService.Click += new System.EventHandler(this.StopService_Click);
          // 
          // AddPort
          // 
          this.AddPort.Location = new System.Drawing.Point(19, 223);
          this.AddPort.Name = "AddPort";
          this.AddPort.Size = new System.Drawing.Size(110, 23);
          this.AddPort.TabIndex = 4;
          this.AddPort.Text = "Add Port";
          this.AddPort.Click += new System.EventHandler(this.AddPort_Click);
          // 
          // EditPort
          // 
          this.EditPort.Location = new System.Drawing.Point(142, 223);
          this.EditPort.Name = "EditPort";
          this.EditPort.Size = new System.Drawing.Size(110, 23);
          this.EditPort.TabIndex = 5;
          this.EditPort.Text = "Edit Port";
          this.EditPort.Click += new System.EventHandler(this.EditPort_Click);
          // 
          // DelPort
          // 
          this.DelPort.Location = new System.Drawing.Point(265, 223);
          this.DelPort.Name = "DelPort";
          this.DelPort.Size = new System.Drawing.Size(110, 23);
          this.DelPort.TabIndex = 6;
          this.DelPort.Text = "Remove Port";
          this.DelPort.Click += new System.EventHandler(this.DelPort_Click);
          // 
          // listView1
          // 
          this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
          this.listView1.FullRowSelect = true;
          this.listView1.HideSelection = false;
          this.listView1.Location = new System.Drawing.Point(19, 55);
          this.listView1.MultiSelect = false;
          this.listView1.Name = "listView1";
          this.listView1.Size = new System.Drawing.Size(356, 152);
          this.listView1.TabIndex = 7;
          this.listView1.UseCompatibleStateImageBehavior = false;
          this.listView1.View = System.Windows.Forms.View.Details;
          // 
          // columnHeader1
          // 
          this.columnHeader1.Text = "Ports";
          this.columnHeader1.Width = 92;
          // 
          // columnHeader2
          // 
          this.columnHeader2.Text = "Working Directory";
          this.columnHeader2.Width = 200;
          // 
          // RefreshService
          // 
          this.RefreshService.Location = new System.Drawing.Point(265, 255);
          this.RefreshService.Name = "RefreshService";
          this.RefreshService.Size = new System.Drawing.Size(110, 24);
          this.RefreshService.TabIndex = 8;
          this.RefreshService.Text = "Refresh Service";
          this.RefreshService.Click += new System.EventHandler(this.RefreshService_Click);
          // 
          // label1
          // 
          this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
          this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label1.Location = new System.Drawing.Point(19, 295);
          this.label1.Name = "label1";
          this.label1.Size = new System.Drawing.Size(356, 24);
          this.label1.TabIndex = 9;
          this.label1.Text = "Status :";
          this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
          // 
          // timer1
          // 
          this.timer1.Interval = 1000;
          this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
          // 
          // notifyIcon2
          // 
          this.notifyIcon2.BalloonTipText = "Acanet Service Controller";
          this.notifyIcon2.ContextMenuStrip = this.contextMenuStrip1;
          this.notifyIcon2.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon2.Icon")));
          this.notifyIcon2.Text = "Acanet Service Controller";
          this.notifyIcon2.Visible = true;
          this.notifyIcon2.DoubleClick += new System.EventHandler(this.notifyIcon2_DoubleClick);
          // 
          // contextMenuStrip1
          // 
          this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startToolStripMenuItem,
            this.stopToolStripMenuItem,
            this.toolStripSeparator1,
            this.settingsToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem});
          this.contextMenuStrip1.Name = "contextMenuStrip1";
          this.contextMenuStrip1.Size = new System.Drawing.Size(114, 104);
          // 
          // startToolStripMenuItem
          // 
          this.startToolStripMenuItem.Name = "startToolStripMenuItem";
          this.startToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
          this.startToolStripMenuItem.Text = "Start";
          this.startToolStripMenuItem.Click += new System.EventHandler(this.StartService_Click);
          // 
          // stopToolStripMenuItem
          // 
          this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
          this.stopToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
          this.stopToolStripMenuItem.Text = "Stop";
          this.stopToolStripMenuItem.Click += new System.EventHandler(this.StopService_Click);
          // 
          // toolStripSeparator1
          // 
          this.toolStripSeparator1.Name = "toolStripSeparator1";
          this.toolStripSeparator1.Size = new System.Drawing.Size(110, 6);
          // 
          // settingsToolStripMenuItem
          // 
          this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
          this.settingsToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
          this.settingsToolStripMenuItem.Text = "Settings";
          this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
          // 
          // toolStripSeparator2
          // 
          this.toolStripSeparator2.Name = "toolStripSeparator2";
          this.toolStripSeparator2.Size = new System.Drawing.Size(110, 6);
          // 
          // exitToolStripMenuItem
          // 
          this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
          this.exitToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
          this.exitToolStripMenuItem.Text = "Exit";
          this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
          // 
          // comboBox1
          // 
          this.comboBox1.FormattingEnabled = true;
          this.comboBox1.Items.AddRange(new object[] {
            "Nederlands",
            "English",
            "Deutsch",
            "Frans",
            "Espagnol"});
          this.comboBox1.Location = new System.Drawing.Point(20, 13);
          this.comboBox1.Name = "comboBox1";
          this.comboBox1.Size = new System.Drawing.Size(136, 21);
          this.comboBox1.TabIndex = 10;
          this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
          // 
          // button1
          // 
          this.button1.Location = new System.Drawing.Point(142, 334);
          this.button1.Name = "button1";
          this.button1.Size = new System.Drawing.Size(110, 23);
          this.button1.TabIndex = 11;
          this.button1.Text = "Email Log";
          this.button1.UseVisualStyleBackColor = true;
          this.button1.Click += new System.EventHandler(this.button1_Click);
          // 
          // openFileDialog1
          // 
          this.openFileDialog1.Filter = "Log bestanden (*.log)|*.log|Alle bestanden (*.*)|*.*";
          this.openFileDialog1.Title = "Open Log Bestand";
          // 
          // button2
          // 
          this.button2.Location = new System.Drawing.Point(19, 334);
          this.button2.Name = "button2";
          this.button2.Size = new System.Drawing.Size(110, 23);
          this.button2.TabIndex = 12;
          this.button2.Text = "Extra Opties";
          this.button2.UseVisualStyleBackColor = true;
          this.button2.Click += new System.EventHandler(this.button2_Click);
          // 
          // textBox1
          // 
          this.textBox1.Location = new System.Drawing.Point(252, 13);
          this.textBox1.Name = "textBox1";
          this.textBox1.Size = new System.Drawing.Size(123, 20);
          this.textBox1.TabIndex = 13;
          this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
          // 
          // label2
          // 
          this.label2.AutoSize = true;
          this.label2.Location = new System.Drawing.Point(175, 16);
          this.label2.Name = "label2";
          this.label2.Size = new System.Drawing.Size(71, 13);
          this.label2.TabIndex = 14;
          this.label2.Text = "Stationsnaam";
          // 
          // checkBox1
          // 
          this.checkBox1.AutoSize = true;
          this.checkBox1.Checked = true;
          this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
          this.checkBox1.Location = new System.Drawing.Point(178, 32);
          this.checkBox1.Name = "checkBox1";
          this.checkBox1.Size = new System.Drawing.Size(185, 17);
          this.checkBox1.TabIndex = 15;
          this.checkBox1.Text = "Niet gebruiken bij standaard poort";
          this.checkBox1.UseVisualStyleBackColor = true;
          this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
          // 
          // Form1
          // 
          this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
          this.ClientSize = new System.Drawing.Size(397, 371);
          this.ControlBox = false;
          this.Controls.Add(this.checkBox1);
          this.Controls.Add(this.label2);
          this.Controls.Add(this.textBox1);
          this.Controls.Add(this.comboBox1);
          this.Controls.Add(this.button2);
          this.Controls.Add(this.listView1);
          this.Controls.Add(this.button1);
          this.Controls.Add(this.StopService);
          this.Controls.Add(this.label1);
          this.Controls.Add(this.RefreshService);
          this.Controls.Add(this.DelPort);
          this.Controls.Add(this.hidebutton);
          this.Controls.Add(this.EditPort);
          this.Controls.Add(this.AddPort);
          this.Controls.Add(this.StartService);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
          this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
          this.MaximizeBox = false;
          this.MinimizeBox = false;
          this.Name = "Form1";
          this.Text = "LorrolioNet Service Controller";
          this.Shown += new System.EventHandler(this.Form1_Shown);
          this.contextMenuStrip1.ResumeLayout(false);
          this.ResumeLayout(false);
          this.PerformLayout();

        }
        #endregion


        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The message loop ends when the form closes, which the tray Exit item does; hiding
            // the form leaves the loop running.
            Application.Run(new Form1());
        }

        private void hidebutton_Click(object sender, System.EventArgs e)
        {
          // The form stays alive and the tray icon stays visible, so the timer keeps updating the
          // status label.
          this.Hide();
        }

        private void AddPort_Click(object sender, System.EventArgs e)
        {
          // The same dialog serves for adding and editing; only EditPort_Click changes its title.
          PortForm dlg = new PortForm(rm,culture);
          DialogResult dr = dlg.ShowDialog();
          if (dr == DialogResult.OK)
          {
            // The row is added before the registry write and is kept even if that write fails. The
            // port text is stored as typed; a port already in the list overwrites its registry
            // value but gets a second row.
            ListViewItem item = listView1.Items.Add(dlg.textPort.Text);
            item.SubItems.Add(dlg.textWorkDir.Text);
            RegistryKey regkey = null;
            // CreateSubKey opens the key writable and creates it if it is missing.
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\zendalor\\Ports");
            if (regkey != null)
            {
              regkey.SetValue(dlg.textPort.Text, dlg.textWorkDir.Text);
              regkey.Close();
            }
          }
        }

        private void EditPort_Click(object sender, System.EventArgs e)
        {
          // MultiSelect is off, so this only checks that a row is selected.
          if (listView1.SelectedItems.Count == 1)
          {
            // found
            String oldvalue = listView1.SelectedItems[0].Text;
            PortForm dlg = new PortForm(rm,culture);
            dlg.Text = rm.GetString("T1064", culture);
            dlg.textPort.Text = listView1.SelectedItems[0].Text;
            dlg.textWorkDir.Text = listView1.SelectedItems[0].SubItems[1].Text;
            DialogResult dr = dlg.ShowDialog();
            if (dr == DialogResult.OK)
            {
              listView1.SelectedItems[0].Text = dlg.textPort.Text;
              listView1.SelectedItems[0].SubItems[1].Text = dlg.textWorkDir.Text;
              RegistryKey regkey = null;
              regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\zendalor\\Ports");
              if (regkey != null)
              {
                // The old value is deleted only when the port was renamed. Otherwise SetValue
                // overwrites the working folder under the same name. oldvalue may be gone already
                // when the port was listed twice.
                if (oldvalue != dlg.textPort.Text)
                {
                  // The false argument means a missing value does not throw.
                  regkey.DeleteValue(oldvalue, false);
                }
                regkey.SetValue(dlg.textPort.Text, dlg.textWorkDir.Text);
                regkey.Close();
              }
            }
          }
        }

        private void DelPort_Click(object sender, System.EventArgs e)
        {
          if (listView1.SelectedItems.Count == 1)
          {
            RegistryKey regkey = null;
            // If the Ports key is missing, only the list row is removed.
            regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\zendalor\\Ports", true);
            if (regkey != null)
            {
              // The registry value is found by the port text shown in the row, which matches the
              // stored name because both come from the same string.
              regkey.DeleteValue(listView1.SelectedItems[0].Text, false);
              regkey.Close();
            }
            // Removed after the registry step so that SelectedItems[0] still refers to this row
            // above.
            listView1.SelectedItems[0].Remove();
          }
        }

        /// <summary>
        /// Start and the tray Start item share this handler.
        /// </summary>
        private void StartService_Click(object sender, System.EventArgs e)
        {
          RegistryKey regkey = null;
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio");
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio");
          }
          // Reloads the station name into the text box, which fires textBox1_TextChanged and
          // writes it back.
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\acanet");
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\acanet");
          }

          if (regkey != null)
          {
            Object value;
            value = regkey.GetValue("StationsName", "");

            this.textBox1.Text = value.ToString();

          }

          // Only a fully stopped service is started; a service in any pending or paused state is
          // left as it is.
          if (zendalor != null && zendalor.Status == ServiceControllerStatus.Stopped)
          {
            // The wait cursor stays during the blocking wait of up to 30 seconds in
            // WaitForService.
            Cursor.Current = Cursors.WaitCursor;
            zendalor.Start();
            WaitForService(ServiceControllerStatus.Running);
            Cursor.Current = Cursors.Default;
          }
        }

        /// <summary>
        /// Stop and the tray Stop item share this handler, and it reloads the station name the same
        /// way as StartService_Click.
        /// </summary>
        private void StopService_Click(object sender, System.EventArgs e)
        {
          RegistryKey regkey = null;
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio");
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio");
          }
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\acanet");
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\acanet");
          }

          if (regkey != null)
          {
            Object value;
            value = regkey.GetValue("StationsName", "");

            this.textBox1.Text = value.ToString();
          }

          // Only a running service is stopped; any other state is ignored.
          if (zendalor != null && zendalor.Status == ServiceControllerStatus.Running)
          {
            Cursor.Current = Cursors.WaitCursor;
            zendalor.Stop();
            WaitForService(ServiceControllerStatus.Stopped);
            Cursor.Current = Cursors.Default;
          }

        }
        private void RefreshService_Click(object sender, System.EventArgs e)
        {
          // The refresh command is sent only while the service is running, because Windows rejects
          // custom commands to a stopped service.
          if (zendalor != null && zendalor.Status == ServiceControllerStatus.Running)
          {
            Cursor.Current = Cursors.WaitCursor;
            zendalor.ExecuteCommand(commandRefresh);
            // The service is expected to remain Running through the refresh command. This call
            // waits until it reports that state, 30 seconds at most.
            WaitForService(ServiceControllerStatus.Running);
            Cursor.Current = Cursors.Default;
          }

        }

        /// <summary>
        /// Waits for the service to report the given state, 30 seconds at most, so that a service
        /// that fails or stays pending does not block the UI thread. The status line then goes on
        /// showing the state it is in.
        /// </summary>
        private void WaitForService(ServiceControllerStatus status)
        {
          try
          {
            // WaitForStatus raises TimeoutException from System.ServiceProcess after 30 seconds;
            // it is swallowed, so the caller goes on and just resets the cursor.
            zendalor.WaitForStatus(status, TimeSpan.FromSeconds(30));
          }
          catch (System.ServiceProcess.TimeoutException)
          {
          }
        }
        private void timer1_Tick(object sender, System.EventArgs e)
        {

          // The label is rebuilt from the prefix on each tick, so the state text is replaced
          // rather than appended again.
          label1.Text = rm.GetString("T1063", culture);
          if (zendalor != null)
          {
            // All seven ServiceControllerStatus values have a case, so a found service always
            // shows some state text.
            switch (zendalor.Status)
            {
              case ServiceControllerStatus.Paused:
                label1.Text += rm.GetString("T1065", culture);
                break;
              case ServiceControllerStatus.Running:
                label1.Text += rm.GetString("T1066", culture);
                break;
              case ServiceControllerStatus.Stopped:
                label1.Text += rm.GetString("T1067", culture);
                break;
              case ServiceControllerStatus.ContinuePending:
                label1.Text += rm.GetString("T1068", culture);
                break;
              case ServiceControllerStatus.PausePending:
                label1.Text += rm.GetString("T1069", culture);
                break;
              case ServiceControllerStatus.StartPending:
                label1.Text += rm.GetString("T1070", culture);
                break;
              case ServiceControllerStatus.StopPending:
                label1.Text += rm.GetString("T1071", culture);
                break;
            }
          }
          else
          {
            // This text is not localised, unlike the rest of the label.
            label1.Text = "Service not found";
          }
        }

        private void notifyIcon2_DoubleClick(object sender, System.EventArgs e)
        {

          // Reloads the station name before showing the form, so the text box shows what is stored
          // in the registry.
          RegistryKey regkey = null;
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio");
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio");
          }
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\acanet");
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\acanet");
          }

          if (regkey != null)
          {
            Object value;
            value = regkey.GetValue("StationsName", "");

            this.textBox1.Text = value.ToString();

          }


          // Both Visible and Show are set because the form was hidden in two ways at startup.
          this.Visible = true;
          this.Show();
        }

        private void settingsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
          // Unlike the double-click, this shows the form without reloading the station name.
          this.Visible = true;
          this.Show();
        }

        private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
          // Closing the main form ends Application.Run and so the program, and the components
          // container disposes the tray icon.
          this.Close();
        }

        /// <summary>
        /// Application.Run shows the main form once after the constructor; hiding it here keeps the
        /// program in the tray at startup.
        /// </summary>
        private void Form1_Shown(object sender, System.EventArgs e)
        {
            this.Visible = false;
            this.Hide();
        }

        private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
          // An index outside 0 to 4, such as -1, leaves culture and strLang as they are, but they
          // are still saved below.
          switch (comboBox1.SelectedIndex)
          {
            case 0:
              culture = CultureInfo.CreateSpecificCulture("nl-NL");
              strLang = "nl-NL";
              break;
            case 1:
              culture = CultureInfo.CreateSpecificCulture("en-US");
              strLang = "en-US";
              break;
            case 2:
              culture = CultureInfo.CreateSpecificCulture("de-DE");
              strLang = "de-DE";
              break;
            case 3:
              culture = CultureInfo.CreateSpecificCulture("fr-FR");
              strLang = "fr-FR";
              break;
            case 4:
              culture = CultureInfo.CreateSpecificCulture("es-ES");
              strLang = "es-ES";
              break;
          }
          ResetLanguage();
          RegistryKey regkey = null;
          // CreateSubKey opens the key writable, which SetValue needs.
          regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\zendalor");
          if (regkey != null)
          {
            regkey.SetValue("Language", strLang);
            regkey.Close();
          }
        }

        /// <summary>
        /// Only these controls are relabelled; the Email Log and Extra Opties buttons and the check
        /// box keep their designer text, and label1 is rewritten by timer1_Tick.
        /// </summary>
        private void ResetLanguage()
        {
          this.Text = rm.GetString("AboutLabel1", culture);
          this.listView1.Columns[0].Text = rm.GetString("T1072", culture);
          this.listView1.Columns[1].Text = rm.GetString("T1073", culture);
          this.AddPort.Text = rm.GetString("T1074", culture);
          this.EditPort.Text = rm.GetString("T1075", culture);
          this.DelPort.Text = rm.GetString("T1076", culture);
          this.StartService.Text = rm.GetString("T1077", culture);
          this.StopService.Text = rm.GetString("T1078", culture);
          this.RefreshService.Text = rm.GetString("T1079", culture);
          this.hidebutton.Text = rm.GetString("T1080", culture);
          this.label2.Text = rm.GetString("T1086", culture);
        }

        private void button1_Click(object sender, EventArgs e)
        {
          // An empty server name means the whole send is skipped without any message.
          String smtpserver = "";
          String email = "station@customer.example";

          RegistryKey reg = Registry.LocalMachine;
          RegistryKey regkey = null;
          // Read-only access is enough because MailServer is only read. When the key is missing,
          // smtpserver stays empty and nothing is sent.
          regkey = reg.OpenSubKey("software\\lorrolio\\acanet");
          if (regkey != null)
          {
            smtpserver = regkey.GetValue("MailServer", "").ToString();
            regkey.Close();
          }
          if (smtpserver.Length > 0)
          {
            // set log file
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
              String logfile;
              // The full path of the chosen file is also used as the mail subject; the body is
              // empty.
              logfile = openFileDialog1.FileName;

              try
              {
                // create mailmessage
                MailMessage message = new MailMessage(email, "support@vendor.example", logfile, "");

                // create file attachment
                using (Attachment fileAttachment1 = new Attachment(logfile, "text/plain"))
                {
                  message.Attachments.Add(fileAttachment1);

                  // create smtpclient
                  using (SmtpClient smtpclient = new SmtpClient(smtpserver))
                  {
                    // The SMTP server gets the Windows logon credentials of the user who runs this
                    // program.
                    smtpclient.Credentials = CredentialCache.DefaultNetworkCredentials;

                    // send message
                    smtpclient.Send(message);
                  }
                }

                // This message is only reached when Send returned without an exception.
                MessageBox.Show("Email send");

              }
              catch (HttpException ex)
              {
                MessageBox.Show(ex.ToString(), "Email Log", MessageBoxButtons.OK, MessageBoxIcon.Error);
              }
              catch (Exception ex)
              {
                // Any failure, such as an unreadable file or a refused connection, is shown with
                // its full exception text and nothing is sent.
                MessageBox.Show(ex.ToString(), "Email Log", MessageBoxButtons.OK, MessageBoxIcon.Error);
              }
            }
          }
        }

        private void button2_Click(object sender, EventArgs e)
        {
          ExtraForm dlg = new ExtraForm();
          // The spy command is sent only after the dialog closes with OK and only while the
          // service runs.
          if (dlg.ShowDialog() == DialogResult.OK)
          {
            try
            {
              if (zendalor != null && zendalor.Status == ServiceControllerStatus.Running)
              {
                RegistryKey regkey = null;
                regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio");
                if (regkey == null)
                {
                  regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio");
                }
                regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\zendalor");
                if (regkey == null)
                {
                  regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\zendalor");
                }
                if (regkey != null)
                {
                  int spyactive = 0;
                  // A missing SpyActive counts as 0, so the stop command is sent.
                  if (regkey.GetValue("SpyActive") != null)
                  {
                    // The value must be a DWORD; any other kind throws InvalidCastException, which
                    // the empty catch below swallows, and no command is sent.
                    spyactive = (int)regkey.GetValue("SpyActive");
                  }
                  regkey.Close();
                  // 1 sends commandSpyActivate; every other value sends commandSpyStop.
                  if (spyactive == 1)
                  {
                    zendalor.ExecuteCommand(commandSpyActivate);
                  }
                  else
                  {
                    zendalor.ExecuteCommand(commandSpyStop);
                  }
                }
              }
            }
            catch (Exception)
            {
            }
          }
        }

        /// <summary>
        /// Fires on each keystroke and also when code sets Text, so the stored StationsName always
        /// matches the box.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
          RegistryKey regkey = null;
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio", true);
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio");
          }
          regkey.Close();
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\acanet",true);
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\acanet");
          }

          if (regkey != null)
          {
            regkey.SetValue("StationsName", textBox1.Text);
            regkey.Close();
          }

        }

        /// <summary>
        /// Writes a DWORD 1 or 0, the form the constructor reads with its (int) cast; this also
        /// fires when the constructor sets Checked.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
          RegistryKey regkey = null;
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio",true);
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio");
          }
          regkey = Registry.LocalMachine.OpenSubKey("software\\lorrolio\\acanet", true);
          if (regkey == null)
          {
            regkey = Registry.LocalMachine.CreateSubKey("software\\lorrolio\\acanet");
          }

          if (regkey != null)
          {
            regkey.SetValue("StationsNameDefault", checkBox1.Checked ? 1 : 0);
          }
        }

    }
}
