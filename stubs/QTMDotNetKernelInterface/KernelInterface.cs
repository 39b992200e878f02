// Stand-in for the test-manager kernel interface (QC.QTMDotNetKernelInterface). The host that
// loads test classes is not rebuilt: these are the attributes that mark a test class and its
// parameters, and the debug log, which writes one line to the console.
using System;
using System.Diagnostics;

namespace QC.QTMDotNetKernelInterface
{
    public enum ParameterIOType { In, Out }

    public enum DisplayHints { Default, Combo }

    [AttributeUsage(AttributeTargets.Class)]
    public class QTMTestClass : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class QTMParameter : Attribute
    {
        public QTMParameter(ParameterIOType ioType)
        {
            IOType = ioType;
        }

        public ParameterIOType IOType { get; }
        public string TestList { get; set; }
        public string Description { get; set; }
        public string UnitOfMeasure { get; set; }
        public string DefaultValue { get; set; }
        public DisplayHints DisplayHint { get; set; }
        public string Constraints { get; set; }
        public int NumberOfElements { get; set; }
    }

    public static class DebugMessage
    {
        public static void Write(string category, string message, TraceLevel level = TraceLevel.Info)
        {
            Console.WriteLine("[{0}] {1}: {2}", level, category, message);
        }
    }
}
