/*
 * Drives the port list through AddPort, EditPort and DelPort, and checks that the ListView rows
 * and the values under zendalor\Ports stay in step as name=directory pairs. AddPort and EditPort
 * take their input from a PortForm, and EditPort and DelPort act on the selected row.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ZendaLor.Tests
{
    public class PortTests : FormTest
    {
        ListView List
        {
            get { return Field<ListView>("listView1"); }
        }

        /// <summary>Starts with one stored port, 8080 in C:\a, and opens the window.</summary>
        void StartWithPort()
        {
            // PoortVersie 2 makes the start leave the stored 8080 as it is; StartTests shows that
            // without it, port names are byte-swapped.
            using (RegistryKey zendalor = Key("zendalor"))
                zendalor.SetValue("PoortVersie", 2);
            using (RegistryKey ports = Key("zendalor\\Ports"))
                ports.SetValue("8080", "C:\\a");
            Start("Stopped");
            Open();
        }

        void Type(string port, string dir)
        {
            // Only queues the dialog's answer; the caller's Press then opens the dialog, and the
            // answer fills it and confirms.
            Answer("PortForm", dialog =>
            {
                ((PortForm)dialog).textPort.Text = port;
                ((PortForm)dialog).textWorkDir.Text = dir;
                dialog.AcceptButton.PerformClick();
            });
        }

        /// <summary>
        /// Each value name is paired with its data, for example 8080=C:\a, in the same form as
        /// Rows, so the two compare directly.
        /// </summary>
        static string[] Stored()
        {
            using (RegistryKey ports = Key("zendalor\\Ports"))
                return ports.GetValueNames().Select(name => name + "=" + ports.GetValue(name)).ToArray();
        }

        string[] Rows()
        {
            // SubItems[1] holds the directory column; the row's own text holds the port.
            return List.Items.Cast<ListViewItem>().Select(row => row.Text + "=" + row.SubItems[1].Text).ToArray();
        }

        [Fact]
        public void AddPortStoresWhatIsTyped()
        {
            Start("Stopped");
            Open();
            Type("8080", "C:\\work");

            Press("AddPort");

            Assert.Equal(new[] { "8080=C:\\work" }, Rows());
            Assert.Equal(new[] { "8080=C:\\work" }, Stored());
        }

        [Fact]
        public void EditPortRenamesTheRowAndItsValue()
        {
            StartWithPort();
            List.Items[0].Selected = true;
            string title = null, prefilled = null;
            Answer("PortForm", dialog =>
            {
                title = dialog.Text;
                prefilled = ((PortForm)dialog).textPort.Text + "=" + ((PortForm)dialog).textWorkDir.Text;
                ((PortForm)dialog).textPort.Text = "8081";
                dialog.AcceptButton.PerformClick();
            });

            Press("EditPort");

            // The Dutch title is expected because this start stores no Language value.
            Assert.Equal("Poort wijzigen", title);
            Assert.Equal("8080=C:\\a", prefilled);
            Assert.Equal(new[] { "8081=C:\\a" }, Rows());
            Assert.Equal(new[] { "8081=C:\\a" }, Stored());
        }

        [Fact]
        public void EditPortKeepingTheNameOverwritesTheDirectory()
        {
            StartWithPort();
            List.Items[0].Selected = true;
            Type("8080", "C:\\b");

            Press("EditPort");

            Assert.Equal(new[] { "8080=C:\\b" }, Stored());
        }

        [Fact]
        public void RemovePortDeletesTheRowAndItsValue()
        {
            StartWithPort();
            List.Items[0].Selected = true;

            Press("DelPort");

            Assert.Empty(List.Items);
            Assert.Empty(Stored());
        }

        [Fact]
        public void RowsOfAPortAddedAgainCanBeRemovedAndRenamedAfterItsValueIsGone()
        {
            StartWithPort();
            // Adding 8080 twice more gives three rows but still one registry value, since a value
            // name holds only one value.
            for (int i = 0; i < 2; i++)
            {
                Type("8080", "C:\\a");
                Press("AddPort");
            }

            for (int i = 0; i < 2; i++)
            {
                // The first removal deletes the value; the second finds it gone, and the rename
                // that follows must still work with no value left to move.
                List.Items[0].Selected = true;
                Press("DelPort");
            }
            List.Items[0].Selected = true;
            Type("8081", "C:\\a");
            Press("EditPort");

            Assert.Equal(new[] { "8081=C:\\a" }, Rows());
            Assert.Equal(new[] { "8081=C:\\a" }, Stored());
        }

        [Fact]
        public void EditAndRemoveDoNothingWithoutASelectedRow()
        {
            StartWithPort();
            // With no row selected neither button opens the dialog, so this queued answer never
            // fires.
            Type("9090", "C:\\c");

            Press("EditPort");
            Press("DelPort");

            Assert.Equal(new[] { "8080=C:\\a" }, Rows());
            Assert.Equal(new[] { "8080=C:\\a" }, Stored());
        }
    }
}
