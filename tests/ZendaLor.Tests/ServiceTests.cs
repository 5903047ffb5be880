/*
 * Checks the service buttons and tray menu items against the service's state file. Start and Stop
 * rewrite it and Refresh appends custom command 128, and each acts only from the matching state.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ZendaLor.Tests
{
    public class ServiceTests : FormTest
    {
        [Fact]
        public void StartServiceStartsTheStoppedService()
        {
            Start("Stopped");
            Open();

            Press("StartService");
            Assert.Equal("Running", File.ReadAllText(service));

            // The state is reset by hand so that the menu item is tested on its own, not on what
            // the button left behind.
            File.WriteAllText(service, "Stopped");
            Field<ToolStripMenuItem>("startToolStripMenuItem").PerformClick();
            Assert.Equal("Running", File.ReadAllText(service));
        }

        [Fact]
        public void StopServiceStopsTheRunningService()
        {
            Start("Running");
            Open();

            Press("StopService");
            Assert.Equal("Stopped", File.ReadAllText(service));

            File.WriteAllText(service, "Running");
            Field<ToolStripMenuItem>("stopToolStripMenuItem").PerformClick();
            Assert.Equal("Stopped", File.ReadAllText(service));
        }

        [Fact]
        public void RefreshServiceSendsCommand128()
        {
            Start("Running");
            Open();

            Press("RefreshService");

            Assert.Equal("128\n", Commands());
            Assert.Equal("Running", File.ReadAllText(service));
        }

        [Fact]
        public void StartActsOnlyWhenStoppedStopAndRefreshOnlyWhenRunning()
        {
            // Paused matches neither Stopped nor Running, so all three buttons must leave both the
            // state file and the command log untouched.
            Start("Paused");
            Open();

            Press("StartService");
            Press("StopService");
            Press("RefreshService");

            Assert.Equal("Paused", File.ReadAllText(service));
            Assert.Equal("", Commands());
        }
    }
}
