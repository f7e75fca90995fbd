// A stand-in for the CAD host's add-in API: points of the drawing's plane.
namespace RootPro.RootProCAD.Geometry
{
    public class Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public class GeometryFactory
    {
        public Point2d CreatePoint(double x, double y)
        {
            return new Point2d(x, y);
        }
    }
}
