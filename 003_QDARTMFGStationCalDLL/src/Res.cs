using System.Collections;
using System.Xml.Serialization;

namespace QDART_MFG_StationCal
{
    /// <summary>
    /// Result file written and read back by DataProc: the readings of one unit per tech and
    /// channel, with the stored losses at the channel's frequencies.
    /// </summary>
    public class Res
    {
        [XmlArrayItem(typeof(TestTech))]
        public ArrayList TestTech;
    }

    public class TestTech
    {
        public string Tech;

        [XmlArrayItem(typeof(TestChan))]
        public ArrayList TestChan;
    }

    public class TestChan
    {
        public string Band;
        public string BandEnum;
        public string Chan;
        public string Tx;
        public string Rx;
        public string Rx1;
        public string ULLoss;
        public string DLLoss;
    }
}
