/*
 * Pairs a numeric measurement-system code with its localized name. AvailableSystems returns the
 * two choices, decimal and imperial, as a fresh list on each read.
 */
using System.Collections.Generic;
using ZalraVex.Languages;

namespace ZalraVex.Model
{
    public class BrireliaMetricSystem
    {
        /// <summary>
        /// These are the values stored in Code, so compare Code against them rather than against
        /// raw numbers.
        /// </summary>
        public static int CODE_DECIMAL = 1;
        public static int CODE_IMPERIAL = 2;

        public int Code { get; }

        public string Name { get; }

        public BrireliaMetricSystem(int code, string name)
        {
            Code = code;
            Name = name;
        }

        public static List<BrireliaMetricSystem> AvailableSystems => new List<BrireliaMetricSystem>
        {
            new BrireliaMetricSystem(CODE_DECIMAL, Lang.MetricSystemDecimal),
            new BrireliaMetricSystem(CODE_IMPERIAL, Lang.MetricSystemImperial)
        };
    }
}
