// SigTest stand-in (the SigTest waveform-analysis program is a Windows program and is not rebuilt):
// a console program taking the arguments FenvoDex's SigTestLib.RunSigTest gives it,
//   [/e ][/C n ][/SM ][/Rj v ]/f  /s "<waveform>" /t "<template>" /o "<result file>"
// It reads the waveform as rows of "time,value" (seconds, volts) and measures it at its threshold
// crossings (threshold = middle of the swing): each gap between crossings is counted in unit intervals
// of the estimate that the sum of the gaps over the sum of their counts returns unchanged (the first
// estimate: the mean of the gaps shorter than 1.5 x the shortest); the unit interval is the slope of
// the least-squares line through the crossing times against their unit-interval counts, and each
// crossing's distance from that grid gives Rj (RMS; /Rj v gives v instead) and Dj_dd (peak-to-peak);
// Tj@E-12 = Dj_dd + 14.069 x Rj. A unit interval whose centre lies in the middle tenth of the swing
// is an eye violation, a "Transition" one where a crossing starts it. The template must exist and is
// not read. The result file is what SigTestLib.ComputeResult reads: a tab-separated line of item
// names and a line of values ("Average Data Rate" in Gb/s, jitter in ps). A missing waveform or
// template, or a waveform without two crossings, writes no result file: a message on stderr, exit 1.
// /e, /C, /SM and /f are accepted and change nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SigTest
{
    public static class SigTestStandIn
    {
        public static int Main(string[] args)
        {
            string waveform = null, template = null, output = null, rj = null;
            for (int i = 0; i < args.Length; i++)
            {
                string next = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i].ToUpperInvariant())
                {
                    case "/S": waveform = next; i++; break;
                    case "/T": template = next; i++; break;
                    case "/O": output = next; i++; break;
                    case "/RJ": rj = next; i++; break;
                    case "/C": i++; break;
                }
            }
            try
            {
                if (waveform == null || template == null || output == null)
                    throw new ArgumentException("usage: SigTest.exe [/e] [/C n] [/SM] [/Rj v] /f /s <waveform> /t <template> /o <result file>");
                if (!File.Exists(waveform))
                    throw new FileNotFoundException("Waveform file not found: " + waveform);
                if (!File.Exists(template))
                    throw new FileNotFoundException("Template file not found: " + template);
                string result = Measure(File.ReadAllLines(waveform), rj == null ? (double?)null : double.Parse(rj, CultureInfo.InvariantCulture));
                File.WriteAllText(output, result);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("SigTest: " + e.Message);
                return 1;
            }
        }

        /// <summary>The result file's two lines for the waveform rows; fixedRj (ps) replaces the measured Rj.</summary>
        public static string Measure(string[] rows, double? fixedRj)
        {
            var t = new List<double>();
            var v = new List<double>();
            foreach (string row in rows)
            {
                string[] cells = row.Split(',');
                double time, value;
                if (cells.Length >= 2 && double.TryParse(cells[0], NumberStyles.Float, CultureInfo.InvariantCulture, out time)
                    && double.TryParse(cells[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    t.Add(time);
                    v.Add(value);
                }
            }
            if (t.Count < 2)
                throw new InvalidDataException("Waveform has no time,value rows");
            double high = v.Max(), low = v.Min(), threshold = (high + low) / 2, swing = high - low;

            // Threshold crossings, interpolated between the two samples either side.
            var crossings = new List<double>();
            for (int i = 1; i < t.Count; i++)
                if ((v[i - 1] < threshold) != (v[i] < threshold))
                    crossings.Add(t[i - 1] + (threshold - v[i - 1]) * (t[i] - t[i - 1]) / (v[i] - v[i - 1]));
            if (crossings.Count < 2)
                throw new InvalidDataException("Waveform has fewer than two threshold crossings");

            // Unit-interval count of each crossing from the first: each gap in unit intervals. The first
            // estimate of one unit interval is the mean of the gaps shorter than 1.5 x the shortest; then,
            // until it no longer changes, the sum of the gaps over the sum of their counts.
            var gaps = Enumerable.Range(1, crossings.Count - 1).Select(k => crossings[k] - crossings[k - 1]).ToList();
            double shortest = gaps.Min(), single = gaps.Where(g => g < 1.5 * shortest).Average(), previous;
            List<double> gapCounts;
            do
            {
                previous = single;
                gapCounts = gaps.Select(g => Math.Max(1, Math.Round(g / previous))).ToList();
                single = gaps.Sum() / gapCounts.Sum();
            } while (single != previous);
            var counts = new List<double> { 0 };
            foreach (double count in gapCounts)
                counts.Add(counts[counts.Count - 1] + count);
            // Least-squares line time = phase + ui * count.
            double n = crossings.Count, mx = counts.Average(), my = crossings.Average();
            double sxy = 0, sxx = 0;
            for (int k = 0; k < n; k++)
            {
                sxy += (counts[k] - mx) * (crossings[k] - my);
                sxx += (counts[k] - mx) * (counts[k] - mx);
            }
            double ui = sxy / sxx, phase = my - ui * mx;
            var offsets = Enumerable.Range(0, crossings.Count).Select(k => crossings[k] - (phase + ui * counts[k])).ToList();
            double rjPs = fixedRj ?? Math.Sqrt(offsets.Sum(e => e * e) / n) * 1e12;
            double djPs = (offsets.Max() - offsets.Min()) * 1e12;

            // Eye violations: each unit interval between the first and the last crossing, at its centre.
            var started = new HashSet<double>(counts);
            int transition = 0, nonTransition = 0, j = 1;
            for (int m = 0; m < counts[counts.Count - 1]; m++)
            {
                double centre = phase + ui * (m + 0.5);
                while (j < t.Count - 1 && t[j] < centre)
                    j++;
                double value = v[j - 1] + (centre - t[j - 1]) * (v[j] - v[j - 1]) / (t[j] - t[j - 1]);
                if (Math.Abs(value - threshold) < swing / 20)
                {
                    if (started.Contains(m)) transition++;
                    else nonTransition++;
                }
            }

            Func<double, string> f = x => x.ToString("0.######", CultureInfo.InvariantCulture);
            return "Average Data Rate\tRj (RMS)\tDj_dd\tTj@E-12\tTransition Eye Violations\tNon Transition Eye Violations\n"
                + string.Join("\t", f(1 / ui / 1e9), f(rjPs), f(djPs), f(djPs + 14.069 * rjPs), transition, nonTransition) + "\n";
        }
    }
}
