/*
 * A point of three plain coordinates, and a triangle made of three points.
 */
namespace DigitizePlugin
{
    public class Point
    {
        public double X, Y, Z;

        public Point(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }
    }

    public class Triangle
    {
        public Point Vertex1, Vertex2, Vertex3;
    }
}
