/*
 * Turns toolpath files into lists of Data3DP points. GcodeData3DP reads G-code and GOTOdata3DP
 * reads APT cutter-location records (GOTO, FEDRAT, RAPID). Both keep one flag per point saying
 * whether the move to it deposits material, and hand that flag list to SetProcessAndLayers, which
 * sets process start and stop markers, layer numbers and layer heights. PartialImportData3DP cuts
 * a layer or point range out of an imported list and repairs the markers at the cut ends. If a
 * read fails, the error is logged and the points read so far are returned without that marker and
 * layer pass.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ABB.Robotics.RobotStudio;

namespace RS_3DP
{
    class ImportFormats
    {
        public static decimal ExtruderWidth;

        // G-code axis letters read into ExtAxesGcode[0..5]
        private const string ExtAxesLetters = "ABCUVW";

        /// <summary>
        /// Reads the file line by line and keeps modal state across lines: position, extruder
        /// position, feed, motion mode, and absolute or relative modes.
        /// </summary>
        public static List<Data3DP> GcodeData3DP(string path)
        {
            List<Data3DP> list3DP = new List<Data3DP>();
            List<bool> processMoves = new List<bool>();
            try
            {
                // e is the current extruder coordinate, which G92 can reset. eTotal is the
                // extruded length summed over all moves and is never reset.
                double x = 0, y = 0, z = 0, e = 0, eTotal = 0, f = 0;
                double[] extAxes = new double[6];
                bool relXYZ = false, relE = false, motion = false;
                // Pending fan changes for the first point, indexed by fan 1 to 12; index 0 marks
                // that any fan changed at that point.
                bool[] fanNoNext = new bool[13];
                int[] fanSpeedNext = new int[13];

                foreach (string line in File.ReadLines(path))
                {
                    ProgressBar3DP.IntProgressBarInc++;

                    bool move = false, g92 = false, gWord = false;
                    int mCode = -1;
                    double? gx = null, gy = null, gz = null, ge = null, gf = null, gp = null, gs = null;
                    double?[] ga = new double?[6];

                    foreach (KeyValuePair<char, double> word in GcodeWords(line))
                    {
                        switch (word.Key)
                        {
                            case 'G':
                                gWord = true;
                                // G0 to G3 are treated alike. I, J and R words are not read, so an
                                // arc becomes a straight move to its end point.
                                if (word.Value == 0 || word.Value == 1 || word.Value == 2 || word.Value == 3) { move = true; motion = true; }
                                // G90 and G91 switch both XYZ and E. A later M82 or M83 switches E
                                // alone, so the order of these codes in the file matters.
                                if (word.Value == 90) { relXYZ = false; relE = false; }
                                if (word.Value == 91) { relXYZ = true; relE = true; }
                                if (word.Value == 92) g92 = true;
                                break;
                            case 'M':
                                mCode = (int)word.Value;
                                if (mCode == 82) relE = false;
                                if (mCode == 83) relE = true;
                                break;
                            case 'X': gx = word.Value; break;
                            case 'Y': gy = word.Value; break;
                            case 'Z': gz = word.Value; break;
                            case 'E': ge = word.Value; break;
                            case 'F': gf = word.Value; break;
                            case 'P': gp = word.Value; break;
                            case 'S': gs = word.Value; break;
                            default:
                                int a = ExtAxesLetters.IndexOf(word.Key);
                                if (a >= 0) ga[a] = word.Value;
                                break;
                        }
                    }

                    bool axisWord = gx.HasValue || gy.HasValue || gz.HasValue || Array.Exists(ga, v => v.HasValue);
                    // A line without a G or M word still counts as a move once any G0 to G3 has
                    // appeared, as long as it carries coordinates, E or F.
                    if (!gWord && mCode < 0 && motion && (axisWord || ge.HasValue || gf.HasValue))
                    {
                        move = true; // modal G0/G1/G2/G3
                    }

                    if (move)
                    {
                        if (gf.HasValue) f = gf.Value;
                        double de = 0;
                        if (ge.HasValue)
                        {
                            // For example, in absolute E mode with e = 5, the word E7 gives de =
                            // 2. In relative mode, E-1 gives de = -1, and eTotal drops by 1.
                            de = relE ? ge.Value : ge.Value - e;
                            e += de;
                            eTotal += de;
                        }
                        // Only lines with X, Y, Z or external-axis words create a point. A move
                        // with only E or F, such as a retraction, just changes e, eTotal or the
                        // feed.
                        if (axisWord)
                        {
                            if (gx.HasValue) x = relXYZ ? x + gx.Value : gx.Value;
                            if (gy.HasValue) y = relXYZ ? y + gy.Value : gy.Value;
                            if (gz.HasValue) z = relXYZ ? z + gz.Value : gz.Value;
                            for (int i = 0; i < 6; i++)
                            {
                                // External axes follow the G90 and G91 mode, not M82 and M83.
                                if (ga[i].HasValue) extAxes[i] = relXYZ ? extAxes[i] + ga[i].Value : ga[i].Value;
                            }

                            // ExtrusionLength stores the running total, not the amount for this
                            // move.
                            Data3DP data = new Data3DP
                            {
                                X = x,
                                Y = y,
                                Z = z,
                                Speed = f,
                                ExtrusionLength = eTotal,
                                ExtAxesGcode = (double[])extAxes.Clone(),
                                FanNo = fanNoNext,
                                FanSpeed = fanSpeedNext
                            };
                            // Fresh arrays are created after handing over the previous ones. Later
                            // M106 and M107 codes then edit this point's arrays through the last
                            // list entry.
                            fanNoNext = new bool[13];
                            fanSpeedNext = new int[13];

                            list3DP.Add(data);
                            // A move counts as a process move only when E increased. Travel moves
                            // (de = 0) and retractions (de < 0) do not.
                            processMoves.Add(de > 0);
                        }
                    }
                    else if (g92)
                    {
                        // G92 only moves the E reference. eTotal is untouched, and G92 X, Y or Z
                        // words are ignored.
                        if (ge.HasValue) e = ge.Value;
                    }
                    else if (mCode == 106 || mCode == 107)
                    {
                        // P is a zero-based fan index: M106 P0 S128 sets fan 1 to 128. With no P,
                        // fan 1 is used, and P12 or higher is ignored.
                        int fan = (int)(gp ?? 0) + 1;
                        if (fan >= 1 && fan <= 12)
                        {
                            // the fan changes at the current position (or at the first point if there is none yet)
                            bool[] fanNo = list3DP.Count > 0 ? list3DP[list3DP.Count - 1].FanNo : fanNoNext;
                            int[] fanSpeed = list3DP.Count > 0 ? list3DP[list3DP.Count - 1].FanSpeed : fanSpeedNext;
                            fanNo[0] = true;
                            fanNo[fan] = true;
                            // M107 sets the speed to 0. M106 without S means 255, and S is rounded
                            // to the nearest integer.
                            fanSpeed[fan] = mCode == 107 ? 0 : (int)Math.Round(gs ?? 255);
                        }
                    }
                }

                // Needs processMoves to hold exactly one flag per point in list3DP.
                SetProcessAndLayers(list3DP, processMoves);
                return list3DP;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
                Logger.AddMessage(new LogMessage("GcodeData3DP"));
                return list3DP;
            }
        }

        /// <summary>
        /// Each GOTO record becomes a point, with the last FEDRAT value as its speed. A GOTO is a
        /// process move unless a RAPID record came right before it.
        /// </summary>
        public static List<Data3DP> GOTOdata3DP(string path)
        {
            List<Data3DP> list3DP = new List<Data3DP>();
            List<bool> processMoves = new List<bool>();
            try
            {
                double f = 0;
                double[] toolAxis = null;
                bool rapid = false;
                string record = "";

                foreach (string line in File.ReadLines(path))
                {
                    ProgressBar3DP.IntProgressBarInc++;

                    string text = line;
                    // "$$" starts a comment. A line ending in a single "$" continues on the next
                    // line: "GOTO/1,2,$" followed by "3" gives "GOTO/1,2,3".
                    int comment = text.IndexOf("$$", StringComparison.Ordinal);
                    if (comment >= 0) text = text.Substring(0, comment);
                    text = text.Trim();
                    if (text.EndsWith("$", StringComparison.Ordinal))
                    {
                        record += text.Substring(0, text.Length - 1);
                        continue;
                    }
                    record = (record + text).Trim().ToUpperInvariant();
                    text = record;
                    record = "";

                    if (text.StartsWith("RAPID", StringComparison.Ordinal))
                    {
                        // RAPID affects only the next GOTO and is cleared after it.
                        rapid = true;
                    }
                    else if (text.StartsWith("FEDRAT", StringComparison.Ordinal))
                    {
                        // The last number that parses wins, so "FEDRAT/MMPM,1500" sets a feed of
                        // 1500. The feed then holds for all later points.
                        foreach (string s in text.Substring(6).Trim(' ', '/').Split(','))
                        {
                            double v;
                            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) f = v;
                        }
                    }
                    else if (text.StartsWith("GOTO", StringComparison.Ordinal))
                    {
                        string[] values = text.Substring(4).Trim(' ', '/').Split(',');
                        // Records with fewer than three values are skipped. Only the first six
                        // values are parsed, and if any of them fails, the whole record is dropped
                        // without a point.
                        if (values.Length < 3) continue;
                        double[] v = new double[Math.Min(values.Length, 6)];
                        bool valid = true;
                        for (int i = 0; i < v.Length; i++)
                        {
                            valid &= double.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]);
                        }
                        if (!valid) continue;

                        Data3DP data = new Data3DP
                        {
                            X = v[0],
                            Y = v[1],
                            Z = v[2],
                            Speed = f
                        };
                        // Only a full six-value GOTO sets the tool axis; records with four or five
                        // values keep the previous one. Until the first such record, points get no
                        // orientation.
                        if (v.Length == 6) toolAxis = new double[] { v[3], v[4], v[5] };
                        if (toolAxis != null) // the tool axis holds until the next one
                        {
                            data.RX = toolAxis[0];
                            data.RY = toolAxis[1];
                            data.RZ = toolAxis[2];
                            data.OrientVector = true;
                        }

                        list3DP.Add(data);
                        processMoves.Add(!rapid);
                        rapid = false;
                    }
                }

                SetProcessAndLayers(list3DP, processMoves);
                return list3DP;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
                Logger.AddMessage(new LogMessage("GOTOdata3DP"));
                return list3DP;
            }
        }

        /// <summary>
        /// Copies, via Data3DP.Clone, the points whose layer, or whose 1-based point number, lies
        /// within from to to inclusive. For example, byPoints with from = 3 and to = 5 takes
        /// indices 2 to 4. If both flags are set, a point matches either test, and if neither is
        /// set the result is empty.
        /// </summary>
        public static List<Data3DP> PartialImportData3DP(List<Data3DP> list3DPdata, bool byLayers, bool byPoints, int from, int to, bool zeroZ, bool includeOrientation)
        {
            List<Data3DP> list3DP = new List<Data3DP>();
            bool processOn = false;
            for (int i = 0; i < list3DPdata.Count; i++)
            {
                Data3DP data3DP = list3DPdata[i];
                if ((byLayers && data3DP.Layer >= from && data3DP.Layer <= to) || (byPoints && i + 1 >= from && i + 1 <= to))
                {
                    Data3DP data = Data3DP.Clone(data3DP);
                    // process already on where the range starts: switch it on at the first point
                    if (list3DP.Count == 0 && processOn) data.Process = data.Process == 2 ? 0 : 1;
                    if (!includeOrientation)
                    {
                        data.RX = 0;
                        data.RY = 0;
                        data.RZ = 0;
                        data.OrientVector = false;
                    }
                    list3DP.Add(data);
                }
                // The on and off state is tracked over every source point, whether or not it is in
                // the range.
                if (data3DP.Process == 1) processOn = true;
                if (data3DP.Process == 2) processOn = false;
            }
            if (list3DP.Count == 0) return list3DP;

            // process still on where the range ends: switch it off at the last point
            processOn = false;
            foreach (Data3DP data in list3DP)
            {
                if (data.Process == 1) processOn = true;
                if (data.Process == 2) processOn = false;
            }
            Data3DP last = list3DP[list3DP.Count - 1];
            if (processOn) last.Process = last.Process == 1 ? 0 : 2;

            if (zeroZ)
            {
                // the first bead of the range goes down to its layer height above zero
                Data3DP first = list3DP.Find(d => d.Process == 1) ?? list3DP[0];
                // For example, a first bead at Z = 10.4 with LayerHeight 0.2 gives an offset of
                // 10.2, so the bead ends up at Z = 0.2. Without a layer height it moves to 0.
                double offset = first.Z - (first.LayerHeight > 0 ? first.LayerHeight : 0);
                foreach (Data3DP data in list3DP)
                {
                    data.Z -= offset;
                }
            }
            return list3DP;
        }

        // Process: 1 = on at the start point of the first process move, 2 = off at the end point of the last one.
        // Layer: from 1, a new layer when a process move ends higher than the layer so far; the points since the
        // previous process move that are above that layer go with the new layer. LayerHeight from the layer heights.
        private static void SetProcessAndLayers(List<Data3DP> list3DP, List<bool> processMoves)
        {
            bool processOn = false;
            for (int i = 0; i < list3DP.Count; i++)
            {
                // Example: the flags F, T, F put 1 on point 0, where the first process move
                // starts, and 2 on point 1, where it ends.
                if (processMoves[i] && !processOn)
                {
                    // Math.Max covers a process move to the very first point, which has no earlier
                    // start point.
                    list3DP[Math.Max(i - 1, 0)].Process = 1;
                    processOn = true;
                }
                else if (!processMoves[i] && processOn)
                {
                    // If the start marker and the end fall on the same point, the point gets 0
                    // rather than 1 or 2.
                    list3DP[i - 1].Process = list3DP[i - 1].Process == 1 ? 0 : 2;
                    processOn = false;
                }
            }
            if (processOn) list3DP[list3DP.Count - 1].Process = list3DP[list3DP.Count - 1].Process == 1 ? 0 : 2;

            // This tolerance keeps floating-point noise in Z from opening a new layer.
            const double tolerance = 0.0001;
            List<double> layerZ = new List<double>();
            int layer = 1;
            int lastProcessMove = -1;
            for (int i = 0; i < list3DP.Count; i++)
            {
                list3DP[i].Layer = layer;
                if (!processMoves[i]) continue;

                if (layerZ.Count == 0)
                {
                    layerZ.Add(list3DP[i].Z);
                }
                else if (list3DP[i].Z > layerZ[layerZ.Count - 1] + tolerance)
                {
                    // Example: points with Z = 0.2 (T), 0.2 (T), 0.4 (F) and 0.4 (T). At i = 3 the
                    // scan stops at j = 2, because 0.4 is above layer 1, so points 2 and 3 both go
                    // to layer 2.
                    int j = lastProcessMove + 1;
                    while (j < i && list3DP[j].Z <= layerZ[layerZ.Count - 1] + tolerance) j++;
                    layer++;
                    layerZ.Add(list3DP[i].Z);
                    for (; j <= i; j++)
                    {
                        list3DP[j].Layer = layer;
                    }
                }
                lastProcessMove = i;
            }

            // Without any process move, layer heights are left unset.
            if (layerZ.Count == 0) return;
            foreach (Data3DP data in list3DP)
            {
                // Layer 1 uses its own Z as the height; each later layer uses the difference to
                // the layer below. In the example above, both layers get 0.2.
                data.LayerHeight = data.Layer > 1 ? layerZ[data.Layer - 1] - layerZ[data.Layer - 2] : layerZ[0];
            }
        }

        // the words of a G-code line (letter and number), comments left out
        private static List<KeyValuePair<char, double>> GcodeWords(string line)
        {
            List<KeyValuePair<char, double>> words = new List<KeyValuePair<char, double>>();
            int i = 0;
            while (i < line.Length)
            {
                char c = char.ToUpperInvariant(line[i]);
                // A ';' ends the line, and so does a '(' with no closing ')'.
                if (c == ';') break;
                if (c == '(')
                {
                    int end = line.IndexOf(')', i);
                    if (end < 0) break;
                    i = end + 1;
                    continue;
                }
                i++;
                // Characters that are not letters, such as spaces, are skipped, so "G1X10Y5" is
                // read as well as "G1 X10 Y5".
                if (c < 'A' || c > 'Z') continue;

                int start = i;
                while (i < line.Length && (char.IsDigit(line[i]) || line[i] == '.' || line[i] == '-' || line[i] == '+')) i++;
                double value;
                // A letter with no number, or a number that does not parse such as "1.2.3", yields
                // no word.
                if (double.TryParse(line.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    words.Add(new KeyValuePair<char, double>(c, value));
                }
            }
            return words;
        }
    }
}
