/*
 * Checks that the G-code reader turns the Host.WriteGcode part into fifteen points, three layers
 * of five, with their layer, height, speed, process and fan values.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RS_3DP.Tests
{
    public class ImportFormatsTests
    {
        [Fact]
        public void GcodeGivesPointsLayersProcessOnOffAndFans()
        {
            Host.Start();
            List<Data3DP> points = ImportFormats.GcodeData3DP(Host.WriteGcode());

            // Each layer is one G0 travel to 0,0 plus four G1 moves, so points[7] is the move to
            // 10,10 in layer 2, at Z 0.6 and F1200.
            Assert.Equal(15, points.Count);
            Assert.Equal(new[] { 1, 2, 3 }, points.Select(p => p.Layer).Distinct());
            Assert.Equal(0.3, points.Last().LayerHeight, 6);
            Assert.Equal((10.0, 10.0, 0.6), (points[7].X, points[7].Y, points[7].Z));
            Assert.Equal(1200, points[7].Speed);
            // each layer: travel to the corner (process on there), four extrusion moves, off at the last one
            Assert.Equal(new[] { 1, 0, 0, 0, 2 }, points.Take(5).Select(p => p.Process));
            Assert.True(points[0].FanNo[0] && points[0].FanSpeed[1] == 255);
            Assert.True(points.Last().FanNo[0] && points.Last().FanSpeed[1] == 0);
        }
    }
}
