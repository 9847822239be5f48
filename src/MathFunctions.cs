using ABB.Robotics.Math;

namespace RS_3DP
{
    class MathFunctions
    {
        // Circle through three points: radius, center and unit normal of its plane; radius 0 when the points are collinear.
        public static void ThreePointCircle(Vector3 p1, Vector3 p2, Vector3 p3, out double radius, out Vector3 center, out Vector3 normal)
        {
            radius = 0;
            center = new Vector3();
            normal = new Vector3();

            Vector3 a = p1 - p3;
            Vector3 b = p2 - p3;
            Vector3 axb = a.Cross(b);
            double axb2 = axb.Dot(axb);
            // Collinear or repeated points make the cross product zero, so return the zero outputs
            // here rather than divide by zero below.
            if (axb2 == 0) return;

            center = p3 + (b * a.Dot(a) - a * b.Dot(b)).Cross(axb) * (1 / (2 * axb2));
            radius = (p1 - center).Length();
            normal = axb * (1 / axb.Length());
        }
    }
}
