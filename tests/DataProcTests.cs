/*
 * Exercises the data-processing commands end to end. Each test builds a Station, copies sample
 * logs in with LogSample or Log, runs commands through Station.Host with KEY=VALUE arguments, and
 * checks both the returned text and the files left behind. A golden run (CreateGoldUnit=1) must
 * precede a station run (CreateGoldUnit=0) in the same folder, since the station run fails without
 * the golden data on the phone. Losses are then read back from the per-DUT database with
 * Station.Loss, by path number and MHz.
 */
using System.IO;
using System.Linq;
using QDART_MFG_StationCal;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs DataProc as the host does, each test in a fresh station folder (run with MONO_IOMAP=all).
    /// </summary>
    public class DataProcTests
    {
        [Fact]
        public void ConnectsChecksBootModeAndDisconnects()
        {
            Station station = new Station();
            // Several commands run in one Host call, and the output carries a PASS or FAIL line
            // for each.
            Assert.Contains("ConnnectToPhone: PASS", Station.Host("ConnnectToPhone", "ConnnectToPhoneWithFFBM", "DisconnectPhone"));
            Assert.Contains("ConnnectToPhoneWithFFBM: PASS", Station.Host("ConnnectToPhoneWithFFBM"));
            // With the Efs folder gone, connecting fails, so in these tests its presence stands
            // for a connected phone.
            Directory.Delete(station.Efs);
            Assert.Contains("ConnnectToPhone: FAIL", Station.Host("ConnnectToPhone"));
        }

        [Fact]
        public void UpdateUUTIDReportsTheDutIndex()
        {
            // The DUT index argument comes back as the UUTID to overwrite.
            Assert.Contains("OVERWRITE_UUTID = 3", Station.Host("UpdateUUTID", "DUT_INDEX=3"));
        }

        static TestChan[] Channels(Res res, string tech)
        {
            // Flattens the channels of every TestTech entry of the given tech, in file order, so
            // indexes count across entries.
            return res.TestTech.Cast<TestTech>().Where(t => t.Tech == tech).SelectMany(t => t.TestChan.Cast<TestChan>()).ToArray();
        }

        [Fact]
        public void GoldenUnitExtractsEveryTechAndWritesItToThePhone()
        {
            Station station = new Station();
            station.LogSample("rf_golden.xml");
            Assert.Contains("DataProcessor: PASS", Station.Host("DataProcessor", "CreateGoldUnit=1"));
            // The golden data written to the phone must equal the res file kept in the log folder.
            // The 0 in its name is the DUT index, as res2.xml shows for DUT 2.
            Assert.Equal(File.ReadAllText(station.Mapped(@"C:\LOGS2\StnCal\res0.xml")), File.ReadAllText(Path.Combine(station.Efs, "GoldenData.xml")));

            Res res = Station.Read<Res>(Path.Combine(station.Efs, "GoldenData.xml"));
            // The tech order is part of the expected output.
            Assert.Equal(new[] { "GSM", "WCDMA", "TDSCDMA", "LTE", "CDMA", "NR5GSUB6" }, res.TestTech.Cast<TestTech>().Select(t => t.Tech));
            TestChan gsm = Channels(res, "GSM")[1];
            Assert.Equal(new[] { "GSM_900", "62", "32.3", "-60.2", "0.6512", "0.6737" }, new[] { gsm.Band, gsm.Chan, gsm.Tx, gsm.Rx, gsm.ULLoss, gsm.DLLoss });
            TestChan[] lte = Channels(res, "LTE");
            // Values a log lacks stay as empty strings, not nulls: the first LTE channel has no
            // Rx1, and the third carries only Rx1.
            Assert.Equal(new[] { "18300", "23.0", "-60.2", "", "1.0667" }, new[] { lte[0].Chan, lte[0].Tx, lte[0].Rx, lte[0].Rx1, lte[0].ULLoss });
            Assert.Equal(new[] { "3", "19575", "22.7", "-59.8", "" }, new[] { lte[1].Band, lte[1].Chan, lte[1].Tx, lte[1].Rx, lte[1].Rx1 });
            Assert.Equal(new[] { "", "", "-61.4" }, new[] { lte[2].Tx, lte[2].Rx, lte[2].Rx1 });
            Assert.Equal("-60.9", lte[3].Rx1);
            TestChan nr = Channels(res, "NR5GSUB6")[1];
            Assert.Equal(new[] { "78", "636666", "22.6", "-80.9" }, new[] { nr.Band, nr.Chan, nr.Tx, nr.Rx });

            // TestTech=1 produces a separate sub-6 golden file, matched against sub6_res0.xml.
            Assert.Contains("DataProcessor: PASS", Station.Host("DataProcessor", "CreateGoldUnit=1", "TestTech=1"));
            Assert.Equal(File.ReadAllText(station.Mapped(@"C:\LOGS2\StnCal\sub6_res0.xml")), File.ReadAllText(Path.Combine(station.Efs, "Sub6_GoldenData.xml")));
        }

        [Fact]
        public void StationCalibrationWritesNewLossesAndReplacesLinkedPaths()
        {
            Station station = new Station();
            // Edits the DUT 0 database before any run: TDSCDMA loses its first path and gains a
            // link from WCDMA path 4 to its own path 4. The file is then rewritten with
            // XmlSerializer so the commands see the change.
            CalibrationData database = Station.Read<CalibrationData>(Station.Database(0));
            CalConfigInfo tdscdma = database.CalConfig.Cast<CalConfigInfo>().Single(c => c.Name == "TDSCDMA");
            tdscdma.CalPath.RemoveAt(0);
            tdscdma.CalPathLink.Add(new CalPathLinkInfo { SrcCalConfig = "WCDMA", SrcPathNumber = "4", DestPathNumber = "4" });
            using (StreamWriter writer = new StreamWriter(Station.Database(0)))
                new System.Xml.Serialization.XmlSerializer(typeof(CalibrationData)).Serialize(writer, database);

            station.LogSample("rf_golden.xml");
            Assert.Contains("DataProcessor: PASS", Station.Host("DataProcessor", "CreateGoldUnit=1"));
            station.LogSample("rf_station.xml");
            // The station run needs the golden data left on the phone by the run above.
            Assert.Contains("DataProcessor: PASS", Station.Host("DataProcessor", "CreateGoldUnit=0", "DRxUseAux=1"));

            // golden 23.0 - station 22.5 + stored 1.0667 at 1950 MHz, the top point widened by BandAid 10
            Assert.Equal("1.5667", Station.Loss(0, "LTE", 5, "1960"));
            Assert.Equal("1.4803", Station.Loss(0, "LTE", 5, "1737.5"));
            // Path 4 is read at downlink MHz (2150 is an LTE band 1 downlink frequency) and path 5
            // at uplink MHz. With DRxUseAux=1, path 14 receives the same loss as path 4.
            Assert.Equal("1.6511", Station.Loss(0, "LTE", 4, "2150"));
            Assert.Equal("1.6511", Station.Loss(0, "LTE", 14, "2150"));
            Assert.Equal("1.1512", Station.Loss(0, "GSM", 5, "902.4"));
            // NR sub-6 losses are stored under the tech name 5GNR_SUB6, not NR5GSUB6 as in the
            // logs.
            Assert.Equal("2.32", Station.Loss(0, "5GNR_SUB6", 5, "3559.99"));
            tdscdma = Station.Read<CalibrationData>(Station.Database(0)).CalConfig.Cast<CalConfigInfo>().Single(c => c.Name == "TDSCDMA");
            // After the run the link list is empty and TDSCDMA path 4 holds a loss of its own.
            Assert.Empty(tdscdma.CalPathLink);
            Assert.Equal("1.6054", Station.Loss(0, "TDSCDMA", 4, "2000.8"));
        }

        [Fact]
        public void StationCalibrationFailsWhereNoLossIsStored()
        {
            // GSM 900 uplink (890-915 MHz) first below the stored points, then on a point whose loss can't be read
            foreach (bool outOfRange in new[] { true, false })
            {
                Station station = new Station();
                CalibrationData database = Station.Read<CalibrationData>(Station.Database(0));
                CalPathInfo uplink = (CalPathInfo)database.CalConfig.Cast<CalConfigInfo>().Single(c => c.Name == "GSM").CalPath[1];
                if (outOfRange)
                    uplink.CalPoint.RemoveAt(0);
                else
                    uplink.CalPoint[0].Loss = "";
                using (StreamWriter writer = new StreamWriter(Station.Database(0)))
                    new System.Xml.Serialization.XmlSerializer(typeof(CalibrationData)).Serialize(writer, database);
                // Snapshot of the edited database, taken for the unchanged-file check at the end
                // of the loop.
                string stored = File.ReadAllText(Station.Database(0));

                station.LogSample("rf_golden.xml");
                Assert.Contains("DataProcessor: PASS", Station.Host("DataProcessor", "CreateGoldUnit=1"));
                station.LogSample("rf_station.xml");
                // GSM_900 channel 1 is 890000 + 200 = 890.2 MHz uplink.
                Assert.Contains("No stored loss for Chan: 1 for Tech: GSM", Station.Host("DataProcessor", "CreateGoldUnit=0"));
                station.LogSample("measure_golden.xml");
                Assert.Contains("DataProcessorForceTRx: PASS", Station.Host("DataProcessorForceTRx", "CreateGoldUnit=1"));
                station.LogSample("measure_station.xml");
                // The measure flow reports its own GSM channel, 62, which is 902.4 MHz uplink.
                Assert.Contains("No stored loss for Chan: 62 for Tech: GSM", Station.Host("DataProcessorForceTRx", "CreateGoldUnit=0"));
                // Neither failed run may write to the database: it must match, byte for byte, what
                // was serialized before.
                Assert.Equal(stored, File.ReadAllText(Station.Database(0)));
            }
        }

        [Fact]
        public void ForceTRxCalibrationFollowsUplinkAndFloorsNegativeLosses()
        {
            Station station = new Station();
            station.LogSample("measure_golden.xml");
            Assert.Contains("DataProcessorForceTRx: PASS", Station.Host("DataProcessorForceTRx", "CreateGoldUnit=1"));
            // The ForceTRx golden run also writes GoldenData.xml to the phone.
            Assert.True(File.Exists(Path.Combine(station.Efs, "GoldenData.xml")));
            station.LogSample("measure_station.xml");
            Assert.Contains("DataProcessorForceTRx: PASS", Station.Host("DataProcessorForceTRx", "CreateGoldUnit=0", "DRxUseAux=1"));

            // Both runs leave files in the log folder, told apart by the _CrtGold and _StnCal
            // suffixes.
            string[] backups = Directory.GetFiles(station.Mapped(@"C:\LOGS2\StnCal")).Select(Path.GetFileName).ToArray();
            Assert.Contains(backups, name => name.EndsWith("_CrtGold.xml"));
            Assert.Contains(backups, name => name.EndsWith("_StnCal.xml"));
            // 32.3 - 33.3 + 0.6512 is negative
            Assert.Equal("0.01", Station.Loss(0, "GSM", 5, "902.4"));
            // The same floored value lands on downlink path 4 at 947.4 MHz, the downlink of
            // channel 62.
            Assert.Equal("0.01", Station.Loss(0, "GSM", 4, "947.4"));
            Assert.Equal("0.0667", Station.Loss(0, "LTE", 5, "1960"));
            Assert.Equal("0.0667", Station.Loss(0, "LTE", 4, "2150"));
            // Unlike the rf flow, path 14 here ends with a loss different from path 4's.
            Assert.Equal("0.1511", Station.Loss(0, "LTE", 14, "2150"));
        }

        [Fact]
        public void EachDutTakesItsOwnLogsAndDatabase()
        {
            Station station = new Station(2);
            // LogSample's last argument names the copied file, and the dut1_ and dut2_ prefixes
            // decide which DUT a log belongs to.
            station.LogSample("rf_golden.xml", 2, "dut2_rf_golden.xml");
            station.LogSample("rf_station.xml", 2, "dut1_rf_station.xml");
            Assert.Contains("DataProcessor: PASS", Station.Host("DataProcessor", "CreateGoldUnit=1", "DUT_INDEX=2"));
            // 23.0 is the golden Tx, not the 22.5 of the station sample saved as dut1_, so DUT 2
            // used only its own file.
            Assert.Equal("23.0", Station.Read<Res>(Path.Combine(station.Efs, "GoldenData.xml")).TestTech.Cast<TestTech>()
                .Where(t => t.Tech == "LTE").Select(t => ((TestChan)t.TestChan[0]).Tx).Single());
            Assert.True(File.Exists(station.Mapped(@"C:\LOGS2\StnCal\res2.xml")));

            station.LogSample("rf_station.xml", 2, "dut2_rf_station.xml");
            Assert.Contains("DataProcessor: PASS", Station.Host("DataProcessor", "CreateGoldUnit=0", "DUT_INDEX=2"));
            Assert.Equal("1.5667", Station.Loss(2, "LTE", 5, "1960"));
            // DUT 0's database is untouched, so Loss finds nothing there and returns null.
            Assert.Null(Station.Loss(0, "LTE", 5, "1960"));
        }

        [Fact]
        public void DataProcessorFailsWithoutItsInputs()
        {
            // A fresh folder with no logs at all.
            new Station();
            Assert.Contains("DataProcessor: FAIL", Station.Host("DataProcessor"));

            Station station = new Station();
            station.LogSample("rf_golden.xml", 2, "dut1_rf_golden.xml");
            // Only a dut1_ log is present, so DUT 2 has no match.
            Assert.Contains("not find match xml log for DUT 2", Station.Host("DataProcessor", "DUT_INDEX=2"));

            station.LogSample("rf_golden.xml");
            Directory.Delete(station.Efs);
            Assert.Contains("no phone connected", Station.Host("DataProcessor", "CreateGoldUnit=1"));
            Directory.CreateDirectory(station.Efs);
            // A station run fails while no golden data is on the phone.
            Assert.Contains("DataProcessor: FAIL", Station.Host("DataProcessor", "CreateGoldUnit=0"));

            Assert.Contains("DataProcessor: PASS", Station.Host("DataProcessor", "CreateGoldUnit=1"));
            // The station log with one LTE channel renamed, so it no longer matches the golden
            // channels.
            station.Log(File.ReadAllText(Path.Combine(Station.Repo, "examples/logs/rf_station.xml")).Replace("\"19575\"", "\"19600\""), "other_channel.xml");
            Assert.Contains("Not found same Chan: 19600", Station.Host("DataProcessor", "CreateGoldUnit=0"));
        }
    }
}
