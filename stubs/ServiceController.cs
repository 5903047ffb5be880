// Stand-in for the Windows service control manager and its installed services, built in place of
// System.ServiceProcess off Windows, with only what Form1 calls. The installed services are the files
// in the folder named by SERVICE_STUB_DIR: a file's name is the service's name, its text the name of
// its state. Custom commands are appended as lines to <name>.commands there. It starts no process.
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class TimeoutException : SystemException
    {
    }

    public class ServiceController
    {
        private readonly string file;

        private ServiceController(string file)
        {
            this.file = file;
        }

        public static ServiceController[] GetServices()
        {
            List<ServiceController> services = new List<ServiceController>();
            string dir = Environment.GetEnvironmentVariable("SERVICE_STUB_DIR");
            if (dir != null && Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    if (Path.GetExtension(file) != ".commands")
                        services.Add(new ServiceController(file));
                }
            }
            return services.ToArray();
        }

        public string ServiceName
        {
            get { return Path.GetFileName(file); }
        }

        public ServiceControllerStatus Status
        {
            get { return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(file).Trim()); }
        }

        public void Start()
        {
            File.WriteAllText(file, ServiceControllerStatus.Running.ToString());
        }

        public void Stop()
        {
            File.WriteAllText(file, ServiceControllerStatus.Stopped.ToString());
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException();
                Thread.Sleep(100);
            }
        }

        public void ExecuteCommand(int command)
        {
            File.AppendAllText(file + ".commands", command + Environment.NewLine);
        }
    }
}
