using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZendaLor.Tests
{
    /// <summary>
    /// Starts Form1 as Main does, on a registry of the tests' own (MONO_REGISTRY_PATH, emptied for
    /// each test) and with the service "zendalor" installed in the stand-in of stubs/.
    /// </summary>
    public abstract class FormTest : IDisposable
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "zendalor-tests-" + Guid.NewGuid().ToString("N"));
        protected static readonly string services = Path.Combine(root, "services");
        protected static readonly string service = Path.Combine(services, "zendalor");
        protected Form1 form;

        static FormTest()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
            Environment.SetEnvironmentVariable("SERVICE_STUB_DIR", services);
        }

        protected FormTest()
        {
            Registry.LocalMachine.DeleteSubKeyTree("software\\lorrolio", false);
            if (Directory.Exists(services))
                Directory.Delete(services, true);
            Directory.CreateDirectory(services);
        }

        protected static RegistryKey Key(string path)
        {
            return Registry.LocalMachine.CreateSubKey("software\\lorrolio\\" + path);
        }

        /// <summary>Installs the service in the given state (none for null) and starts the program.</summary>
        protected Form1 Start(string state)
        {
            if (state != null)
                File.WriteAllText(service, state);
            form = new Form1();
            return form;
        }

        protected T Field<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public void Dispose()
        {
            if (form == null)
                return;
            // Mono's NotifyIcon is not disposed with the form's container and crashes in its finalizer
            // once the display is closed, and timer1 would go on ticking in later tests' dialogs.
            Field<Timer>("timer1").Stop();
            Field<NotifyIcon>("notifyIcon2").Dispose();
            form.Dispose();
        }
    }
}
