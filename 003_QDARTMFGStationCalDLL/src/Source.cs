/*
 * Maps the tester's XML log onto plain classes for XmlSerializer; each level is reached by walking
 * the arrays below it, down to DI name/value pairs in a data set.
 */
using System.Xml.Serialization;

namespace QDART_MFG_StationCal
{
    /// <summary>
    /// Log written by the tester: source / TestCollection / Test / DataSetCollection / DataSet,
    /// with the inputs and result outputs of each data set as DI name/value pairs.
    /// </summary>
    [XmlRoot("source")]
    public class source
    {
        /// <summary>
        /// With XmlElement on an array, repeated TestCollection elements sit directly under source,
        /// with no wrapper element.
        /// </summary>
        [XmlElement("TestCollection")]
        public sourceTestCollection[] TestCollection;
    }

    public class sourceTestCollection
    {
        [XmlElement("Test")]
        public sourceTestCollectionTest[] Test;
    }

    public class sourceTestCollectionTest
    {
        [XmlAttribute]
        public string ExtendedName;

        [XmlElement("DataSetCollection")]
        public sourceTestCollectionTestDataSetCollection[] DataSetCollection;
    }

    public class sourceTestCollectionTestDataSetCollection
    {
        [XmlAttribute]
        public string Name;

        [XmlElement("DataSet")]
        public sourceTestCollectionTestDataSetCollectionDataSet[] DataSet;
    }

    public class sourceTestCollectionTestDataSetCollectionDataSet
    {
        /// <summary>
        /// XmlArrayItem makes Inputs one wrapper element whose DI children fill the array.
        /// </summary>
        [XmlArrayItem("DI")]
        public DI[] Inputs;

        /// <summary>
        /// Each Result child of Outputs carries a single DI pair.
        /// </summary>
        [XmlArrayItem("Result")]
        public DataSetOutputsResult[] Outputs;
    }

    public class DataSetOutputsResult
    {
        public DI DI;
    }

    public class DI
    {
        /// <summary>
        /// N and V come from attributes, not child elements.
        /// </summary>
        [XmlAttribute]
        public string N;

        [XmlAttribute]
        public string V;
    }
}
