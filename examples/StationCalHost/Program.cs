using System;
using System.Linq;
using System.Reflection;
using QC.QTMDotNetKernelInterface;
using QDART_MFG_StationCal_DLL;

namespace StationCalHost
{
    /// <summary>
    /// Does the test-manager host's part for DataProc: sets each In parameter to its DefaultValue,
    /// then to the Name=Value arguments, runs the named tests in order on one instance and prints
    /// PASS or FAIL with the Out parameters. Example: StationCalHost.exe DataProcessor CreateGoldUnit=1
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            DataProc dataProc = new DataProc();
            PropertyInfo[] parameters = typeof(DataProc).GetProperties()
                .Where(p => p.GetCustomAttribute<QTMParameter>() != null).ToArray();
            foreach (PropertyInfo p in parameters.Where(p => p.GetCustomAttribute<QTMParameter>().IOType == ParameterIOType.In))
                Set(dataProc, p, p.GetCustomAttribute<QTMParameter>().DefaultValue);
            foreach (string arg in args.Where(a => a.Contains("=")))
                Set(dataProc, typeof(DataProc).GetProperty(arg.Split('=')[0]), arg.Substring(arg.IndexOf('=') + 1));

            int failed = 0;
            foreach (string test in args.Where(a => !a.Contains("=")))
            {
                object result = typeof(DataProc).GetMethod(test, Type.EmptyTypes).Invoke(dataProc, null);
                bool pass = !(result is bool) || (bool)result;
                failed += pass ? 0 : 1;
                Console.WriteLine("{0}: {1}", test, pass ? "PASS" : "FAIL");
                foreach (PropertyInfo p in parameters.Where(p => p.GetCustomAttribute<QTMParameter>().IOType == ParameterIOType.Out
                    && p.GetCustomAttribute<QTMParameter>().TestList.Split(',').Any(t => t.Trim() == test)))
                    Console.WriteLine("  {0} = {1}", p.Name, p.GetValue(dataProc));
            }
            return failed == 0 ? 0 : 1;
        }

        static void Set(DataProc dataProc, PropertyInfo property, string value)
        {
            property.SetValue(dataProc, Convert.ChangeType(value, property.PropertyType));
        }
    }
}
