using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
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
        protected static readonly string root = Path.Combine(Path.GetTempPath(), "zendalor-tests-" + Guid.NewGuid().ToString("N"));
        protected static readonly string services = Path.Combine(root, "services");
        protected static readonly string service = Path.Combine(services, "zendalor");
        protected Form1 form;
        readonly List<Timer> timers = new List<Timer>();
        Exception failure;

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
            return Private<T>(form, name);
        }

        protected static T Private<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
        }

        /// <summary>Double-clicks the tray icon.</summary>
        protected void Open()
        {
            typeof(Form1).GetMethod("notifyIcon2_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        protected void Press(string button)
        {
            Field<Button>(button).PerformClick();
        }

        /// <summary>
        /// Answers the next dialog of the named type as a user would, from a timer on the UI thread
        /// while the dialog runs. A failing answer closes the dialog and fails the test.
        /// </summary>
        protected void Answer(string type, Action<Form> answer)
        {
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open.GetType().Name == type && open.Visible)
                    {
                        timer.Dispose();
                        try
                        {
                            answer(open);
                        }
                        catch (Exception e)
                        {
                            failure = e;
                            open.Close();
                        }
                        return;
                    }
                }
            };
            timer.Start();
            timers.Add(timer);
        }

        /// <summary>Lets timer1 tick until the status line shows the expected text, three seconds at most.</summary>
        protected string Status(string expected)
        {
            Label label = Field<Label>("label1");
            for (int i = 0; i < 60 && label.Text != expected; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return label.Text;
        }

        protected static string Commands()
        {
            return File.Exists(service + ".commands") ? File.ReadAllText(service + ".commands") : "";
        }

        public void Dispose()
        {
            foreach (Timer timer in timers)
                timer.Dispose();
            if (form != null)
            {
                // Mono's NotifyIcon is not disposed with the form's container and crashes in its
                // finalizer once the display is closed, and timer1 would go on ticking in later
                // tests' dialogs.
                Field<Timer>("timer1").Stop();
                Field<NotifyIcon>("notifyIcon2").Dispose();
                form.Dispose();
            }
            if (failure != null)
                throw failure;
        }
    }
}
