/*
 * Turns station calibration result logs into fixture loss tables for the calibration database.
 * Public methods run as test steps. The connection steps open and close one shared phone link. The
 * two processing steps find the newest XML result log listed for this DUT, deserialize it, and
 * gather per technology and channel the measured Tx and Rx readings together with the uplink and
 * downlink losses currently stored. The gathered set is always saved locally. In gold-unit mode it
 * is then written to the phone; otherwise the phone's stored copy is read back and
 * StnCalDataProcessor compares the two sets and rewrites the shared loss paths in the database.
 * GetLoss2Freq and GetLossInMap supply stored losses by interpolating between calibration points.
 * The res field carries a processing step's parsed result into StnCalDataProcessor, so that method
 * is only meaningful after a processing step has filled it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using QDART_MFG_StationCal;
using System.Xml.Serialization;

using QC.QMSLPhone;
using QTMDotNetKernelInterface = QC.QTMDotNetKernelInterface;

namespace QDART_MFG_StationCal_DLL
{
    /// <summary>
    /// The TestList entries in the parameter attributes below refer to the public methods of this
    /// class by name, so renaming a method means renaming it in every TestList string as well.
    /// </summary>
    [QTMDotNetKernelInterface.QTMTestClass]
    public class DataProc
    {
        /// <summary>
        /// Text file listing the log files written so far. The processing steps take the last entry
        /// containing ".xml" from it; for a nonzero DUT index LOG_LINES_MULTI_DUT points into a
        /// per-DUT subfolder instead.
        /// </summary>
        public const string LOG_LINES = @"C:\Talvavan\QDART\Temp\LogFileList.txt";
        /// <summary>
        /// Local file that receives the serialized result set. RES_LOG_PATH_MULTI_DUT inserts the
        /// DUT index before the extension, so index 2 gives res2.xml and index 0 gives res0.xml.
        /// </summary>
        public const string RES_LOG_PATH = @"C:\LOGS2\StnCal\res.xml";
        /// <summary>
        /// Path on the phone side used by EFSWriteFile in gold-unit mode and by EFSReadFile
        /// otherwise, for the 2-4G technologies.
        /// </summary>
        public const string REMOTE_LOG_PATH = @"/GoldenData.xml";
        /// <summary>
        /// Local destination for the copy read back from the phone; StnCalDataProcessor
        /// deserializes the reference result from here after the DUT index has been inserted into
        /// the name.
        /// </summary>
        public const string LOCAL_FROM_REMOTE_LOG_PATH = @"C:\LOGS2\StnCal\res_inphone.xml";
        
        /// <summary>
        /// The three sub-6 paths mirror the three above and are selected by the path properties
        /// whenever TestTech is nonzero.
        /// </summary>
        public const string RES_LOG_SUB6_PATH = @"C:\LOGS2\StnCal\sub6_res.xml";
        public const string REMOTE_LOG_SUB6_PATH = @"/Sub6_GoldenData.xml";
        public const string LOCAL_FROM_REMOTE_LOG_SUB6_PATH = @"C:\LOGS2\StnCal\sub6_res_inphone.xml";

        /// <summary>
        /// Technology tags written into each TestTech group. StnCalDataProcessor switches on these
        /// same strings to rebuild band keys, and matches them against configuration names in the
        /// database.
        /// </summary>
        public const string TECH_GSM = "GSM";
        public const string TECH_WCDMA = "WCDMA";
        public const string TECH_TD_SCDMA = "TD_SCDMA";
        /// <summary>
        /// In force mode the technology is the text before the first underscore of the test name,
        /// so "TDSCDMA_MeaSureTX" yields "TDSCDMA", which equals this tag and selects the
        /// "TDSCDMA_" band prefix later.
        /// </summary>
        public const string TECH_TDSCDMA = "TDSCDMA";
        public const string TECH_CDMA = "CDMA";
        public const string TECH_CDMA_HDR = "CDMA_HDR";
        public const string TECH_LTE = "LTE";
        /// <summary>
        /// Configuration names in the database use "5GNR_SUB6" for this technology, so code that
        /// looks up configurations maps this tag to that name first.
        /// </summary>
        public const string TECH_NR5GSUB6 = "NR5GSUB6";

        public const string DRX_USE_AUX = "DRX_USE_AUX";

        /// <summary>
        /// Kind of reading a force-mode test carries. The code below assigns TX0, RX0 and RX1: TX0
        /// uses the uplink frequency and path 5, RX0 the downlink frequency and path 4, RX1 the
        /// downlink frequency and path 14.
        /// </summary>
        enum Path_Type
        {
            TX0 = 0,
            RX0 = 1,
            TX1 = 2,
            RX1 = 3
        }

        /// <summary>
        /// Static, so every instance and every step shares one connection: the link opened by a
        /// connect step is the one later used by the processing steps and closed by
        /// DisconnectPhone. The Phone property reads and replaces this same static.
        /// </summary>
        public static Phone phone = new Phone();
        /// <summary>
        /// Filled by reference from FFBM_GET_MODE; zero is treated as success and any other value
        /// is logged and fails the connect step.
        /// </summary>
        private ushort FTMErrorCode;
        /// <summary>
        /// Current-station result set built by DataProcessor or DataProcessorForceTRx.
        /// StnCalDataProcessor iterates it as the list of channels to update, so it must be set by
        /// one of those steps in the same instance first.
        /// </summary>
        private Res res;
        /// <summary>
        /// Replaced on every GetLoss2Freq call with a freshly deserialized copy of the database, so
        /// it reflects the file as it was at the last loss lookup.
        /// </summary>
        private CalibrationData calInfo;
        public Phone Phone
        {
            get { return phone; }
            set { phone = value; }
        }

        /// <summary>
        /// Integer flags such as CreateGoldUnit and DRxUseAux are compared against TRUE_INT, so
        /// only the exact value 1 enables those features.
        /// </summary>
        public const int TRUE_INT = 1;
        public const int FALSE_INT = 0;

        /// <summary>
        /// Local result file for this DUT. TestTech 0 selects the 2-4G name and any other value the
        /// sub-6 name; the DUT index is inserted before ".xml", e.g. index 1 with TestTech 1 gives
        /// sub6_res1.xml.
        /// </summary>
        public string RES_LOG_PATH_MULTI_DUT
        {
            get { 
                if (TestTech == 0) 
                    return RES_LOG_PATH.Replace(".xml",DUT_INDEX_STRING+".xml");
                else
                    return RES_LOG_SUB6_PATH.Replace(".xml",DUT_INDEX_STRING+".xml");
            }
        }

        /// <summary>
        /// Local copy of the phone's reference data for this DUT, named the same way as the result
        /// file: with TestTech 0 and DUT index 3 the name ends in res_inphone3.xml.
        /// </summary>
        public string LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT
        {
            get { 
                if(TestTech == 0) 
                    return LOCAL_FROM_REMOTE_LOG_PATH.Replace(".xml",DUT_INDEX_STRING+".xml");
                else
                    return LOCAL_FROM_REMOTE_LOG_SUB6_PATH.Replace(".xml",DUT_INDEX_STRING+".xml");
            }
        }

        /// <summary>
        /// Path on the phone side. It carries no DUT suffix, so only TestTech decides between the
        /// 2-4G and sub-6 file.
        /// </summary>
        public string REMOTE_LOG_PATH_SELECTION
        {
            get { 
                if(TestTech == 0)
                    return REMOTE_LOG_PATH;
                else
                    return REMOTE_LOG_SUB6_PATH;
            }
        }

        /// <summary>
        /// Log list for this DUT. Index 0 keeps the base file; any other index moves it into a
        /// DUT_n folder under the same directory, e.g. index 3 gives
        /// ...\Temp\DUT_3\LogFileList.txt.
        /// </summary>
        public string LOG_LINES_MULTI_DUT
        {
            get
            {
                string LOG_LINES_path="";
                if (DUT_INDEX == 0)
                    LOG_LINES_path = LOG_LINES;
                else
                    LOG_LINES_path = LOG_LINES.Replace(@"LogFileList.txt", @"DUT_"+DUT_INDEX_STRING +@"\LogFileList.txt");
                return LOG_LINES_path;
            }
        }
        
        #region QTMPortRelatedParameters
        /// <summary>
        /// A value of -1 is passed to ConnectToServer as 65535. After a connect step this property
        /// holds the port reported by the phone, so later connects in the same instance reuse that
        /// port instead of -1.
        /// </summary>
        [QTMDotNetKernelInterface.QTMParameter(QTMDotNetKernelInterface.ParameterIOType.In, TestList = "ConnnectToPhone",
            Description = "Com Port the Phone is connected to", DefaultValue = "-1", NumberOfElements = 1)]
        public int ComPort
        {
            get { return _comPort; }
            set { _comPort = value; }
        }
        private int _comPort;

        /// <summary>
        /// Milliseconds slept after connecting, only when the reported port is nonzero;
        /// DisconnectPhone is listed for this parameter but its body does not read it.
        /// </summary>
        [QTMDotNetKernelInterface.QTMParameter(QTMDotNetKernelInterface.ParameterIOType.In, TestList = "ConnnectToPhone, DisconnectPhone",
            Description = "Delay to wait before returning from function", UnitOfMeasure = "ms", DefaultValue = "0", NumberOfElements = 1)]
        public int ReturnDelay
        {
            get { return _delay; }
            set { _delay = value; }
        }
        private int _delay;

        /// <summary>
        /// Passed straight to ConnectToServer on every connect attempt, including the implicit
        /// connect made by the processing steps.
        /// </summary>
        [QTMDotNetKernelInterface.QTMParameter(QTMDotNetKernelInterface.ParameterIOType.In, TestList = "ConnnectToPhone",
            Description = "Timeout in sec", UnitOfMeasure = "sec", DefaultValue = "60", NumberOfElements = 1)]
        public uint TimeOut
        {
            get { return _timeOut; }
            set { _timeOut = value; }
        }
        private uint _timeOut;
        #endregion



        /// <summary>
        /// Backing fields: _beSub6 backs TestTech, _beCreateGoldUnit backs CreateGoldUnit,
        /// _dutIndex backs DUT_INDEX and _drxUseAux backs DRxUseAux.
        /// </summary>
        private int _beSub6;
        private int _beCreateGoldUnit;
        private int _dutIndex;
        private int _drxUseAux;
        private bool _downlinkfollowuplink;
        private int _bandAid;
        /// <summary>
        /// 0 selects the 2-4G file names and any other value the sub-6 file names in the path
        /// properties above; the parsing code itself reads every recognized technology regardless
        /// of this setting.
        /// </summary>
        [QTMDotNetKernelInterface.QTMParameter(QTMDotNetKernelInterface.ParameterIOType.In, TestList = "DataProcessor,DataProcessorForceTRx",
            Description = "2-4G : 0; NR5GSUB6 : 1 ", UnitOfMeasure = "", DisplayHint = QTMDotNetKernelInterface.DisplayHints.Combo, DefaultValue = "0",
            Constraints = "0:2-4G;1:NR5GSUB6", NumberOfElements = 1)]
        public int TestTech
        {
            get { return _beSub6; }
            set { _beSub6 = value; }
        }

        /// <summary>
        /// With 1 the processing steps store the new result set on the phone and return true
        /// without touching the database; with any other value they read the phone's stored set and
        /// update the database from it.
        /// </summary>
        [QTMDotNetKernelInterface.QTMParameter(QTMDotNetKernelInterface.ParameterIOType.In, TestList = "DataProcessor,DataProcessorForceTRx",
            Description = "Create a gold unit", UnitOfMeasure = "", DefaultValue = "0",
            Constraints = "0;1", NumberOfElements = 1)]
        public int CreateGoldUnit
        {
            get { return _beCreateGoldUnit; }
            set { _beCreateGoldUnit = value; }
        }
        
        /// <summary>
        /// Selects the log list, the filter used to pick this DUT's log, the database folder
        /// (Databases\DUT_n for nonzero values) and the suffix of every local result file.
        /// </summary>
        [QTMDotNetKernelInterface.QTMParameter(QTMDotNetKernelInterface.ParameterIOType.In, TestList = "DataProcessor,DataProcessorForceTRx,UpdateUUTID",
            Description = "DUT index, 0 for single DUT", UnitOfMeasure = "", DefaultValue = "0", NumberOfElements = 1)]
        public int DUT_INDEX
        {
            get { return _dutIndex; }
            set { _dutIndex = value; }
        }
        
        /// <summary>
        /// Only takes effect for LTE in StnCalDataProcessor: with 1 the diversity readings are
        /// written to path 14, otherwise they are computed but not stored.
        /// </summary>
        [QTMDotNetKernelInterface.QTMParameter(QTMDotNetKernelInterface.ParameterIOType.In, TestList = "DataProcessor,DataProcessorForceTRx",
            Description = "Use aux port to do DRx test or not", UnitOfMeasure = "", DefaultValue = "0",
            Constraints = "0;1", NumberOfElements = 1)]
        public int DRxUseAux
        {
            get { return _drxUseAux; }
            set { _drxUseAux = value; }
        }

        /// <summary>
        /// Read only by DataProcessorForceTRx, which passes it to StnCalDataProcessor. When true,
        /// each Tx reading also supplies the downlink loss at the paired downlink frequency and
        /// primary Rx readings are ignored; diversity readings are still processed.
        /// </summary>
        [QTMDotNetKernelInterface.QTMParameter(QTMDotNetKernelInterface.ParameterIOType.In, TestList = "DataProcessorForceTRx",
            Description = "Downlink loss follow uplink for same channel, except diversity", UnitOfMeasure = "", DefaultValue = "True",
            Constraints = "True;False", NumberOfElements = 1)]
        public bool DownlinkFollowUplink
        {
            get { return _downlinkfollowuplink; }
            set { _downlinkfollowuplink = value; }
        }
        
        /// <summary>
        /// Widening in MHz applied by SortCalPoints to the lowest and highest frequency of every
        /// rebuilt path, so lookups slightly outside the measured range still fall between two
        /// points.
        /// </summary>
        [QTMDotNetKernelInterface.QTMParameter(QTMDotNetKernelInterface.ParameterIOType.In, TestList = "DataProcessor,DataProcessorForceTRx",
            Description = "Extend band width for lowest and highest frequence", UnitOfMeasure = "MHz", DefaultValue = "10", NumberOfElements = 1)]
        public int BandAid
        {
            get { return _bandAid; }
            set { _bandAid = value; }
        }
        private string _update_UUTID;
        /// <summary>
        /// Output filled by UpdateUUTID with the DUT index text.
        /// </summary>
        [QTMDotNetKernelInterface.QTMParameter(QTMDotNetKernelInterface.ParameterIOType.Out, TestList = "UpdateUUTID",
           Description = "Using DUT index instead of SN for UUTID log usage", DefaultValue = "", NumberOfElements = 1)]
        public string OVERWRITE_UUTID
        {
            get { return _update_UUTID; }
            set { _update_UUTID = value; }
        }

        /// <summary>
        /// Decimal text of DUT_INDEX used in file suffixes and in the "n_" filter applied to log
        /// entries.
        /// </summary>
        public string DUT_INDEX_STRING
        {
            get { 
                return DUT_INDEX.ToString();
            }
        }

        /// <summary>
        /// Connects the shared phone and reports success as a bool; every exception is logged and
        /// turned into false, so callers only need to check the return value.
        /// </summary>
        public bool ConnnectToPhone()
        {
            try
            {
                    #region ConnectToPhone
                    if (ComPort == -1)
                    {
                        // The -1 setting is passed on as 65535; any other setting is used as the
                        // port number directly.
                        phone.ConnectToServer(65535, TimeOut);
                    }
                    else
                    {
                        phone.ConnectToServer(ComPort, TimeOut);
                    }
                    // Overwrites ComPort with the port the phone reports, which changes what the
                    // next connect call passes to ConnectToServer.
                    ComPort = (int)Phone.GetPhoneComPort();
                    if (ComPort != 0)
                    {
                        Thread.Sleep(ReturnDelay);
                    }
                    // Checked after the optional delay, so the delay gives the link time before
                    // the connection state is read.
                    if (phone.IsPhoneConnected() == false)
                    {
                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "Phone not connected", System.Diagnostics.TraceLevel.Verbose);
                        return false;
                    }
                    #endregion
            }
            catch (Exception e)
            {
                QTMDotNetKernelInterface.DebugMessage.Write("Error", "Exception Connecting to Phone " + e.Message, System.Diagnostics.TraceLevel.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same connection sequence as ConnnectToPhone, then additionally requires the phone to
        /// report mode value 1 before returning true.
        /// </summary>
        public bool ConnnectToPhoneWithFFBM()
        {
            try
            {
                #region ConnectToPhone
                if (ComPort == -1)
                {
                    phone.ConnectToServer(65535, TimeOut);
                }
                else
                {
                    phone.ConnectToServer(ComPort, TimeOut);
                }
                ComPort = (int)Phone.GetPhoneComPort();
                if (ComPort != 0)
                {
                    Thread.Sleep(ReturnDelay);
                }
                if (phone.IsPhoneConnected() == false)
                {
                    QTMDotNetKernelInterface.DebugMessage.Write("Error", "Phone not connected", System.Diagnostics.TraceLevel.Verbose);
                    return false;
                }
                #endregion
                // Outputs of FFBM_GET_MODE, filled by reference; only PhoneMode is examined.
                byte PhoneMode = 0, PhoneFeature = 0,  ModeSwitchStatus = 0, ATBcmd = 0;
                // The relative name resolves against the process's current directory; when a file
                // of that name exists there, the mode check is skipped and the method succeeds
                // once connected.
                if (!File.Exists("ffbm.txt"))
                {
                    phone.FFBM_GET_MODE(ref FTMErrorCode, ref PhoneMode, ref PhoneFeature, ref ModeSwitchStatus, ref ATBcmd);
                    if (FTMErrorCode == 0)
                    {
                        // A successful query with any mode other than 1 fails the step, and a
                        // nonzero error code fails it too.
                        if (PhoneMode != 1)
                        {
                            QTMDotNetKernelInterface.DebugMessage.Write("Error", "DUT current boot mode not FFBM");
                            return false;
                        }
                    }
                    else
                    {
                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "phone FFBM_GET_MODE fail with error code:" + FTMErrorCode.ToString());
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                QTMDotNetKernelInterface.DebugMessage.Write("Error", "Exception Connecting to Phone " + e.Message, System.Diagnostics.TraceLevel.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes the shared connection; failures are logged and not rethrown, so the step itself
        /// always completes.
        /// </summary>
        public void DisconnectPhone()
        {
            try
            {
                phone.DisconnectToServer();
            }
            catch (Exception e)
            {
                QTMDotNetKernelInterface.DebugMessage.Write("Error", "Exception Disconnecting from Phone " + e.Message, System.Diagnostics.TraceLevel.Error);
            }
        }

        /// <summary>
        /// Publishes the DUT index text as the UUT identifier, e.g. DUT_INDEX 2 sets
        /// OVERWRITE_UUTID to "2"; it always returns true.
        /// </summary>
        public bool UpdateUUTID()
        {
            OVERWRITE_UUTID = DUT_INDEX.ToString();
            return true;
        }

        /// <summary>
        /// Main step for verification logs. It picks this DUT's newest XML log, turns the supported
        /// verification tests into a result set grouped by technology, saves that set locally, then
        /// either stores it on the phone (gold-unit mode, returns true) or reads the phone's copy
        /// and returns StnCalDataProcessor's result. It returns false when the list file or log is
        /// missing, when no log matches a nonzero DUT, when the phone does not connect or when
        /// anything throws.
        /// </summary>
        public bool DataProcessor()
        {
            // A missing list file returns false without logging an error.
            if (File.Exists(LOG_LINES_MULTI_DUT))// C:\Talvavan\QDART\Temp\LogFileList.txt
            {
                string xmlPath = "";
                // For a nonzero index only entries that contain ".xml", the text "n_" for this DUT
                // and the station calibration log folder are kept, and the last of them is used,
                // i.e. the most recently listed log.
                if (DUT_INDEX != 0)
                {
                    List<string> xmllist = File.ReadAllLines(LOG_LINES_MULTI_DUT, Encoding.Default).ToList();
                    xmllist = xmllist.Where(e => e.Contains(".xml")).ToList();
                    var matchxml = xmllist.Where(f => f.Contains(DUT_INDEX_STRING + "_") && f.Contains(@"C:\LOGS2\StnCal"));
                    if (matchxml.ToList().Count == 0)
                    {
                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "not find match xml log for DUT " + DUT_INDEX_STRING);
                        return false;
                    }
                    else
                        xmlPath = matchxml.ToList().Last();
                }
                else
                    xmlPath = File.ReadAllLines(LOG_LINES_MULTI_DUT, Encoding.Default).ToList().LastOrDefault(line => line.Contains(".xml"));

                if (File.Exists(xmlPath))// XML Source file
                {
                    try
                    {
                        // The log is deserialized into the source type with XmlSerializer; the
                        // initial instance is just replaced.
                        source dataSrc = new source();

                        using (FileStream fs = new FileStream(xmlPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            var loadFile = new XmlSerializer(typeof(source));
                            dataSrc = (source)loadFile.Deserialize(fs);
                            fs.Close();
                        }
                        //Process source file data

                        if (dataSrc.TestCollection != null)
                        {
                            // strBand and strPath persist across tests: GSM and WCDMA handover
                            // tests set the band and the LTE handover test sets the RX chain, and
                            // the verification tests that follow in the log use those values, so
                            // log order matters.
                            string strBand = "";
                            string strTech = "";
                            string strPath = "";

                            // A new result set replaces whatever an earlier call left in the
                            // shared field.
                            res = new Res();
                            res.TestTech = new ArrayList();

                            TestTech testTech = null;
                            TestChan testChan = null;
                            double freq = 0.0;
                            // Only the first test collection is read, and the first test without
                            // data sets ends the scan, so tests after it are not processed.
                            foreach (sourceTestCollectionTest mode in dataSrc.TestCollection[0].Test)
                            {
                                if (mode.DataSetCollection == null) break;
                                // Reset for every test; only the six verification test names below
                                // create a channel record, and those are the only cases that fill
                                // testChan.
                                testChan = null;

                                //For new 8.2: Feedback TX data
                                if (Common.InArray(mode.ExtendedName, new string[] {"GSM RF Cal Verification", "WCDMA_RFCalVerification"
                                    , "TDS RFCalVerification", "LTE_RFCalVerification", "RFCal Verification","NR5G_RFCalVerification" }))
                                {
                                    testChan = new TestChan();
                                }

                                switch (mode.ExtendedName)
                                {
                                    // GSM and WCDMA handover tests only record the band from their
                                    // first data set; the following verification tests of those
                                    // technologies take their band from here.
                                    case "GSM Handover":
                                    case "WCDMA_Handover":
                                        foreach (DI dataIn in mode.DataSetCollection[0].DataSet[0].Inputs)
                                        {
                                            if (dataIn.N == "Band")
                                            {
                                                strBand = dataIn.V;
                                                break;
                                            }
                                        }
                                        break;
                                    // Records the receive chain for LTE. The next LTE verification
                                    // keeps Tx and primary Rx when it equals "PRIM", and otherwise
                                    // keeps only the diversity reading.
                                    case "LTE_Handover":
                                        foreach (DI dataIn in mode.DataSetCollection[0].DataSet[0].Inputs)
                                        {
                                            if (dataIn.N == "RX Chain")
                                            {
                                                strPath = dataIn.V;
                                                break;
                                            }
                                        }
                                        break;

                                    case "GSM RF Cal Verification":
                                        // A new technology group starts whenever the tag differs
                                        // from the previous verification's. Consecutive tests of
                                        // one technology share a group, while a technology that
                                        // reappears after another one gets a second group with the
                                        // same tag.
                                        if (strTech != TECH_GSM)
                                        {
                                            strTech = TECH_GSM; testTech = new TestTech(); testTech.Tech = strTech;
                                            res.TestTech.Add(testTech); testTech.TestChan = new ArrayList();
                                        }

                                        // Only the first input named "Channel" is taken.
                                        foreach (DI dataIn in mode.DataSetCollection[0].DataSet[0].Inputs)
                                        {
                                            if (dataIn.N == "Channel")
                                            {
                                                testChan.Chan = dataIn.V;
                                                break;
                                            }
                                        }

                                        // maxTxPwr becomes the Tx reading and Rx AGC the Rx
                                        // reading; when an output name repeats, the last
                                        // occurrence wins.
                                        foreach (DataSetOutputsResult dataOut in mode.DataSetCollection[0].DataSet[0].Outputs)
                                        {
                                            if (dataOut.DI.N == "maxTxPwr")
                                            {
                                                testChan.Tx = dataOut.DI.V;
                                            }
                                            else if (dataOut.DI.N == "Rx AGC")
                                            {
                                                testChan.Rx = dataOut.DI.V;
                                            }
                                        }

                                        // GSM logs carry no band input here, so the band recorded
                                        // by the last GSM or WCDMA handover is used; the band text
                                        // is the bandPair key as is.
                                        testChan.Band = strBand;

                                        // Path 5 is the uplink path and path 4 the downlink path,
                                        // matching the UUT_CP and CP_UUT paths StnCalDataProcessor
                                        // creates. A lookup that fails stores "-999", which
                                        // StnCalDataProcessor later rejects.
                                        freq = Common.CalculateULFrequency((ushort)Common.bandPair[testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.ULLoss = GetLoss2Freq(TECH_GSM, 5, freq).ToString();

                                        freq = Common.CalculateDLFrequency((ushort)Common.bandPair[testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.DLLoss = GetLoss2Freq(TECH_GSM, 4, freq).ToString();

                                        // An empty Rx1 marks the channel as having no diversity
                                        // reading.
                                        testChan.Rx1 = "";
                                        testTech.TestChan.Add(testChan);
                                        break;
                                    case "WCDMA_RFCalVerification":
                                        if (strTech != TECH_WCDMA)
                                        {
                                            strTech = TECH_WCDMA; testTech = new TestTech(); testTech.Tech = strTech;
                                            res.TestTech.Add(testTech); testTech.TestChan = new ArrayList();
                                        }

                                        foreach (DI dataIn in mode.DataSetCollection[0].DataSet[0].Inputs)
                                        {
                                            if (dataIn.N == "Channel")
                                            {
                                                testChan.Chan = dataIn.V;
                                                break;
                                            }
                                        }

                                        foreach (DataSetOutputsResult dataOut in mode.DataSetCollection[0].DataSet[0].Outputs)
                                        {
                                            if (dataOut.DI.N == "Tx Power")
                                            {
                                                testChan.Tx = dataOut.DI.V;
                                            }
                                            else if (dataOut.DI.N == "RxAGC_dBm")
                                            {
                                                testChan.Rx = dataOut.DI.V;
                                            }
                                        }

                                        testChan.Band = strBand;

                                        // WCDMA band keys are "WCDMA_BC" plus the band text, e.g.
                                        // band "1" gives "WCDMA_BC1"; StnCalDataProcessor builds
                                        // the same key again.
                                        freq = Common.CalculateULFrequency((ushort)Common.bandPair["WCDMA_BC" + testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.ULLoss = GetLoss2Freq(TECH_WCDMA, 5, freq).ToString();
                                        freq = Common.CalculateDLFrequency((ushort)Common.bandPair["WCDMA_BC" + testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.DLLoss = GetLoss2Freq(TECH_WCDMA, 4, freq).ToString();

                                        testChan.Rx1 = "";
                                        testTech.TestChan.Add(testChan);

                                        break;
                                    case "TDS RFCalVerification":
                                        if (strTech != TECH_TDSCDMA)
                                        {
                                            strTech = TECH_TDSCDMA; testTech = new TestTech(); testTech.Tech = strTech;
                                            res.TestTech.Add(testTech); testTech.TestChan = new ArrayList();
                                        }

                                        // Unlike GSM and WCDMA, TDS verification reads its own
                                        // band from the inputs, so it does not rely on a handover
                                        // test.
                                        foreach (DI dataIn in mode.DataSetCollection[0].DataSet[0].Inputs)
                                        {
                                            if (dataIn.N == "Channel")
                                            {
                                                testChan.Chan = dataIn.V;
                                            }
                                            else if (dataIn.N == "Band")
                                            {
                                                testChan.Band = dataIn.V;
                                            }
                                        }

                                        foreach (DataSetOutputsResult dataOut in mode.DataSetCollection[0].DataSet[0].Outputs)
                                        {
                                            if (dataOut.DI.N == "Tx Pwr")
                                            {
                                                testChan.Tx = dataOut.DI.V;
                                            }
                                            else if (dataOut.DI.N == "rxLevel0")
                                            {
                                                testChan.Rx = dataOut.DI.V;
                                            }
                                        }

                                        freq = Common.CalculateULFrequency((ushort)Common.bandPair["TDSCDMA_" + testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.ULLoss = GetLoss2Freq(TECH_TDSCDMA, 5, freq).ToString();
                                        freq = Common.CalculateDLFrequency((ushort)Common.bandPair["TDSCDMA_" + testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.DLLoss = GetLoss2Freq(TECH_TDSCDMA, 4, freq).ToString();

                                        testChan.Rx1 = "";
                                        testTech.TestChan.Add(testChan);
                                        break;
                                    case "LTE_RFCalVerification":
                                        if (strTech != TECH_LTE)
                                        {
                                            strTech = TECH_LTE; testTech = new TestTech(); testTech.Tech = strTech;
                                            res.TestTech.Add(testTech); testTech.TestChan = new ArrayList();
                                        }

                                        // Logs with two data sets keep inputs in set 0 and outputs
                                        // in set 1, and both are read only when set 1 is named
                                        // "PCC"; other shapes read inputs and outputs from set 0.
                                        if (mode.DataSetCollection.Count() == 2) //QDART 8.7
                                        {
                                            if (mode.DataSetCollection[1].Name == "PCC")
                                            {
                                                foreach (DI dataIn in mode.DataSetCollection[0].DataSet[0].Inputs)
                                                {
                                                    // Channel may appear as "Channel" or "LTE Channel",
                                                    // and the band as "Band" or any name containing "LTE
                                                    // Band".
                                                    if (dataIn.N == "Channel" || dataIn.N == "LTE Channel")
                                                    {
                                                        testChan.Chan = dataIn.V;
                                                    }
                                                    else if (dataIn.N == "Band" || dataIn.N.Contains("LTE Band"))
                                                    {
                                                        testChan.Band = dataIn.V;
                                                    }
                                                }
                                            }
                                            if (mode.DataSetCollection[1].Name == "PCC")
                                            {
                                                foreach (DataSetOutputsResult dataOut in mode.DataSetCollection[1].DataSet[0].Outputs)
                                                {
                                                    if (dataOut.DI.N == "LTE Tx Pwr" || dataOut.DI.N == "AvgTxPwr")
                                                    {
                                                        // For a PRIM chain the Tx and primary Rx readings
                                                        // are kept and Rx1 is blanked; for any other chain
                                                        // Tx and Rx are blanked and only the RxAGC1 reading
                                                        // is kept, which routes the channel to the diversity
                                                        // branch later.
                                                        if (strPath == "PRIM")
                                                        {
                                                            testChan.Tx = dataOut.DI.V;
                                                        }
                                                        else
                                                        {
                                                            testChan.Tx = "";
                                                        }
                                                    }
                                                    else if (dataOut.DI.N == "RxAGC0")
                                                    {
                                                        if (strPath == "PRIM")
                                                        {
                                                            testChan.Rx = dataOut.DI.V;
                                                        }
                                                        else
                                                        {
                                                            testChan.Rx = "";
                                                        }
                                                    }
                                                    else if (dataOut.DI.N == "RxAGC1")
                                                    {
                                                        if (strPath == "PRIM")
                                                        {
                                                            testChan.Rx1 = "";
                                                        }
                                                        else
                                                        {
                                                            testChan.Rx1 = dataOut.DI.V;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Single data set shape: the same PRIM rule applies,
                                            // but only "LTE Tx Pwr" is accepted as the Tx name and
                                            // band only as "Band".
                                            foreach (DI dataIn in mode.DataSetCollection[0].DataSet[0].Inputs)
                                            {
                                                if (dataIn.N == "Channel" || dataIn.N == "LTE Channel")
                                                {
                                                    testChan.Chan = dataIn.V;
                                                }
                                                else if (dataIn.N == "Band")
                                                {
                                                    testChan.Band = dataIn.V;
                                                }
                                            }

                                            foreach (DataSetOutputsResult dataOut in mode.DataSetCollection[0].DataSet[0].Outputs)
                                            {
                                                if (dataOut.DI.N == "LTE Tx Pwr")
                                                {
                                                    if (strPath == "PRIM")
                                                    {
                                                        testChan.Tx = dataOut.DI.V;
                                                    }
                                                    else
                                                    {
                                                        testChan.Tx = "";
                                                    }
                                                }
                                                else if (dataOut.DI.N == "RxAGC0")
                                                {
                                                    if (strPath == "PRIM")
                                                    {
                                                        testChan.Rx = dataOut.DI.V;
                                                    }
                                                    else
                                                    {
                                                        testChan.Rx = "";
                                                    }
                                                }
                                                else if (dataOut.DI.N == "RxAGC1")
                                                {
                                                    if (strPath == "PRIM")
                                                    {
                                                        testChan.Rx1 = "";
                                                    }
                                                    else
                                                    {
                                                        testChan.Rx1 = dataOut.DI.V;
                                                    }
                                                }
                                            }
                                        }

                                        // LTE band keys are "LTE_BC" plus the band text, e.g. band
                                        // "3" gives "LTE_BC3".
                                        freq = Common.CalculateULFrequency((ushort)Common.bandPair["LTE_BC" + testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.ULLoss = GetLoss2Freq(TECH_LTE, 5, freq).ToString();
                                        freq = Common.CalculateDLFrequency((ushort)Common.bandPair["LTE_BC" + testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.DLLoss = GetLoss2Freq(TECH_LTE, 4, freq).ToString();

                                        // Rx1 stays null when no RxAGC1 output was seen; it is
                                        // normalised to empty so later emptiness checks treat it
                                        // as absent.
                                        if (testChan.Rx1 == null)
                                        {
                                            testChan.Rx1 = "";
                                        }
                                        testTech.TestChan.Add(testChan);
                                        break;
                                    // A verification named "RFCal Verification" is grouped as
                                    // CDMA, with band text used directly as the bandPair key.
                                    case "RFCal Verification":
                                        if (strTech != TECH_CDMA)
                                        {
                                            strTech = TECH_CDMA; testTech = new TestTech(); testTech.Tech = strTech;
                                            res.TestTech.Add(testTech); testTech.TestChan = new ArrayList();
                                        }

                                        foreach (DI dataIn in mode.DataSetCollection[0].DataSet[0].Inputs)
                                        {
                                            if (dataIn.N == "Channel")
                                            {
                                                testChan.Chan = dataIn.V;
                                            }
                                            else if (dataIn.N == "Band")
                                            {
                                                testChan.Band = dataIn.V;
                                            }
                                        }

                                        foreach (DataSetOutputsResult dataOut in mode.DataSetCollection[0].DataSet[0].Outputs)
                                        {
                                            if (dataOut.DI.N == "Output Power Measured")
                                            {
                                                testChan.Tx = dataOut.DI.V;
                                            }
                                            else if (dataOut.DI.N == "AGC_VALUE_POWER")
                                            {
                                                testChan.Rx = dataOut.DI.V;
                                            }
                                        }

                                        freq = Common.CalculateULFrequency((ushort)Common.bandPair[testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.ULLoss = GetLoss2Freq(TECH_CDMA, 5, freq).ToString();
                                        freq = Common.CalculateDLFrequency((ushort)Common.bandPair[testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.DLLoss = GetLoss2Freq(TECH_CDMA, 4, freq).ToString();

                                        testChan.Rx1 = "";
                                        testTech.TestChan.Add(testChan);
                                        break;
                                    // Only the three-data-set shape is parsed. With any other
                                    // count the channel is never set, so the frequency calculation
                                    // below throws and the step returns false from the catch.
                                    case "NR5G_RFCalVerification":
                                        if (strTech != TECH_NR5GSUB6)
                                        {
                                            strTech = TECH_NR5GSUB6; testTech = new TestTech(); testTech.Tech = strTech;
                                            res.TestTech.Add(testTech); testTech.TestChan = new ArrayList();
                                        }

                                        if (mode.DataSetCollection.Count() == 3) //QDART 9
                                        {
                                            foreach (DI dataIn in mode.DataSetCollection[0].DataSet[0].Inputs)
                                            {
                                                // The channel comes from the "PtA ARFCN" input and
                                                // the band from "Band", both in data set 0.
                                                if (dataIn.N == "PtA ARFCN")
                                                {
                                                    testChan.Chan = dataIn.V;
                                                }
                                                else if (dataIn.N == "Band")
                                                {
                                                    testChan.Band = dataIn.V;
                                                }
                                             }
                                            // From the set named "Tx Power", the first data set
                                            // whose "Target Tx Power" input is exactly the text
                                            // "25" supplies the Tx reading. The comparison is
                                            // textual, so an input written as "25.0" would not
                                            // match.
                                            if (mode.DataSetCollection[1].Name == "Tx Power")
                                            {
                                                foreach (sourceTestCollectionTestDataSetCollectionDataSet txdataSet in mode.DataSetCollection[1].DataSet)
                                                {
                                                    bool bTargetTx25 = false;
                                                    foreach (DI dataIn in txdataSet.Inputs)
                                                    {
                                                        if (dataIn.N == "Target Tx Power" && dataIn.V=="25")
                                                        {
                                                            bTargetTx25 = true;
                                                        }
                                                    }
                                                    if (bTargetTx25)
                                                    {
                                                        foreach (DataSetOutputsResult dataOut in txdataSet.Outputs)
                                                        {
                                                            if (dataOut.DI.N == "Tx Power")
                                                            {
                                                                testChan.Tx = dataOut.DI.V;
                                                            }
                                                         }
                                                        break;
                                                    }
                                                }
                                            }
                                            
                                            // Likewise the first data set in "Rx Cal Ver" whose
                                            // "DL Power" input is exactly "-80" supplies the
                                            // primary Rx reading from RxAGC0.
                                            if (mode.DataSetCollection[2].Name == "Rx Cal Ver")
                                            {
                                                foreach (sourceTestCollectionTestDataSetCollectionDataSet rxdataSet in mode.DataSetCollection[2].DataSet)
                                                {
                                                    bool bDLPower80 = false;
                                                    foreach (DI dataIn in rxdataSet.Inputs)
                                                    {
                                                        if (dataIn.N == "DL Power" && dataIn.V == "-80")
                                                        {
                                                            bDLPower80 = true;
                                                        }
                                                    }
                                                    if (bDLPower80)
                                                    {
                                                        foreach (DataSetOutputsResult dataOut in rxdataSet.Outputs)
                                                        {
                                                            if (dataOut.DI.N == "RxAGC0")
                                                            {
                                                                testChan.Rx = dataOut.DI.V;
                                                            }
                                                         }
                                                        break;
                                                    }
                                                }
                                            }
                                         }

                                        // Band keys get the "NR5GSUB6_" prefix, while losses are
                                        // looked up under the "5GNR_SUB6" configuration name.
                                        freq = Common.CalculateULFrequency((ushort)Common.bandPair["NR5GSUB6_" + testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.ULLoss = GetLoss2Freq("5GNR_SUB6", 5, freq).ToString();
                                        freq = Common.CalculateDLFrequency((ushort)Common.bandPair["NR5GSUB6_" + testChan.Band], uint.Parse(testChan.Chan));
                                        testChan.DLLoss = GetLoss2Freq("5GNR_SUB6", 4, freq).ToString();

                                        if (testChan.Rx1 == null)
                                        {
                                            testChan.Rx1 = "";
                                        }
                                        testTech.TestChan.Add(testChan);
                                        break;
                                    default:
                                        break;
                                }
                            }

                            // The result file and its folder are created when missing, so the
                            // attribute check below always has a file to inspect.
                            if (!File.Exists(RES_LOG_PATH_MULTI_DUT))
                            {
                                var path = Path.GetDirectoryName(RES_LOG_PATH_MULTI_DUT);
                                if (!Directory.Exists(path))
                                {
                                    Directory.CreateDirectory(path);
                                }
                                var myFile = File.Create(RES_LOG_PATH_MULTI_DUT);
                                myFile.Close();
                            }

                            // Any read-only flag is cleared by resetting all attributes to Normal
                            // before overwriting.
                            if (File.GetAttributes(RES_LOG_PATH_MULTI_DUT).ToString().IndexOf("ReadOnly") != -1)
                            {
                                File.SetAttributes(RES_LOG_PATH_MULTI_DUT, FileAttributes.Normal);
                            }

                            // StreamWriter on a path replaces the file's contents, so the saved
                            // set always reflects only this run.
                            using (StreamWriter sr = new StreamWriter(RES_LOG_PATH_MULTI_DUT))
                            {
                                var xmlSrl = new XmlSerializer(typeof(Res));
                                xmlSrl.Serialize(sr, res);
                                sr.Close();
                            }


                            // The connection is attempted only after the local file is written, so
                            // a failed connect still leaves the new result on disk.
                            if (ConnnectToPhone())
                            {
                                if (CreateGoldUnit == TRUE_INT)
                                {
                                    // Gold-unit mode stores this run's result on the phone;
                                    // nothing is compared and the method reaches the final return
                                    // true.
                                    phone.EFSWriteFile(RES_LOG_PATH_MULTI_DUT, REMOTE_LOG_PATH_SELECTION);
                                    phone.EFS_SyncWithWait(1000);
                                }
                                else
                                {
                                    // The old local copy is deleted first, so StnCalDataProcessor
                                    // can only parse what this read produced; if no file arrives,
                                    // its open fails and it returns false.
                                    if (File.Exists(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT))
                                    {
                                        if (File.GetAttributes(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT).ToString().IndexOf("ReadOnly") != -1)
                                        {
                                            File.SetAttributes(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT, FileAttributes.Normal);
                                        }
                                        File.Delete(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT);
                                    }
                                    phone.EFSReadFile(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT, REMOTE_LOG_PATH_SELECTION);
                                    // Called with both flags false: the non-force branch is used
                                    // and the DownlinkFollowUplink property has no effect here.
                                    return StnCalDataProcessor();
                                }
                            }
                            else
                            {
                                QTMDotNetKernelInterface.DebugMessage.Write("Error", "no phone connected");
                                return false;
                            }
                        }
                        return true;
                    }
                    catch (Exception e)
                    {
                        QTMDotNetKernelInterface.DebugMessage.Write("Error", e.Message);
                        return false;
                    }
                }
                else
                {
                    QTMDotNetKernelInterface.DebugMessage.Write("Error", "Not find: "+ xmlPath);
                    return false;
                }
            }
            else
            { 
                return false;
            }
        }

        /// <summary>
        /// Rewrites the shared loss paths in this DUT's database. Reference readings come from the
        /// phone copy and current readings from the res field. For each channel the new loss is
        /// reference reading minus current reading plus the loss stored now. Unique frequencies are
        /// collected per path, sorted and widened by BandAid, and replace the points of paths 5, 4
        /// and, for LTE with DRxUseAux, 14. Any missing reference channel or stored loss of -999
        /// returns false before the file is written, leaving the database unchanged.
        /// </summary>
        bool StnCalDataProcessor(bool forceTRx = false, bool DownlinkFollowUplink = false)
        {
            try
            {
                Res tmpRes = new Res();
                // Reference set previously stored on the phone, read from the local copy made by
                // the caller.
                using (FileStream fs = new FileStream(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var loadFile = new XmlSerializer(typeof(Res));
                    tmpRes = (Res)loadFile.Deserialize(fs);
                    fs.Close();
                }

                CalibrationData tmpData = null;
                string tmpDbPath="";
                // Path.Combine keeps the assembly file name in the path, so the first ".." steps
                // from the file to its folder and the second to that folder's parent; the database
                // therefore sits in a Databases folder beside the assembly's folder.
                if (DUT_INDEX != 0)
                     tmpDbPath = Path.Combine(Assembly.GetExecutingAssembly().Location, @"..\..\Databases\DUT_"+DUT_INDEX,@"CalDB_NET.xml");
                else
                     tmpDbPath = Path.Combine(Assembly.GetExecutingAssembly().Location, @"..\..\Databases\CalDB_NET.xml");
                using (FileStream fs = new FileStream(tmpDbPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var loadFile = new XmlSerializer(typeof(CalibrationData));
                    tmpData = (CalibrationData)loadFile.Deserialize(fs);
                    fs.Close();
                }

                string updateDateTime = string.Empty;
                // Short date with two characters removed four positions from its end (the first
                // two digits of a four-digit year), then a space and the long time with its last
                // three characters removed. It is stamped as the Date of each updated path.
                updateDateTime = DateTime.Now.ToShortDateString().Remove(DateTime.Now.ToShortDateString().Length - 4, 2)
                  + " " + DateTime.Now.ToLongTimeString().Substring(0, DateTime.Now.ToLongTimeString().Length - 3);
                // Pads a one-digit month and then a one-digit day with a leading zero, so the
                // separators end up at positions 2 and 5 when the date uses '/'.
                if (updateDateTime.IndexOf('/') != 2)
                {
                    updateDateTime = updateDateTime.Insert(0, "0");
                }

                if (updateDateTime.IndexOf('/', 3) != 5)
                {
                    updateDateTime = updateDateTime.Insert(3, "0");
                }

                if (tmpData != null)
                {
                    TestChan chan = new TestChan();
                    double loss = 0;
                    double frequecy = 0;

                    CalConfigInfo tmpConfig = new CalConfigInfo();
                    tmpConfig.CalPath = new ArrayList();
                    // Iterates the current-station set held in res; tmpRes only serves as the
                    // lookup table of reference readings.
                    foreach (TestTech tempTech in res.TestTech)
                    {
                        QTMDotNetKernelInterface.DebugMessage.Write("Debug", "Tech: " + tempTech.Tech);

                        //tech flow
                        string tmpTech = tempTech.Tech;
                        if (tempTech.Tech == TECH_NR5GSUB6)
                            tmpTech = "5GNR_SUB6";

                        int tmpPos = -1;
                        // The first configuration whose name equals the technology name is the one
                        // updated.
                        for (int i = 0; i < tmpData.CalConfig.Count; i++)
                        {
                            if (((CalConfigInfo)tmpData.CalConfig[i]).Name == tmpTech)
                            {
                                tmpPos = i;
                                break;
                            }
                        }

                        if (tmpPos != -1)
                        {
                            tmpConfig = (CalConfigInfo)tmpData.CalConfig[tmpPos];
                        }

                        //Support CP loss for jump logic in phone

                        List<CalPointInfo> shareTempCal_DL = new List<CalPointInfo>();
                        List<CalPointInfo> shareTempCal_UL = new List<CalPointInfo>();
                        List<CalPointInfo> tmpCalDiv = new List<CalPointInfo>();

                        int tmpShareCalDPos = -1;
                        int tmpShareCalUPos = -1;
                        int tmpShareCalDiv = -1;

                        bool CpUUT = false, UUTCp = false, path14 = false;
                        SortedSet<int> removeIndex = new SortedSet<int>();
                        // Links whose destination is path 4, 5 or 14 are taken out and a real path
                        // with that number is added instead. GetLoss2Freq then reads those paths
                        // directly rather than following the link, so the values written below are
                        // the ones used afterwards.
                        if (tmpConfig.CalPathLink != null && tmpConfig.CalPathLink.Count != 0)
                        {
                            int i = -1;
                            foreach (CalPathLinkInfo link in tmpConfig.CalPathLink)
                            {
                                i++;
                                if (link.DestPathNumber == "4")
                                {
                                    CpUUT = true;
                                    removeIndex.Add(i);
                                }
                                else if (link.DestPathNumber == "5")
                                {
                                    UUTCp = true;
                                    removeIndex.Add(i);
                                }
                                else if (link.DestPathNumber == "14")
                                {
                                    path14 = true;
                                    removeIndex.Add(i);
                                }
                            }
                        }

                        if (removeIndex.Count != 0)
                        {
                            // Indexes are removed from highest to lowest so earlier removals do
                            // not shift later ones; with positions {1, 3}, 3 goes first and 1
                            // still addresses the intended link.
                            foreach (int pos in removeIndex.Reverse())
                            {
                                tmpConfig.CalPathLink.RemoveAt(pos);
                            }
                        }


                        // Added paths get a Daylimit of "999" and receive their date and points
                        // below.
                        if (CpUUT)
                        {
                            CalPathInfo cpuutPh = new CalPathInfo();
                            cpuutPh.Number = 4;
                            cpuutPh.Name = "CP_UUT";
                            cpuutPh.Daylimit = "999";
                            tmpConfig.CalPath.Add(cpuutPh);
                        }

                        if (UUTCp)
                        {
                            CalPathInfo uutcpPh = new CalPathInfo();
                            uutcpPh.Number = 5;
                            uutcpPh.Name = "UUT_CP";
                            uutcpPh.Daylimit = "999";
                            tmpConfig.CalPath.Add(uutcpPh);
                        }

                        if (path14)
                        {
                            CalPathInfo path14Ph = new CalPathInfo();
                            path14Ph.Number = 14;
                            path14Ph.Name = "14";
                            path14Ph.Daylimit = "999";
                            tmpConfig.CalPath.Add(path14Ph);
                        }

                        // Path 5 must exist by now, either from the database or from the link
                        // handling above; otherwise the index stays -1, the ArrayList indexer
                        // throws and the catch returns false.
                        for (int i = 0; i < tmpConfig.CalPath.Count; i++)
                        {
                            if (((CalPathInfo)tmpConfig.CalPath[i]).Number == 5)
                            {
                                tmpShareCalUPos = i;
                                break;
                            }
                        }
                        ((CalPathInfo)tmpConfig.CalPath[tmpShareCalUPos]).Date = updateDateTime;

                        // Path 4 has the same requirement; both shared paths are date-stamped even
                        // when no new point ends up replacing their data.
                        for (int i = 0; i < tmpConfig.CalPath.Count; i++)
                        {
                            if (((CalPathInfo)tmpConfig.CalPath[i]).Number == 4)
                            {
                                tmpShareCalDPos = i;
                                break;
                            }
                        }
                        ((CalPathInfo)tmpConfig.CalPath[tmpShareCalDPos]).Date = updateDateTime;

                        // Path 14 is looked up and stamped only for LTE with DRxUseAux set to 1,
                        // so only that case needs a path 14.
                        if (DRxUseAux == TRUE_INT && tempTech.Tech == TECH_LTE)
                        {
                            for (int i = 0; i < tmpConfig.CalPath.Count; i++)
                            {
                                if (((CalPathInfo)tmpConfig.CalPath[i]).Number == 14)
                                {
                                    tmpShareCalDiv = i;
                                    break;
                                }
                            }
                            ((CalPathInfo)tmpConfig.CalPath[tmpShareCalDiv]).Date = updateDateTime;
                        }

                        // Comma-joined frequency texts act as per-path seen sets: the first
                        // channel giving a frequency wins and later channels at the same frequency
                        // text are skipped.
                        string itemsTx = "";
                        string itemsRx = "";
                        string itemsRx1 = "";


                        foreach (TestChan tempChan in tempTech.TestChan)
                        {
                            string strBand = "";
                            // Rebuilds the bandPair key the parsing step used; GSM and CDMA use
                            // the band text unchanged. Only the non-force branch uses this key,
                            // while force mode works from BandEnum.
                            switch (tempTech.Tech)
                            {
                                case TECH_GSM:
                                    strBand = tempChan.Band;
                                    break;
                                case TECH_WCDMA:
                                    strBand = "WCDMA_BC" + tempChan.Band;
                                    break;
                                case TECH_TDSCDMA:
                                    strBand = "TDSCDMA_" + tempChan.Band;
                                    break;
                                case TECH_LTE:
                                    strBand = "LTE_BC" + tempChan.Band;
                                    break;
                                case TECH_CDMA:
                                    strBand = tempChan.Band;
                                    break;
                                case TECH_NR5GSUB6:
                                    strBand = "NR5GSUB6_" + tempChan.Band;
                                    break;
                                default:
                                    break;
                            }

                            CalPointInfo newCalPoint = new CalPointInfo();
                            //Support CP loss for jump logic in phone
                            if (!forceTRx)
                            {
                                CalPointInfo newShareCalPoint_DL = new CalPointInfo();
                                if (!string.IsNullOrEmpty(tempChan.Rx))
                                {
                                    // The bool overload returns the matching reference channel by
                                    // technology, band and channel text.
                                    chan = GetChan(tmpRes, tempTech.Tech, tempChan.Band, tempChan.Chan);
                                    if (chan == null)
                                    {
                                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "Not found same Chan: " + tempChan.Chan + " for Tech: " + tempTech.Tech + " Band: " + tempChan.Band);
                                        return false;
                                    }
                                    // -999 is the value GetLoss2Freq returns when no stored loss
                                    // could be found; either direction missing stops the whole
                                    // update.
                                    if (double.Parse(tempChan.ULLoss) == -999 || double.Parse(tempChan.DLLoss) == -999)
                                    {
                                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "No stored loss for Chan: " + tempChan.Chan + " for Tech: " + tempTech.Tech + " Band: " + tempChan.Band);
                                        return false;
                                    }
                                    frequecy = Common.CalculateULFrequency((ushort)Common.bandPair[strBand], uint.Parse(tempChan.Chan));
                                    // Example: reference Tx 23.0, current Tx 22.5 and stored
                                    // uplink loss 1.2 give 23.0 - 22.5 + 1.2 = 1.7, rounded to
                                    // four decimals.
                                    loss = (double.Parse(chan.Tx) - double.Parse(tempChan.Tx) + double.Parse(tempChan.ULLoss));
                                    loss = Math.Round(loss, 4);

                                    newCalPoint.Freq = frequecy.ToString();
                                    newCalPoint.Loss = loss.ToString();
                                    // Frequencies are compared as the text produced by
                                    // double.ToString, so the point is added only when that exact
                                    // text is new for the uplink path.
                                    if (!Common.InArray(newCalPoint.Freq, itemsTx.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)))
                                    {
                                        itemsTx = itemsTx + newCalPoint.Freq + ",";

                                        shareTempCal_UL.Add(newCalPoint);
                                    }

                                    frequecy = Common.CalculateDLFrequency((ushort)Common.bandPair[strBand], uint.Parse(tempChan.Chan));
                                    // Example: reference Rx -60.0, current Rx -61.0 and stored
                                    // downlink loss 0.8 give -60.0 + 61.0 + 0.8 = 1.8.
                                    loss = double.Parse(chan.Rx) - double.Parse(tempChan.Rx) + double.Parse(tempChan.DLLoss);
                                    loss = Math.Round(loss, 4);

                                    newShareCalPoint_DL = new CalPointInfo();
                                    newShareCalPoint_DL.Freq = frequecy.ToString();
                                    newShareCalPoint_DL.Loss = loss.ToString();

                                    if (!Common.InArray(newShareCalPoint_DL.Freq, itemsRx.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)))
                                    {
                                        itemsRx = itemsRx + newShareCalPoint_DL.Freq + ",";

                                        shareTempCal_DL.Add(newShareCalPoint_DL);
                                    }
                                }
                                else if (!string.IsNullOrEmpty(tempChan.Rx1))
                                {
                                    // With bRx1 set, only reference channels that carry a
                                    // diversity reading qualify.
                                    chan = GetChan(tmpRes, tempTech.Tech, tempChan.Band, tempChan.Chan, true);
                                    if (chan == null)
                                    {
                                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "Not found same Chan: " + tempChan.Chan + " for Tech: " + tempTech.Tech + " Band: " + tempChan.Band);
                                        return false;
                                    }
                                    // Only the downlink loss is needed for a diversity point, so
                                    // only it is checked.
                                    if (double.Parse(tempChan.DLLoss) == -999)
                                    {
                                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "No stored loss for Chan: " + tempChan.Chan + " for Tech: " + tempTech.Tech + " Band: " + tempChan.Band);
                                        return false;
                                    }
                                    frequecy = Common.CalculateDLFrequency((ushort)Common.bandPair[strBand], uint.Parse(tempChan.Chan));
                                    loss = double.Parse(chan.Rx1) - double.Parse(tempChan.Rx1) + double.Parse(tempChan.DLLoss);
                                    loss = Math.Round(loss, 4);

                                    newShareCalPoint_DL = new CalPointInfo();
                                    newShareCalPoint_DL.Freq = frequecy.ToString();
                                    newShareCalPoint_DL.Loss = loss.ToString();
                                    if (!Common.InArray(newShareCalPoint_DL.Freq, itemsRx1.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)))
                                    {
                                        itemsRx1 = itemsRx1 + newShareCalPoint_DL.Freq + ",";
                                        tmpCalDiv.Add(newShareCalPoint_DL);
                                    }
                                }
                            }
                            else
                            {
                                // Force mode: each record carries one kind of reading, checked in
                                // the order Tx, primary Rx, diversity Rx, and yields a point for
                                // the matching path.
                                CalPointInfo newShareCalPoint_DL = new CalPointInfo();
                                if (!string.IsNullOrEmpty(tempChan.Tx))
                                {
                                    // The typed overload returns the first reference channel with
                                    // the same band and channel text that carries a non-empty
                                    // value for the requested path.
                                    chan = GetChan(tmpRes, tempTech.Tech, tempChan.Band, tempChan.Chan, Common.RFPathType.TX0);
                                    if (chan == null)
                                    {
                                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "Not found same Chan: " + tempChan.Chan + " for Tech: " + tempTech.Tech + " Band: " + tempChan.Band);
                                        return false;
                                    }
                                    if (double.Parse(tempChan.ULLoss) == -999)
                                    {
                                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "No stored loss for Chan: " + tempChan.Chan + " for Tech: " + tempTech.Tech + " Band: " + tempChan.Band);
                                        return false;
                                    }
                                    // Frequencies here come from the numeric band type stored in
                                    // BandEnum rather than from a bandPair key.
                                    frequecy = Common.CalculateULFrequency(ushort.Parse(tempChan.BandEnum), uint.Parse(tempChan.Chan));
                                    loss = double.Parse(chan.Tx) - double.Parse(tempChan.Tx) + double.Parse(tempChan.ULLoss);
                                    loss = Math.Round(loss, 4);
                                    QTMDotNetKernelInterface.DebugMessage.Write("Log", "TX freq: " + frequecy.ToString() + " Loss(" + loss.ToString() + ")= " + chan.Tx + " - " + tempChan.Tx + " + " + tempChan.ULLoss);

                                    // In force mode a negative result is clamped, e.g. -0.3
                                    // becomes 0.01; the non-force branch stores negative values as
                                    // computed.
                                    if (loss < 0)
                                    {
                                        QTMDotNetKernelInterface.DebugMessage.Write("Debug", "Negative loss force to 0.01: TX freq: " + frequecy.ToString() + " Loss: " + loss.ToString());
                                        loss = 0.01;
                                    }

                                    newCalPoint.Freq = frequecy.ToString();
                                    newCalPoint.Loss = loss.ToString();

                                    QTMDotNetKernelInterface.DebugMessage.Write("Debug", "TX freq: " + newCalPoint.Freq + " Loss: " + newCalPoint.Loss);
                                    if (!Common.InArray(newCalPoint.Freq, itemsTx.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)))
                                    {
                                        itemsTx = itemsTx + newCalPoint.Freq + ",";

                                        shareTempCal_UL.Add(newCalPoint);
                                    }

                                    // When following, the uplink loss is also stored at the
                                    // downlink frequency of the paired downlink channel, e.g. a
                                    // 1.7 dB Tx result is also written to the downlink path at
                                    // that paired frequency.
                                    if (DownlinkFollowUplink)
                                    {
                                        newShareCalPoint_DL = new CalPointInfo();
                                        newShareCalPoint_DL.Loss = newCalPoint.Loss;
                                        newShareCalPoint_DL.Freq = Common.CalculateDLFrequency(ushort.Parse(tempChan.BandEnum),
                                            Common.CalculateDLChannel(ushort.Parse(tempChan.BandEnum), uint.Parse(tempChan.Chan))).ToString();
                                            QTMDotNetKernelInterface.DebugMessage.Write("Debug", "RX freq: " + newShareCalPoint_DL.Freq + " Loss: " + newShareCalPoint_DL.Loss + " Chan: " + tempChan.Chan+" Selected DownlinkFollowUplink");
                                        if (!Common.InArray(newShareCalPoint_DL.Freq, itemsRx.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)))
                                        {
                                            itemsRx = itemsRx + newShareCalPoint_DL.Freq + ",";

                                            shareTempCal_DL.Add(newShareCalPoint_DL);
                                        }
                                    }
                                }
                                else if (!string.IsNullOrEmpty(tempChan.Rx))
                                {
                                    
                                    // When downlink follows uplink, primary Rx records add
                                    // nothing, so the downlink path is built only from Tx records.
                                    if (!DownlinkFollowUplink)
                                    {
                                        chan = GetChan(tmpRes, tempTech.Tech, tempChan.Band, tempChan.Chan, Common.RFPathType.RX0);
                                        if (chan == null)
                                        {
                                            QTMDotNetKernelInterface.DebugMessage.Write("Error", "Not found same Chan: " + tempChan.Chan + " for Tech: " + tempTech.Tech + " Band: " + tempChan.Band);
                                            return false;
                                        }

                                        if (double.Parse(tempChan.DLLoss) == -999)
                                        {
                                            QTMDotNetKernelInterface.DebugMessage.Write("Error", "No stored loss for Chan: " + tempChan.Chan + " for Tech: " + tempTech.Tech + " Band: " + tempChan.Band);
                                            return false;
                                        }
                                        frequecy = Common.CalculateDLFrequency(ushort.Parse(tempChan.BandEnum), 
                                            Common.CalculateDLChannel(ushort.Parse(tempChan.BandEnum), uint.Parse(tempChan.Chan)));
                                        loss = double.Parse(chan.Rx) - double.Parse(tempChan.Rx) + double.Parse(tempChan.DLLoss);
                                        QTMDotNetKernelInterface.DebugMessage.Write("Log", "RX freq: " + frequecy.ToString() + " Loss(" + loss.ToString() + ")= " + chan.Rx + " - " + tempChan.Rx + " + " + tempChan.DLLoss);
                                        loss = Math.Round(loss, 4);
                                        if (loss < 0)
                                        {
                                            QTMDotNetKernelInterface.DebugMessage.Write("Debug", "Negative loss force to 0.01: RX freq: " + frequecy.ToString() + " Loss: " + loss.ToString());
                                            loss = 0.01;
                                        }

                                        newShareCalPoint_DL = new CalPointInfo();
                                        newShareCalPoint_DL.Freq = frequecy.ToString();
                                        newShareCalPoint_DL.Loss = loss.ToString();
                                        QTMDotNetKernelInterface.DebugMessage.Write("Debug", "RX freq: " + newShareCalPoint_DL.Freq + " Loss: " + newShareCalPoint_DL.Loss);
                                        if (!Common.InArray(newShareCalPoint_DL.Freq, itemsRx.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)))
                                        {
                                            itemsRx = itemsRx + newShareCalPoint_DL.Freq + ",";

                                            shareTempCal_DL.Add(newShareCalPoint_DL);
                                        }
                                    }

                                }
                                else if (!string.IsNullOrEmpty(tempChan.Rx1))
                                {
                                    // Diversity points are collected in either mode but stored
                                    // only for LTE with DRxUseAux set to 1.
                                    chan = GetChan(tmpRes, tempTech.Tech, tempChan.Band, tempChan.Chan, Common.RFPathType.RX1);
                                    if (chan == null)
                                    {
                                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "Not found same Chan: " + tempChan.Chan + " for Tech: " + tempTech.Tech + " Band: " + tempChan.Band);
                                        return false;
                                    }
                                    if (double.Parse(tempChan.DLLoss) == -999)
                                    {
                                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "No stored loss for Chan: " + tempChan.Chan + " for Tech: " + tempTech.Tech + " Band: " + tempChan.Band);
                                        return false;
                                    }
                                    frequecy = Common.CalculateDLFrequency(ushort.Parse(tempChan.BandEnum),
                                        Common.CalculateDLChannel(ushort.Parse(tempChan.BandEnum), uint.Parse(tempChan.Chan)));
                                    loss = double.Parse(chan.Rx1) - double.Parse(tempChan.Rx1) + double.Parse(tempChan.DLLoss);
                                    QTMDotNetKernelInterface.DebugMessage.Write("Log", "RX1 freq: " + frequecy.ToString() + " Loss(" + loss.ToString() + ")= " + chan.Rx1 + " - " + tempChan.Rx1 + " + " + tempChan.DLLoss);
                                    loss = Math.Round(loss, 4);
                                    if (loss < 0)
                                    {
                                        QTMDotNetKernelInterface.DebugMessage.Write("Debug", "Negative loss force to 0.01: RX1 freq: " + frequecy.ToString() + " Loss: " + loss.ToString());
                                        loss = 0.01;
                                    }

                                    newShareCalPoint_DL = new CalPointInfo();
                                    newShareCalPoint_DL.Freq = frequecy.ToString();
                                    newShareCalPoint_DL.Loss = loss.ToString();
                                    QTMDotNetKernelInterface.DebugMessage.Write("Debug", "RX1 freq: " + newShareCalPoint_DL.Freq + " Loss: " + newShareCalPoint_DL.Loss);
                                    if (!Common.InArray(newShareCalPoint_DL.Freq, itemsRx1.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)))
                                    {
                                        itemsRx1 = itemsRx1 + newShareCalPoint_DL.Freq + ",";

                                        tmpCalDiv.Add(newShareCalPoint_DL);
                                    }
                                }
                            }
                        }

                        // Each path list is sorted by frequency and its outer points are widened
                        // by BandAid before it replaces the stored points.
                        shareTempCal_DL = SortCalPoints(shareTempCal_DL, BandAid);
                        shareTempCal_UL = SortCalPoints(shareTempCal_UL, BandAid);
                        tmpCalDiv = SortCalPoints(tmpCalDiv, BandAid);

                        // An empty list leaves the path's existing points in place, so a
                        // technology with no readings for a path keeps its old data apart from the
                        // new date.
                        if (shareTempCal_DL.Count != 0)
                        {
                            ((CalPathInfo)tmpConfig.CalPath[tmpShareCalDPos]).CalPoint = shareTempCal_DL;
                        }

                        if (shareTempCal_UL.Count != 0)
                        {
                            ((CalPathInfo)tmpConfig.CalPath[tmpShareCalUPos]).CalPoint = shareTempCal_UL;
                        }

                        if (DRxUseAux == TRUE_INT && tempTech.Tech == TECH_LTE && tmpCalDiv.Count != 0)
                        {
                            ((CalPathInfo)tmpConfig.CalPath[tmpShareCalDiv]).CalPoint = tmpCalDiv;
                        }

                        // tmpConfig is the object taken from CalConfig, so this assignment puts
                        // the same edited configuration back at its position.
                        tmpData.CalConfig[tmpPos] = tmpConfig;
                    }
                    // The database is written once, after every technology has been processed,
                    // with any read-only flag cleared first.
                    if (File.GetAttributes(tmpDbPath).ToString().IndexOf("ReadOnly") != -1)
                    {
                        File.SetAttributes(tmpDbPath, FileAttributes.Normal);
                    }
                    using (StreamWriter sr = new StreamWriter(tmpDbPath))
                    {
                        var xmlSrl = new XmlSerializer(typeof(CalibrationData));
                        xmlSrl.Serialize(sr, tmpData);
                        sr.Close();
                    }
                }
            }
            catch (Exception e)
            {
                QTMDotNetKernelInterface.DebugMessage.Write("Error", e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Force-mode variant of DataProcessor. It finds the log the same way but parses the
        /// measurement tests, taking the technology from the test name and the path from its
        /// suffix. In gold-unit mode it also writes time-stamped backups of the result and the
        /// installed database; otherwise it backs them up next to the phone copy and calls
        /// StnCalDataProcessor in force mode with DownlinkFollowUplink.
        /// </summary>
        public bool DataProcessorForceTRx()
        {
            if (File.Exists(LOG_LINES_MULTI_DUT))// C:\Talvavan\QDART\Temp\LogFileList.txt
            {
                string xmlPath = "";
                if (DUT_INDEX != 0)
                {
                    List<string> xmllist = File.ReadAllLines(LOG_LINES_MULTI_DUT, Encoding.Default).ToList();
                    xmllist = xmllist.Where(e => e.Contains(".xml")).ToList();
                    var matchxml = xmllist.Where(f => f.Contains(DUT_INDEX_STRING + "_") && f.Contains(@"C:\LOGS2\StnCal"));
                    if (matchxml.ToList().Count == 0)
                    {
                        QTMDotNetKernelInterface.DebugMessage.Write("Error", "not find match xml log for DUT " + DUT_INDEX_STRING);
                        return false;
                    }
                    else
                        xmlPath = matchxml.ToList().Last();
                }
                else
                    xmlPath = File.ReadAllLines(LOG_LINES_MULTI_DUT, Encoding.Default).ToList().LastOrDefault(line => line.Contains(".xml"));

                if (File.Exists(xmlPath))// XML Source file
                {
                    try
                    {
                        source dataSrc = new source();

                        using (FileStream fs = new FileStream(xmlPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            var loadFile = new XmlSerializer(typeof(source));
                            dataSrc = (source)loadFile.Deserialize(fs);
                            fs.Close();
                        }
                        //Process source file data

                        if (dataSrc.TestCollection != null)
                        {
                            string strTech = "";
                            string[] strSplits;
                            string strCurTech = "";
                            // path and strCurTech are set anew for every recognized test, while
                            // strTech persists to detect when the technology changes between
                            // tests.
                            Path_Type path = Path_Type.TX0;
                            res = new Res();
                            res.TestTech = new ArrayList();

                            TestTech testTech = null;
                            TestChan testChan = null;
                            double freq = 0.0;
                            foreach (sourceTestCollectionTest mode in dataSrc.TestCollection[0].Test)
                            {
                                // As in DataProcessor, the first test without data sets ends the
                                // scan.
                                if (mode.DataSetCollection == null) break;
                                testChan = null;

                                // Eleven measurement test names are recognized; any other test is
                                // ignored without creating a channel record.
                                if (Common.InArray(mode.ExtendedName, new string[] {"GSM_MeaSureTX", "WCDMA_MeaSureTX", "CDMA_MeaSureTX", "LTE_MeaSureTX"
                                        , "LTE_RX_MeaSure_DIV", "TDSCDMA_MeaSureTX", "GSM_RX_MeaSure"
                                        , "LTE_RX_MeaSure_PrimaryRX", "CDMA_RX_MeaSure", "WCDMA_RX_MeaSure", "TDSCDMA_RX_MeaSure" }))
                                {
                                    // The technology tag is the text before the first underscore,
                                    // e.g. "LTE_RX_MeaSure_DIV" gives "LTE" and selects path RX1.
                                    strSplits = mode.ExtendedName.Split('_');

                                    strCurTech = strSplits[0];

                                    if (Common.InArray(mode.ExtendedName, new string[] {"GSM_MeaSureTX", "WCDMA_MeaSureTX", "CDMA_MeaSureTX", "LTE_MeaSureTX"
                                        , "TDSCDMA_MeaSureTX" }))
                                    {
                                        path = Path_Type.TX0;
                                    }
                                    else if (mode.ExtendedName == "LTE_RX_MeaSure_DIV")
                                    {
                                        path = Path_Type.RX1;
                                    }
                                    else
                                    {
                                        path = Path_Type.RX0;
                                    }

                                    // Every recognized test makes its own channel record, so one
                                    // channel may appear once for Tx, once for Rx and once for
                                    // diversity.
                                    testChan = new TestChan();

                                    foreach (DI dataIn in mode.DataSetCollection[0].DataSet[0].Inputs)
                                    {
                                        if (dataIn.N == "RF_Mode")
                                        {
                                            // The integer RF_Mode input gives both the band number
                                            // text and the numeric band type text; force-mode
                                            // frequency calculations use the latter.
                                            testChan.Band = Common.ConvertRFModeToBandNumber((Common.FTM_PHONE_MODE_ENUM)int.Parse(dataIn.V)).ToString();
                                            testChan.BandEnum= ((int)Common.RFModeToBandType((Common.FTM_PHONE_MODE_ENUM)int.Parse(dataIn.V))).ToString();
                                        }
                                        else if (dataIn.N == "Channel")
                                        {
                                            testChan.Chan = dataIn.V;
                                        }
                                    }

                                    // Losses are looked up only when both band and channel were
                                    // found; otherwise the loss fields stay unset.
                                    if (!string.IsNullOrEmpty(testChan.Band) && !string.IsNullOrEmpty(testChan.Chan))
                                    {
                                        switch (path)
                                        {
                                            // The configuration name for the lookup is the name
                                            // prefix, e.g. "LTE"; TX0 stores the uplink loss of
                                            // path 5, RX0 the downlink loss of path 4 and RX1 the
                                            // downlink loss of path 14.
                                            case Path_Type.TX0:
                                                freq = Common.CalculateULFrequency((ushort)int.Parse(testChan.BandEnum), uint.Parse(testChan.Chan));
                                                testChan.ULLoss = GetLoss2Freq(strCurTech, 5, freq).ToString();
                                                break;
                                            case Path_Type.RX0:
                                                // Downlink frequency is computed from the downlink
                                                // channel derived from the logged channel, so the
                                                // logged channel is used as an uplink channel
                                                // number.
                                                freq = Common.CalculateDLFrequency((ushort)int.Parse(testChan.BandEnum), 
                                                    Common.CalculateDLChannel(ushort.Parse(testChan.BandEnum), uint.Parse(testChan.Chan)));
                                                testChan.DLLoss = GetLoss2Freq(strCurTech, 4, freq).ToString();
                                                break;
                                            case Path_Type.RX1:
                                                freq = Common.CalculateDLFrequency((ushort)int.Parse(testChan.BandEnum), 
                                                    Common.CalculateDLChannel(ushort.Parse(testChan.BandEnum), uint.Parse(testChan.Chan)));
                                                testChan.DLLoss = GetLoss2Freq(strCurTech, 14, freq).ToString();
                                                break;
                                        }
                                    }

                                    // MeasPower always fills Tx, while Rx_dBm fills Rx or Rx1
                                    // according to the path and is ignored for TX0 tests.
                                    foreach (DataSetOutputsResult dataOut in mode.DataSetCollection[0].DataSet[0].Outputs)
                                    {
                                        if (dataOut.DI.N == "MeasPower")
                                        {
                                            testChan.Tx = dataOut.DI.V;
                                        }
                                        else if (dataOut.DI.N == "Rx_dBm")
                                        {
                                            switch (path)
                                            {
                                                case Path_Type.RX0:
                                                    testChan.Rx = dataOut.DI.V;
                                                    break;
                                                case Path_Type.RX1:
                                                    testChan.Rx1 = dataOut.DI.V;
                                                    break;
                                            }
                                        }
                                    }
                                    
                                    // Same grouping rule as DataProcessor: a group with a new tag
                                    // starts whenever the technology changes from the previous
                                    // recognized test.
                                    if (strTech != strCurTech)
                                    {
                                        strTech = strCurTech; testTech = new TestTech(); testTech.Tech = strTech;
                                        res.TestTech.Add(testTech); testTech.TestChan = new ArrayList();
                                    }
                                    testTech.TestChan.Add(testChan);
                                }

                            }

                            if (!File.Exists(RES_LOG_PATH_MULTI_DUT))
                            {
                                var resDir = Path.GetDirectoryName(RES_LOG_PATH_MULTI_DUT);
                                if (!Directory.Exists(resDir))
                                {
                                    Directory.CreateDirectory(resDir);
                                }
                                var myFile = File.Create(RES_LOG_PATH_MULTI_DUT);
                                myFile.Close();
                            }

                            if (File.GetAttributes(RES_LOG_PATH_MULTI_DUT).ToString().IndexOf("ReadOnly") != -1)
                            {
                                File.SetAttributes(RES_LOG_PATH_MULTI_DUT, FileAttributes.Normal);
                            }

                            using (StreamWriter sr = new StreamWriter(RES_LOG_PATH_MULTI_DUT))
                            {
                                var xmlSrl = new XmlSerializer(typeof(Res));
                                xmlSrl.Serialize(sr, res);
                                sr.Close();
                            }

                            if (ConnnectToPhone())
                            {
                                bool installedDbFound = true;
                                // The installed CalDB is copied as a backup only when one of the
                                // two install locations has it.
                                string golddbPath = @"C:\Program Files\Talvavan\QDART\Databases\CalDB_NET.xml";
                                // When both locations hold the file, this second location is the
                                // one backed up.
                                if (File.Exists(@"C:\Program Files (x86)\Qualcomm\QDART\Databases\CalDB_NET.xml"))
                                    golddbPath = @"C:\Program Files (x86)\Qualcomm\QDART\Databases\CalDB_NET.xml";
                                else if (!File.Exists(golddbPath))
                                    installedDbFound = false;

                                if (CreateGoldUnit == TRUE_INT)
                                {
                                    // Gold-unit mode stores the result on the phone, then keeps
                                    // backups next to the local result file.
                                    phone.EFSWriteFile(RES_LOG_PATH_MULTI_DUT, REMOTE_LOG_PATH_SELECTION);
                                    phone.EFS_SyncWithWait(1000);

                                    // The time stamp uses '-' and '_' instead of '/' and ':' so it
                                    // can be used in a file name. A second run within the same
                                    // minute overwrites that minute's backups.
                                    string nowupdateDateTime = (DateTime.Now.ToShortDateString().Remove(DateTime.Now.ToShortDateString().Length - 4, 2)
                                      + " " + DateTime.Now.ToLongTimeString().Substring(0, DateTime.Now.ToLongTimeString().Length - 3)).Replace("/", "-").Replace(":", "_");

                                    // Copies overwrite any existing file of the same name.
                                    File.Copy(RES_LOG_PATH_MULTI_DUT, Path.Combine(Path.GetDirectoryName(RES_LOG_PATH_MULTI_DUT), nowupdateDateTime + "_CrtGold.xml"), true);
                                    if (installedDbFound)
                                        File.Copy(golddbPath, Path.Combine(Path.GetDirectoryName(RES_LOG_PATH_MULTI_DUT), nowupdateDateTime + "_CrtGold_CalDB.xml"), true);
                                }
                                else
                                {
                                    // Otherwise the stale local copy is deleted before reading, as
                                    // in DataProcessor, so the comparison only uses data read in
                                    // this run.
                                    if (File.Exists(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT))
                                    {
                                        if (File.GetAttributes(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT).ToString().IndexOf("ReadOnly") != -1)
                                        {
                                            File.SetAttributes(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT, FileAttributes.Normal);
                                        }
                                        File.Delete(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT);
                                    }
                                    phone.EFSReadFile(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT, REMOTE_LOG_PATH_SELECTION);

                                    // The backup stamp is built as in the gold branch, with '/'
                                    // and ':' replaced so it can appear in a file name; these
                                    // backups go next to the local phone copy.
                                    string updateDateTime = (DateTime.Now.ToShortDateString().Remove(DateTime.Now.ToShortDateString().Length - 4, 2)
                                      + DateTime.Now.ToLongTimeString().Substring(0, DateTime.Now.ToLongTimeString().Length - 3)).Replace("/", "-").Replace(":", "_");

                                    File.Copy(RES_LOG_PATH_MULTI_DUT, Path.Combine(Path.GetDirectoryName(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT), updateDateTime + "_StnCal.xml"), true);
                                    if (installedDbFound)
                                        File.Copy(golddbPath, Path.Combine(Path.GetDirectoryName(LOCAL_FROM_REMOTE_LOG_PATH_MULTI_DUT), updateDateTime + "_StnCal_CalDB.xml"), true);

                                    QTMDotNetKernelInterface.DebugMessage.Write("Debug", "Read file from golden Unit done.");

                                    // Force mode with the configured follow setting; the step's
                                    // result is the outcome of the database update.
                                    return StnCalDataProcessor(true, DownlinkFollowUplink);
                                }
                            }
                            else
                            {
                                QTMDotNetKernelInterface.DebugMessage.Write("Error", "no phone connected");
                                return false;
                            }
                        }
                        return true;
                    }
                    catch (Exception e)
                    {
                        QTMDotNetKernelInterface.DebugMessage.Write("Error", e.Message)  ;
                        return false;
                    }
                }
                else
                {
                    QTMDotNetKernelInterface.DebugMessage.Write("Error", "Not find: " + xmlPath);
                    return false;
                }
            }
            else
            { 
                return false;
            }
        }


        #region Common Function
        /// <summary>
        /// Returns new points ordered by ascending frequency. With bandAid above zero and at least
        /// two points, the lowest frequency is lowered and the highest raised by bandAid while
        /// their losses stay unchanged, e.g. 1710, 1750 and 1785 with 10 become 1700, 1750 and
        /// 1795. A single point or bandAid 0 leaves frequencies as they are.
        /// </summary>
        List<CalPointInfo> SortCalPoints(List<CalPointInfo> cp, int bandAid = 0)
        {
            List<CalPointInfo> tmpCal = new List<CalPointInfo>();
            SortedDictionary<double, string> sortCp = new SortedDictionary<double, string>();
            foreach (CalPointInfo item in cp)
            {
                // SortedDictionary.Add throws on a repeated key, so the input must not hold two
                // points whose frequencies parse to the same value; the callers' seen sets keep
                // frequency texts unique.
                sortCp.Add(double.Parse(item.Freq), item.Loss);
            }

            if (bandAid > 0 && sortCp.Count > 1)
            {
                var first = sortCp.First();
                sortCp.Remove(first.Key);
                sortCp.Add(first.Key - bandAid, first.Value);

                // Taken after the first point is re-added; with two or more points the lowered key
                // is still the smallest, so this is still the original highest frequency.
                var last = sortCp.Last();
                sortCp.Remove(last.Key);
                sortCp.Add(last.Key + bandAid, last.Value);
            }

            foreach (KeyValuePair<double, string> item in sortCp)
            {
                CalPointInfo newitem = new CalPointInfo();
                newitem.Freq = item.Key.ToString();
                newitem.Loss = item.Value;
                tmpCal.Add(newitem);
            }

            return tmpCal;
        }

        /// <summary>
        /// Looks up a reference channel by technology tag, band and channel text. Without bRx1 any
        /// match qualifies; with it only matches carrying a diversity reading do. break leaves only
        /// the inner loop, so when several groups share the tag, the match from the last such group
        /// is returned; null means no match.
        /// </summary>
        TestChan GetChan(Res tmpRes, string techStr, string bandStr, string chStr, bool bRx1 = false)
        {
            TestChan result = null;
            foreach (TestTech temTech in tmpRes.TestTech)
            {
                if (temTech.Tech == techStr)
                {
                    foreach (TestChan tc in temTech.TestChan)
                    {
                        if (tc.Chan == chStr && tc.Band == bandStr)
                        {
                            if (!bRx1)
                            {
                                result = tc;
                                break;
                            }
                            else if (!string.IsNullOrEmpty(tc.Rx1))
                            {
                                result = tc;
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first channel, across groups in order, whose technology, band and channel
        /// text match and which has a non-empty value for the requested path type. Any other path
        /// type, or no match, gives null.
        /// </summary>
        TestChan GetChan(Res tmpRes, string techStr, string bandStr, string chStr, Common.RFPathType itype)
        {
            TestChan result = null;
            foreach (TestTech temTech in tmpRes.TestTech)
            {
                if (temTech.Tech == techStr)
                {
                    foreach (TestChan tc in temTech.TestChan)
                    {
                        if (tc.Chan == chStr && tc.Band == bandStr)
                        {
                            if (itype == Common.RFPathType.RX0 && !string.IsNullOrEmpty(tc.Rx))
                            {
                                return tc;
                            }
                            else if(itype == Common.RFPathType.RX1 && !string.IsNullOrEmpty(tc.Rx1))
                            {
                                return tc;
                            }
                            else if (itype == Common.RFPathType.TX0 && !string.IsNullOrEmpty(tc.Tx))
                            {
                                return tc;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the stored fixture loss for a tech name and path number at freq, read fresh from
        /// this DUT's CalDB_NET.xml on every call. If the path is linked (a CalPathLink whose
        /// DestPathNumber equals CalPath), the source config and path override the direct path's
        /// value. It returns -999 when the database is missing, the frequency is out of range or
        /// anything throws.
        /// </summary>
        double GetLoss2Freq(string CalConfig, int CalPath, double freq)
        {
            double loss = -999;
            try
            {
                // Resolves to the Databases folder beside the assembly's folder, the same location
                // StnCalDataProcessor writes to.
                string tempPath = Path.Combine(Assembly.GetExecutingAssembly().Location, @"..\..\Databases");
                string tempPath2 = "";

                if (DUT_INDEX != 0)
                {
                    tempPath2 = Path.Combine(tempPath, "DUT_" + DUT_INDEX.ToString(), "CalDB_NET.xml");
                }
                else
                {
                    tempPath2 = Path.Combine(tempPath, "CalDB_NET.xml");
                }

                // A missing database leaves loss at -999 without raising an error.
                if (File.Exists(tempPath2))
                {
                    using (FileStream fs = new FileStream(tempPath2, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var loadFile = new XmlSerializer(typeof(CalibrationData));
                        calInfo = (CalibrationData)loadFile.Deserialize(fs);
                        fs.Close();
                    }

                    bool isNewName = false;
                    string newCalConfig = "";
                    string newCalPath = "";
                    // Every configuration with the requested name is examined; a later one with
                    // the same name overrides values found in an earlier one.
                    foreach (CalConfigInfo temTech in calInfo.CalConfig)
                    {
                        if (temTech.Name == CalConfig)
                        {
                            // A matching configuration without a CalPathLink list throws here,
                            // which the catch turns into -999.
                            foreach (CalPathLinkInfo temLink in temTech.CalPathLink)
                            {
                                if (int.Parse(temLink.DestPathNumber) == CalPath)
                                {
                                    isNewName = true;
                                    newCalConfig = temLink.SrcCalConfig;
                                    newCalPath = temLink.SrcPathNumber;

                                    break;
                                }
                            }

                            foreach (CalPathInfo temPath in temTech.CalPath)
                            {
                                if (temPath.Number == CalPath)
                                {
                                    // Only the first path with the requested number is used.
                                    loss = GetLossInMap(temPath, freq);
                                    break;
                                }
                            }
                        }
                    }

                    // A link whose source configuration or path is not found leaves the direct
                    // path's value in place; a found source path replaces it, even with -999.
                    if (isNewName)
                    {
                        foreach (CalConfigInfo temTech in calInfo.CalConfig)
                        {
                            if (temTech.Name == newCalConfig)
                            {
                                foreach (CalPathInfo temPath in temTech.CalPath)
                                {
                                    if (temPath.Number == int.Parse(newCalPath))
                                    {
                                        loss = GetLossInMap(temPath, freq);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                QTMDotNetKernelInterface.DebugMessage.Write("Error", e.Message);
                return -999;
            }
            return loss;
        }

        /// <summary>
        /// Returns the loss at freq from the path's points: the stored value on an exact frequency
        /// match, an interpolated value between the two neighbouring points otherwise, and -999
        /// when the path has no points or freq lies below the lowest or above the highest point.
        /// </summary>
        double GetLossInMap(CalPathInfo cpi, double freq)
        {
            double loss = -999;

            SortedDictionary<double, double> res = new SortedDictionary<double, double>();
            foreach (CalPointInfo temp in cpi.CalPoint)
            {
                // When a frequency repeats, the first point's loss is kept and later ones are
                // ignored.
                if (!res.Keys.Contains(double.Parse(temp.Freq)))
                {
                    res.Add(double.Parse(temp.Freq), double.Parse(temp.Loss));
                }
            }

            if (res.Count > 0)
            {
                if (res.Keys.Contains(freq))
                {
                    // Exact matches return the stored value without rounding.
                    loss = res[freq];
                }
                else
                {
                    // Walks adjacent pairs in ascending order and stops at the first pair that
                    // strictly brackets freq.
                    for (int i = 0; i < res.Count - 1; i++)
                    {
                        KeyValuePair<double, double> current = res.ElementAt(i);
                        if (current.Key < freq)
                        {
                            KeyValuePair<double, double> next = res.ElementAt(i + 1);
                            if (next.Key > freq)
                            {
                                // Linear interpolation between the neighbouring points f1 < freq <
                                // f3: loss = l1 + (freq - f1) * (l3 - l1) / (f3 - f1). Example:
                                // points (800 MHz, 1.0 dB) and (900 MHz, 2.0 dB) give 1.5 dB at
                                // 850 MHz. The result is rounded to 4 decimals.
                                //(f2-f1)/(f3-f1)*(l3-l1) + l1，f1、f3是已知点，f2是计算点。

                                loss = current.Value + (freq - current.Key) * (next.Value - current.Value) / (next.Key - current.Key);
                                loss = Math.Round(loss, 4);
                                break;
                            }
                        }
                    }
                }
            }

            return loss;
        } 
        #endregion
    }
}
