/*
 * Checks the Extra Opties dialog reached through button2. On OK it must store SpyActive as DWORD 1
 * or 0 and, while the service runs, send custom command 129 for on or 130 for off. Cancel stores
 * and sends nothing, and a stopped service gets the value but no command.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ZendaLor.Tests
{
    public class ExtraTests : FormTest
    {
        /// <summary>Opens Extra Opties, sets the spy check box and presses the named button.</summary>
        void SetSpy(bool on, bool ok)
        {
            // The answer must be queued before Press, since the dialog runs modally inside the
            // click and is answered by the timer from there.
            Answer("ExtraForm", dialog =>
            {
                dialog.Controls.OfType<CheckBox>().Single().Checked = on;
                (ok ? dialog.AcceptButton : dialog.CancelButton).PerformClick();
            });
            Press("button2");
        }

        static object SpyActive()
        {
            using (RegistryKey zendalor = Key("zendalor"))
                return zendalor.GetValue("SpyActive");
        }

        [Fact]
        public void SpyOnIsStoredAndSendsCommand129()
        {
            Start("Running");
            Open();

            SetSpy(true, true);

            Assert.Equal(1, SpyActive());
            Assert.Equal("129\n", Commands());
        }

        [Fact]
        public void SpyOffIsStoredAndSendsCommand130()
        {
            using (RegistryKey zendalor = Key("zendalor"))
                zendalor.SetValue("SpyActive", 1);
            Start("Running");
            Open();

            SetSpy(false, true);

            Assert.Equal(0, SpyActive());
            Assert.Equal("130\n", Commands());
        }

        [Fact]
        public void CancelStoresAndSendsNothing()
        {
            Start("Running");
            Open();

            SetSpy(true, false);

            // Null rather than 0, because every test begins with software\lorrolio deleted, so
            // nothing was ever written.
            Assert.Null(SpyActive());
            Assert.Equal("", Commands());
        }

        [Fact]
        public void NothingIsSentWhileTheServiceIsStopped()
        {
            Start("Stopped");
            Open();

            SetSpy(true, true);

            Assert.Equal(1, SpyActive());
            Assert.Equal("", Commands());
        }
    }
}
