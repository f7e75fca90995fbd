// A stand-in for the CAD host's add-in API: the shapes of a drawing. Angles are in degrees.
using System;
using RootPro.RootProCAD.Geometry;

namespace RootPro.RootProCAD
{
    public interface Shape
    {
    }

    public interface CircleShape : Shape
    {
        Point2d Center { get; set; }
        double Radius { get; set; }
    }

    public interface ArcShape : Shape
    {
        Point2d Center { get; set; }
        double Radius { get; set; }
    }

    public interface EllipseShape : Shape
    {
        Point2d Center { get; set; }
        double MajorRadius { get; set; }
        double MinorRadius { get; set; }
        double RotationAngle { get; set; }
    }

    public interface EllipseArcShape : Shape
    {
        Point2d Center { get; set; }
        double MajorRadius { get; set; }
        double MinorRadius { get; set; }
        double RotationAngle { get; set; }
    }

    public interface LineShape : Shape
    {
        Point2d StartPoint { get; set; }
        Point2d EndPoint { get; set; }
        LinetypeItem Linetype { get; set; }
        void Rotate(Point2d center, double angle);
    }

    public class CircleShapeClass : CircleShape
    {
        public Point2d Center { get; set; }
        public double Radius { get; set; }
    }

    public class ArcShapeClass : ArcShape
    {
        public Point2d Center { get; set; }
        public double Radius { get; set; }
    }

    public class EllipseShapeClass : EllipseShape
    {
        public Point2d Center { get; set; }
        public double MajorRadius { get; set; }
        public double MinorRadius { get; set; }
        public double RotationAngle { get; set; }
    }

    public class EllipseArcShapeClass : EllipseArcShape
    {
        public Point2d Center { get; set; }
        public double MajorRadius { get; set; }
        public double MinorRadius { get; set; }
        public double RotationAngle { get; set; }
    }

    public class LineShapeClass : LineShape
    {
        public Point2d StartPoint { get; set; }
        public Point2d EndPoint { get; set; }
        public LinetypeItem Linetype { get; set; }

        public void Rotate(Point2d center, double angle)
        {
            StartPoint = Turn(StartPoint, center, angle);
            EndPoint = Turn(EndPoint, center, angle);
        }

        private static Point2d Turn(Point2d point, Point2d center, double angle)
        {
            double cos = Math.Cos(angle * Math.PI / 180.0), sin = Math.Sin(angle * Math.PI / 180.0);
            double x = point.X - center.X, y = point.Y - center.Y;
            return new Point2d(center.X + x * cos - y * sin, center.Y + x * sin + y * cos);
        }
    }
}
