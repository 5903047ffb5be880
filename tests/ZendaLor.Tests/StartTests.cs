/*
 * Checks what the program does to the registry and the window when it starts. Old layouts are
 * converted: port names and SpyPort are byte-swapped, and StationsNameDefault strings are
 * rewritten as DWORDs. Stored settings fill the controls, the window stays hidden behind the tray
 * icon, and a missing service is reported.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ZendaLor.Tests
{
    public class StartTests : FormTest
    {
        [Fact]
        public void ConvertsTheOldLayoutOnceAndReadsTheSettings()
        {
            using (RegistryKey acanet = Key("acanet"))
            {
                acanet.SetValue("StationsName", "Kassa 3");
                acanet.SetValue("StationsNameDefault", 0);
            }
            using (RegistryKey zendalor = Key("zendalor"))
                zendalor.SetValue("Language", "en-US");
            using (RegistryKey ports = Key("zendalor\\Ports"))
                ports.SetValue("20480", "C:\\work");  // 80 in the other byte order

            Start("Running");

            ListViewItem row = Assert.Single(Field<ListView>("listView1").Items.Cast<ListViewItem>());
            Assert.Equal("80", row.Text);
            Assert.Equal("C:\\work", row.SubItems[1].Text);
            using (RegistryKey ports = Key("zendalor\\Ports"))
            {
                // Only the swapped name remains; the old 20480 value is replaced, not kept beside
                // it.
                Assert.Equal(new[] { "80" }, ports.GetValueNames());
                Assert.Equal("C:\\work", ports.GetValue("80"));
            }
            using (RegistryKey zendalor = Key("zendalor"))
                Assert.Equal(2, zendalor.GetValue("PoortVersie"));
            Assert.Equal("Kassa 3", Field<TextBox>("textBox1").Text);
            Assert.False(Field<CheckBox>("checkBox1").Checked);
            // Language en-US selects the second entry of comboBox1.
            Assert.Equal(1, Field<ComboBox>("comboBox1").SelectedIndex);
            Assert.Equal("Add Port", Field<Button>("AddPort").Text);
            Assert.True(Field<NotifyIcon>("notifyIcon2").Visible);
            Assert.False(form.Visible);

            // A second start finds PoortVersie and leaves the converted names as they are.
            Dispose();
            Start("Running");
            Assert.Equal("80", Field<ListView>("listView1").Items[0].Text);
        }

        [Theory]
        [InlineData("True", 1, true)]
        [InlineData("False", 0, false)]
        public void RewritesOldStationsNameDefaultStringsAsDwords(string old, int stored, bool ticked)
        {
            using (RegistryKey acanet = Key("acanet"))
                acanet.SetValue("StationsNameDefault", old);

            Start("Stopped");

            Assert.Equal(ticked, Field<CheckBox>("checkBox1").Checked);
            using (RegistryKey acanet = Key("acanet"))
            {
                Assert.Equal(RegistryValueKind.DWord, acanet.GetValueKind("StationsNameDefault"));
                Assert.Equal(stored, acanet.GetValue("StationsNameDefault"));
            }
        }

        /// <summary>
        /// 20480 is 0x5000, and swapping its two bytes gives 0x0050, which is 80; with no value
        /// stored, the start writes 28971.
        /// </summary>
        [Theory]
        [InlineData(20480, 80)]
        [InlineData(null, 28971)]
        public void SwapsSpyPortOrSetsItWhenAbsent(int? old, int converted)
        {
            if (old != null)
            {
                using (RegistryKey zendalor = Key("zendalor"))
                    zendalor.SetValue("SpyPort", old);
            }

            Start("Stopped");

            using (RegistryKey zendalor = Key("zendalor"))
                Assert.Equal(converted, zendalor.GetValue("SpyPort"));
        }

        [Fact]
        public void WithoutTheServiceSaysSoInABoxAndOnTheStatusLine()
        {
            string message = null;
            Answer("MessageBoxForm", box =>
            {
                message = Private<string>(box, "msgbox_text");
                box.Close();
            });

            // Start(null) installs no service; the box's answer is queued first because the box is
            // modal inside the form's constructor.
            Start(null);

            Assert.Equal("LorrolioNet service not found", message);
            // Status polls because the line is set by timer1's ticks, not at once.
            Assert.Equal("Service not found", Status("Service not found"));
        }
    }
}
