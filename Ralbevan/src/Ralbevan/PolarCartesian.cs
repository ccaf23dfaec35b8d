using System;

namespace Ralbevan
{
    public class PolarCartesian
    {
        public PolarCartesian()
        {
        }
        // convert polar coordinate to cartesian coordinates
        public void PolarToCartesian(double Radius, double Angle, bool bIsDegrees, ref double X, ref double Y)
        {
            if (bIsDegrees)
            {
                // Converts degrees to radians because Math.Cos and Math.Sin take radians; for
                // example, 90 becomes π/2.
                Angle = Angle * Math.PI / 180;
            }

            X = Radius * Math.Cos(Angle);
            Y = Radius * Math.Sin(Angle);
        }

        // Convert cartesian coordinates to polar
        public void CartesianToPolar(double X, double Y, bool bRequireDegrees, ref double Radius, ref double Angle)
        {     
            // Radius is the distance from the origin; for example, (3, 4) gives 5.
            Radius = Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2));
            // Atan2 uses the signs of both inputs to pick the quadrant, returning radians from -π
            // to π; for example, (-1, 0) gives π.
            Angle = Math.Atan2( Y, X);

            if (bRequireDegrees)
            {
                Angle = Angle * 180 / Math.PI;
            }
        }
    }
}
