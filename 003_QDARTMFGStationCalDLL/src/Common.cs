/*
 * Maps band and channel numbers to carrier frequencies for the station calibration. A caller
 * passes a BandType value cast to ushort together with a channel. FindBand scans the static Bands
 * table for the first row of that band whose uplink or downlink range holds the channel, and the
 * Calculate methods apply that row's linear rule. Downlink frequencies always go through
 * CalculateDLChannel first, so an uplink channel is turned into its paired downlink channel before
 * the lookup. RF modes of the logs reach the same band types by name through bandPair, and all
 * shared state is read-only static tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace QDART_MFG_StationCal
{
    /// <summary>
    /// Bands and channels: band types, RF modes of the MeaSure logs, and the channel to
    /// frequency rules of the public standards. Frequencies are computed in whole kHz and given
    /// in MHz, so that equal channels give equal frequencies.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Values are the declaration positions, starting at GSM_850 = 0. The frequency methods
        /// take these numbers as ushort, so inserting or reordering members changes which band a
        /// stored number means.
        /// </summary>
        public enum BandType
        {
            GSM_850, GSM_900, GSM_1800, GSM_1900,
            CDMA_BC0, CDMA_BC1,
            WCDMA_BC1, WCDMA_BC2, WCDMA_BC4, WCDMA_BC5, WCDMA_BC8,
            TDSCDMA_34, TDSCDMA_39, TDSCDMA_40,
            LTE_BC1, LTE_BC2, LTE_BC3, LTE_BC4, LTE_BC5, LTE_BC7, LTE_BC8, LTE_BC12, LTE_BC13, LTE_BC17,
            LTE_BC20, LTE_BC25, LTE_BC26, LTE_BC28, LTE_BC38, LTE_BC39, LTE_BC40, LTE_BC41, LTE_BC66, LTE_BC71,
            NR5GSUB6_1, NR5GSUB6_3, NR5GSUB6_5, NR5GSUB6_7, NR5GSUB6_8, NR5GSUB6_28,
            NR5GSUB6_41, NR5GSUB6_77, NR5GSUB6_78, NR5GSUB6_79
        }

        /// <summary>
        /// RF mode of the MeaSure logs, one per band; each is named as its band type.
        /// </summary>
        public enum FTM_PHONE_MODE_ENUM
        {
            /// <summary>
            /// Numbered in groups of ten per technology, so these values differ from BandType's:
            /// GSM_850 is 10 here but 0 there. Convert with RFModeToBandType rather than casting.
            /// There are no NR members, so NR band types have no RF mode.
            /// </summary>
            GSM_850 = 10, GSM_900, GSM_1800, GSM_1900,
            CDMA_BC0 = 20, CDMA_BC1,
            WCDMA_BC1 = 30, WCDMA_BC2, WCDMA_BC4, WCDMA_BC5, WCDMA_BC8,
            TDSCDMA_34 = 40, TDSCDMA_39, TDSCDMA_40,
            LTE_BC1 = 50, LTE_BC2, LTE_BC3, LTE_BC4, LTE_BC5, LTE_BC7, LTE_BC8, LTE_BC12, LTE_BC13, LTE_BC17,
            LTE_BC20, LTE_BC25, LTE_BC26, LTE_BC28, LTE_BC38, LTE_BC39, LTE_BC40, LTE_BC41, LTE_BC66, LTE_BC71
        }

        public enum RFPathType { TX0, RX0, RX1 }

        /// <summary>
        /// Band key of the logs (GSM_900, WCDMA_BC1, LTE_BC7, ...) to its band type.
        /// </summary>
        public static readonly Dictionary<string, BandType> bandPair =
            Enum.GetValues(typeof(BandType)).Cast<BandType>().ToDictionary(band => band.ToString());

        /// <summary>
        /// One channel range: F = base + step * (N - offset) in kHz, uplink and downlink. GSM, CDMA
        /// and TDD bands use one range both ways; an uplink channel of the others pairs with the
        /// downlink channel at the same distance from the start of its range.
        /// </summary>
        class Band
        {
            public BandType Type;
            /// <summary>
            /// All values are whole numbers: channels, bases in kHz and a step in kHz. Rows with
            /// base and offset 0 reduce to F = step * N; for example, WCDMA_BC1 uplink channel 9750
            /// gives 200 * 9750 = 1950000 kHz.
            /// </summary>
            public long ULFirst, ULLast, ULBase, ULOffset, DLFirst, DLLast, DLBase, DLOffset, Step;

            public Band(BandType type, long ulFirst, long ulLast, long ulBase, long ulOffset,
                long dlFirst, long dlLast, long dlBase, long dlOffset, long step)
            {
                Type = type; ULFirst = ulFirst; ULLast = ulLast; ULBase = ulBase; ULOffset = ulOffset;
                DLFirst = dlFirst; DLLast = dlLast; DLBase = dlBase; DLOffset = dlOffset; Step = step;
            }
        }

        /// <summary>
        /// Rows are searched in order and the first match wins. A band whose channels lie in two
        /// separate ranges has two rows, as GSM_900 (0-124 and 975-1023) and CDMA_BC0 do. The
        /// second GSM_900 row has offset 1024, so channel 1000 gives 890000 + 200 * (1000 - 1024) =
        /// 885200 kHz.
        /// </summary>
        static readonly Band[] Bands =
        {
            new Band(BandType.GSM_850, 128, 251, 824200, 128, 128, 251, 869200, 128, 200),
            new Band(BandType.GSM_900, 0, 124, 890000, 0, 0, 124, 935000, 0, 200),
            new Band(BandType.GSM_900, 975, 1023, 890000, 1024, 975, 1023, 935000, 1024, 200),
            new Band(BandType.GSM_1800, 512, 885, 1710200, 512, 512, 885, 1805200, 512, 200),
            new Band(BandType.GSM_1900, 512, 810, 1850200, 512, 512, 810, 1930200, 512, 200),
            new Band(BandType.CDMA_BC0, 1, 799, 825000, 0, 1, 799, 870000, 0, 30),
            new Band(BandType.CDMA_BC0, 991, 1023, 825000, 1023, 991, 1023, 870000, 1023, 30),
            new Band(BandType.CDMA_BC1, 0, 1199, 1850000, 0, 0, 1199, 1930000, 0, 50),
            new Band(BandType.WCDMA_BC1, 9612, 9888, 0, 0, 10562, 10838, 0, 0, 200),
            new Band(BandType.WCDMA_BC2, 9262, 9538, 0, 0, 9662, 9938, 0, 0, 200),
            new Band(BandType.WCDMA_BC4, 1312, 1513, 1450000, 0, 1537, 1738, 1805000, 0, 200),
            new Band(BandType.WCDMA_BC5, 4132, 4233, 0, 0, 4357, 4458, 0, 0, 200),
            new Band(BandType.WCDMA_BC8, 2712, 2863, 340000, 0, 2937, 3088, 340000, 0, 200),
            new Band(BandType.TDSCDMA_34, 10054, 10121, 0, 0, 10054, 10121, 0, 0, 200),
            new Band(BandType.TDSCDMA_39, 9404, 9596, 0, 0, 9404, 9596, 0, 0, 200),
            new Band(BandType.TDSCDMA_40, 11504, 11996, 0, 0, 11504, 11996, 0, 0, 200),
            new Band(BandType.LTE_BC1, 18000, 18599, 1920000, 18000, 0, 599, 2110000, 0, 100),
            new Band(BandType.LTE_BC2, 18600, 19199, 1850000, 18600, 600, 1199, 1930000, 600, 100),
            new Band(BandType.LTE_BC3, 19200, 19949, 1710000, 19200, 1200, 1949, 1805000, 1200, 100),
            new Band(BandType.LTE_BC4, 19950, 20399, 1710000, 19950, 1950, 2399, 2110000, 1950, 100),
            new Band(BandType.LTE_BC5, 20400, 20649, 824000, 20400, 2400, 2649, 869000, 2400, 100),
            new Band(BandType.LTE_BC7, 20750, 21449, 2500000, 20750, 2750, 3449, 2620000, 2750, 100),
            new Band(BandType.LTE_BC8, 21450, 21799, 880000, 21450, 3450, 3799, 925000, 3450, 100),
            new Band(BandType.LTE_BC12, 23010, 23179, 699000, 23010, 5010, 5179, 729000, 5010, 100),
            new Band(BandType.LTE_BC13, 23180, 23279, 777000, 23180, 5180, 5279, 746000, 5180, 100),
            new Band(BandType.LTE_BC17, 23730, 23849, 704000, 23730, 5730, 5849, 734000, 5730, 100),
            new Band(BandType.LTE_BC20, 24150, 24449, 832000, 24150, 6150, 6449, 791000, 6150, 100),
            new Band(BandType.LTE_BC25, 26040, 26689, 1850000, 26040, 8040, 8689, 1930000, 8040, 100),
            new Band(BandType.LTE_BC26, 26690, 27039, 814000, 26690, 8690, 9039, 859000, 8690, 100),
            new Band(BandType.LTE_BC28, 27210, 27659, 703000, 27210, 9210, 9659, 758000, 9210, 100),
            new Band(BandType.LTE_BC38, 37750, 38249, 2570000, 37750, 37750, 38249, 2570000, 37750, 100),
            new Band(BandType.LTE_BC39, 38250, 38649, 1880000, 38250, 38250, 38649, 1880000, 38250, 100),
            new Band(BandType.LTE_BC40, 38650, 39649, 2300000, 38650, 38650, 39649, 2300000, 38650, 100),
            new Band(BandType.LTE_BC41, 39650, 41589, 2496000, 39650, 39650, 41589, 2496000, 39650, 100),
            new Band(BandType.LTE_BC66, 131972, 132671, 1710000, 131972, 66436, 67335, 2110000, 66436, 100),
            new Band(BandType.LTE_BC71, 133122, 133471, 663000, 133122, 68586, 68935, 617000, 68586, 100),
            new Band(BandType.NR5GSUB6_1, 384000, 396000, 0, 0, 422000, 434000, 0, 0, 5),
            new Band(BandType.NR5GSUB6_3, 342000, 357000, 0, 0, 361000, 376000, 0, 0, 5),
            new Band(BandType.NR5GSUB6_5, 164800, 169800, 0, 0, 173800, 178800, 0, 0, 5),
            new Band(BandType.NR5GSUB6_7, 500000, 514000, 0, 0, 524000, 538000, 0, 0, 5),
            new Band(BandType.NR5GSUB6_8, 176000, 183000, 0, 0, 185000, 192000, 0, 0, 5),
            new Band(BandType.NR5GSUB6_28, 140600, 149600, 0, 0, 151600, 160600, 0, 0, 5),
            new Band(BandType.NR5GSUB6_41, 499200, 537999, 0, 0, 499200, 537999, 0, 0, 5),
            new Band(BandType.NR5GSUB6_77, 620000, 680000, 3000000, 600000, 620000, 680000, 3000000, 600000, 15),
            new Band(BandType.NR5GSUB6_78, 620000, 653333, 3000000, 600000, 620000, 653333, 3000000, 600000, 15),
            new Band(BandType.NR5GSUB6_79, 693334, 733333, 3000000, 600000, 693334, 733333, 3000000, 600000, 15)
        };

        /// <summary>
        /// Array.IndexOf compares with string equality, so case and spaces must agree exactly; an
        /// empty array gives false.
        /// </summary>
        public static bool InArray(string value, string[] array)
        {
            return Array.IndexOf(array, value) != -1;
        }

        /// <summary>
        /// Linear scan with inclusive bounds; only the uplink or only the downlink range is tested,
        /// as downlink chooses. Returns null when no row matches, which includes any number outside
        /// BandType, since no row's Type equals it.
        /// </summary>
        static Band FindBand(ushort band, uint channel, bool downlink)
        {
            foreach (Band b in Bands)
            {
                if (b.Type == (BandType)band
                    && (downlink ? b.DLFirst <= channel && channel <= b.DLLast : b.ULFirst <= channel && channel <= b.ULLast))
                    return b;
            }
            return null;
        }

        public static double CalculateULFrequency(ushort band, uint channel)
        {
            Band b = FindBand(band, channel, false);
            // Callers get ArgumentOutOfRangeException instead of null, for example for GSM_900
            // channel 500, which falls between its two ranges.
            if (b == null)
                throw new ArgumentOutOfRangeException("channel", channel, "no uplink channel of " + (BandType)band);
            // channel is uint and the fields are long, so the subtraction is done in long and can
            // go below zero without wrapping, as in the 1000 - 1024 case. Summing in whole kHz and
            // dividing once by 1000.0 gives the same double for the same channel every time:
            // NR5GSUB6_78 channel 636666 gives 3000000 + 15 * 36666 = 3549990 kHz, which is
            // 3549.99 MHz.
            return (b.ULBase + b.Step * (channel - b.ULOffset)) / 1000.0;
        }

        /// <summary>
        /// The downlink channel paired with an uplink channel; a downlink channel comes back as it is.
        /// </summary>
        public static uint CalculateDLChannel(ushort band, uint channel)
        {
            // The downlink test runs first, so a channel inside a downlink range is returned
            // unchanged even if it also lies in an uplink range. For GSM, CDMA and TDD rows the
            // two ranges are equal, so every valid channel comes back as it is.
            if (FindBand(band, channel, true) != null)
                return channel;
            Band b = FindBand(band, channel, false);
            if (b == null)
                throw new ArgumentOutOfRangeException("channel", channel, "no channel of " + (BandType)band);
            // Keeps the distance from the range start: LTE_BC13 uplink 23230 is 50 above 23180, so
            // it pairs with 5180 + 50 = 5230.
            return (uint)(channel - b.ULFirst + b.DLFirst);
        }

        /// <summary>
        /// Downlink MHz of a downlink channel, or of the one paired with an uplink channel.
        /// </summary>
        public static double CalculateDLFrequency(ushort band, uint channel)
        {
            // Throws here for a channel of neither direction, before any frequency is computed.
            uint dlChannel = CalculateDLChannel(band, channel);
            // Searched again on the downlink channel to get the range whose base, offset and step
            // apply. For LTE_BC13 channel 5230 that gives 746000 + 100 * 50 = 751000 kHz, which is
            // 751.0 MHz.
            Band b = FindBand(band, dlChannel, true);
            return (b.DLBase + b.Step * (dlChannel - b.DLOffset)) / 1000.0;
        }

        /// <summary>
        /// The band number of an RF mode: 850/900/1800/1900 for GSM, 0/1 for CDMA, else n.
        /// </summary>
        public static int ConvertRFModeToBandNumber(FTM_PHONE_MODE_ENUM mode)
        {
            // Takes the trailing digits of the enum name: GSM_1800 gives 1800, LTE_BC7 gives 7 and
            // TDSCDMA_39 gives 39. Every member name ends in digits, so the match is never empty.
            return int.Parse(Regex.Match(mode.ToString(), @"\d+$").Value);
        }

        public static BandType RFModeToBandType(FTM_PHONE_MODE_ENUM mode)
        {
            // Works because each RF mode name is also a BandType name; a name missing from
            // bandPair makes the indexer throw KeyNotFoundException.
            return bandPair[mode.ToString()];
        }
    }
}
