/*
 * Checks the main window after start: showing and hiding it through the tray and its menu, and the
 * status line following the service state each second. It also covers switching language with its
 * stored Language value, and writing the station name and its check box to the registry as they
 * change.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ZendaLor.Tests
{
    public class WindowTests : FormTest
    {
        [Fact]
        public void TrayOpensTheWindowHideHidesItAndExitEndsTheProgram()
        {
            Start("Stopped");
            // The name is written after Start but before Open, so the window must reread it when
            // opened.
            using (RegistryKey acanet = Key("acanet"))
                acanet.SetValue("StationsName", "Kassa 7");

            Open();
            Assert.True(form.Visible);
            Assert.Equal("Kassa 7", Field<TextBox>("textBox1").Text);
            Press("hidebutton");
            Assert.False(form.Visible);
            Field<ToolStripMenuItem>("settingsToolStripMenuItem").PerformClick();
            Assert.True(form.Visible);
            Field<ToolStripMenuItem>("exitToolStripMenuItem").PerformClick();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void StatusLineFollowsTheServiceEverySecond()
        {
            Start("Stopped");
            Assert.Equal("Status : Gestopt", Status("Status : Gestopt"));

            // Changing the file mid-test shows the label is refreshed on ticks rather than set
            // once at start.
            File.WriteAllText(service, "StartPending");

            Assert.Equal("Status : Bezig met starten", Status("Status : Bezig met starten"));
        }

        [Fact]
        public void LanguageSwitchesTheTextsAndIsRestoredAtTheNextStart()
        {
            Start("Running");
            Open();

            // Setting SelectedIndex alone switches the texts and stores Language; index 2 is
            // de-DE.
            Field<ComboBox>("comboBox1").SelectedIndex = 2;

            Assert.Equal("LorrolioNet Dienststeuerung", form.Text);
            Assert.Equal("Dienst starten", Field<Button>("StartService").Text);
            Assert.Equal("Status : Wird ausgeführt", Status("Status : Wird ausgeführt"));
            using (RegistryKey zendalor = Key("zendalor"))
                Assert.Equal("de-DE", zendalor.GetValue("Language"));

            Dispose();
            Start("Running");

            Assert.Equal(2, Field<ComboBox>("comboBox1").SelectedIndex);
            Assert.Equal("Port hinzufügen", Field<Button>("AddPort").Text);
        }

        [Fact]
        public void StationNameAndItsCheckBoxAreStored()
        {
            Start("Stopped");
            Open();

            Field<TextBox>("textBox1").Text = "Kassa 9";
            // Each change is written at once, with no OK step; unticking stores DWORD 0.
            Field<CheckBox>("checkBox1").Checked = false;

            using (RegistryKey acanet = Key("acanet"))
            {
                Assert.Equal("Kassa 9", acanet.GetValue("StationsName"));
                Assert.Equal(0, acanet.GetValue("StationsNameDefault"));
            }
            Field<CheckBox>("checkBox1").Checked = true;
            using (RegistryKey acanet = Key("acanet"))
                Assert.Equal(1, acanet.GetValue("StationsNameDefault"));
        }
    }
}
