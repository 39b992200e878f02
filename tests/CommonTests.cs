/*
 * Checks the channel and frequency rules of Common against known channel pairs. Also checks that
 * the RF mode names and the log band keys lead to the same band types.
 */
using System;
using System.Collections.Generic;
using QDART_MFG_StationCal;
using Xunit;

namespace Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Each row gives an uplink channel and its MHz, then the paired downlink channel and its
        /// MHz. The GSM, CDMA and TDD rows repeat the channel because they use one range both ways.
        /// Doubles are compared exactly, which holds because frequencies are summed in whole kHz.
        /// </summary>
        [Theory]
        [InlineData(Common.BandType.GSM_900, 62, 902.4, 62, 947.4)]
        [InlineData(Common.BandType.GSM_900, 1000, 885.2, 1000, 930.2)]
        [InlineData(Common.BandType.CDMA_BC0, 384, 836.52, 384, 881.52)]
        [InlineData(Common.BandType.WCDMA_BC1, 9750, 1950.0, 10700, 2140.0)]
        [InlineData(Common.BandType.TDSCDMA_34, 10087, 2017.4, 10087, 2017.4)]
        [InlineData(Common.BandType.LTE_BC13, 23230, 782.0, 5230, 751.0)]
        [InlineData(Common.BandType.NR5GSUB6_1, 390000, 1950.0, 428000, 2140.0)]
        [InlineData(Common.BandType.NR5GSUB6_78, 636666, 3549.99, 636666, 3549.99)]
        public void ChannelsGiveTheStandardsFrequencies(Common.BandType band, uint ulChannel, double ulMHz, uint dlChannel, double dlMHz)
        {
            Assert.Equal(ulMHz, Common.CalculateULFrequency((ushort)band, ulChannel));
            Assert.Equal(dlChannel, Common.CalculateDLChannel((ushort)band, ulChannel));
            // A downlink channel must come back unchanged.
            Assert.Equal(dlChannel, Common.CalculateDLChannel((ushort)band, dlChannel));
            Assert.Equal(dlMHz, Common.CalculateDLFrequency((ushort)band, ulChannel));
            Assert.Equal(dlMHz, Common.CalculateDLFrequency((ushort)band, dlChannel));
        }

        [Fact]
        public void ChannelOutsideTheBandThrows()
        {
            // 500 lies between GSM_900's ranges 0-124 and 975-1023.
            Assert.Throws<ArgumentOutOfRangeException>(() => Common.CalculateULFrequency((ushort)Common.BandType.GSM_900, 500));
        }

        [Fact]
        public void RFModesAgreeWithTheLogsBandKeys()
        {
            Dictionary<string, string> keyOfTech = new Dictionary<string, string>
                { { "GSM", "GSM_" }, { "CDMA", "CDMA_BC" }, { "WCDMA", "WCDMA_BC" }, { "TDSCDMA", "TDSCDMA_" }, { "LTE", "LTE_BC" } };
            HashSet<Common.BandType> seen = new HashSet<Common.BandType>();
            foreach (Common.FTM_PHONE_MODE_ENUM mode in Enum.GetValues(typeof(Common.FTM_PHONE_MODE_ENUM)))
            {
                // Builds the log key from the tech prefix before the first underscore and the band
                // number; for example, WCDMA_BC8 gives "WCDMA_BC" + 8.
                string key = keyOfTech[mode.ToString().Split('_')[0]] + Common.ConvertRFModeToBandNumber(mode);
                Assert.Equal(Common.bandPair[key], Common.RFModeToBandType(mode));
                // Add returns false on a repeat, so no two RF modes may map to one band type.
                Assert.True(seen.Add(Common.RFModeToBandType(mode)));
            }
            // Every band type except the NR ones must be reached by some RF mode.
            foreach (Common.BandType band in Common.bandPair.Values)
                Assert.True(seen.Contains(band) || band.ToString().StartsWith("NR5GSUB6_"));
        }
    }
}
