using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QDART_MFG_StationCal
{
    /// <summary>
    /// The station database (CalDB_NET.xml): per config (tech) its paths, each with loss points
    /// in dB by frequency in MHz, and links that take a path's losses from another config.
    /// </summary>
    public class CalibrationData
    {
        [XmlArrayItem(typeof(CalConfigInfo))]
        public ArrayList CalConfig;
    }

    public class CalConfigInfo
    {
        public string Name;

        [XmlArrayItem(typeof(CalPathInfo))]
        public ArrayList CalPath;

        public List<CalPathLinkInfo> CalPathLink = new List<CalPathLinkInfo>();
    }

    public class CalPathInfo
    {
        public int Number;
        public string Name;
        public string Daylimit;
        public string Date;
        public List<CalPointInfo> CalPoint = new List<CalPointInfo>();
    }

    public class CalPathLinkInfo
    {
        public string SrcCalConfig;
        public string SrcPathNumber;
        public string DestPathNumber;
    }

    public class CalPointInfo
    {
        public string Freq;
        public string Loss;
    }
}
