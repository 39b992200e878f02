using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using QDART_MFG_StationCal;
using QDART_MFG_StationCal_DLL;

namespace Tests
{
    /// <summary>
    /// A fresh station folder laid out as the README says (the Windows folders below it, with
    /// literal-name links to the files DataProc checks), the phone's file system in it, and the
    /// shipped station database where DataProc reads it. Runs the host example in it.
    /// </summary>
    sealed class Station
    {
        public static readonly string Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Station).Assembly.Location), "../../../.."));
        public static readonly string Databases = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(DataProc).Assembly.Location), "../Databases"));
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "station-" + Guid.NewGuid().ToString("N"));
        public readonly string Efs;

        public Station(int dut = 0)
        {
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            Efs = Path.Combine(Folder, "efs");
            Directory.CreateDirectory(Efs);
            Environment.SetEnvironmentVariable("PHONE_EFS", Efs);
            foreach (string database in new[] { Database(0), Database(dut) })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(database));
                File.Copy(Path.Combine(Repo, "003_QDARTMFGStationCalDLL/Databases/CalDB_NET.xml"), database, true);
            }
        }

        public static string Database(int dut)
        {
            return Path.Combine(Databases, dut == 0 ? "" : "DUT_" + dut, "CalDB_NET.xml");
        }

        public string Mapped(string windowsPath)
        {
            return Path.Combine(Folder, windowsPath.Replace('\\', '/'));
        }

        /// <summary>Adds a log to the DUT's log list, under the given name in the StnCal folder.</summary>
        public void Log(string content, string name, int dut = 0)
        {
            string list = dut == 0 ? @"C:\Talvavan\QDART\Temp\LogFileList.txt" : @"C:\Talvavan\QDART\Temp\DUT_" + dut + @"\LogFileList.txt";
            Write(@"C:\LOGS2\StnCal\" + name, content);
            Write(list, (File.Exists(Mapped(list)) ? File.ReadAllText(Mapped(list)) : "") + @"C:\LOGS2\StnCal\" + name + "\n");
        }

        public void LogSample(string sample, int dut = 0, string name = null)
        {
            Log(File.ReadAllText(Path.Combine(Repo, "examples/logs", sample)), name ?? sample, dut);
        }

        void Write(string windowsPath, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Mapped(windowsPath)));
            File.WriteAllText(Mapped(windowsPath), content);
            Process.Start(new ProcessStartInfo("ln", "-sf \"" + windowsPath.Replace('\\', '/') + "\" \"" + windowsPath + "\"")
                { WorkingDirectory = Folder, UseShellExecute = false }).WaitForExit();
        }

        /// <summary>Runs the host example with these arguments and returns what it printed.</summary>
        public static string Host(params string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Assembly.Load("StationCalHost").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static T Read<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        /// <summary>The loss stored at a frequency of a config's path, or null.</summary>
        public static string Loss(int dut, string config, int path, string freq)
        {
            foreach (CalConfigInfo calConfig in Read<CalibrationData>(Database(dut)).CalConfig)
                foreach (CalPathInfo calPath in calConfig.CalPath)
                    if (calConfig.Name == config && calPath.Number == path)
                        return calPath.CalPoint.Find(point => point.Freq == freq)?.Loss;
            return null;
        }
    }
}
