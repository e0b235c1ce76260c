/*
 * Computes a polygon's area by projecting its WGS84 points into a single UTM zone, chosen from the
 * first point. It then applies the shoelace formula to the projected coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace torsaFen.MissionStorage
{
    public static class GridHelpers
    {
        public static double CalculatePolygonArea(List<Utilities.PointLatLngAlt> polygon)
        {
            // logic from here - https://stackoverflow.com/questions/5209535/smallest-polygon-size-that-can-be-drawn-on-google-maps-api

            if (polygon.Count == 0) return 0;

            // When the first and last points differ by the != operator, the first point is
            // appended so the loop covers the closing edge. It is removed again before returning,
            // leaving the caller's list as it was. An empty list has already returned 0 above.
            bool closedHere = polygon[0] != polygon[polygon.Count - 1];
            if (closedHere)
                polygon.Add(polygon[0]);

            CoordinateTransformationFactory ctfac = new CoordinateTransformationFactory();

            GeographicCoordinateSystem wgs84 = GeographicCoordinateSystem.WGS84;
            // The zone comes from the first point only: lng 13.4 gives (13.4 + 186) / 6 = 33.2,
            // truncated to 33. The hemisphere is also taken from the first point, with latitude 0
            // counted as north.
            int utmZone = (int)((polygon[0].Lng - -186.0) / 6.0);
            bool isNorth = polygon[0].Lat < 0 ? false : true;
            ProjectedCoordinateSystem utm = ProjectedCoordinateSystem.WGS84_UTM(utmZone, isNorth);

            ICoordinateTransformation trans = ctfac.CreateFromCoordinateSystems(wgs84, utm);

            double prod1 = 0;
            double prod2 = 0;

            for(int a=0;a<polygon.Count-1;a++)
            {
                double[] p1 = new double[] { polygon[a].Lng, polygon[a].Lat };
                double[] p2 = new double[] { polygon[a+1].Lng, polygon[a+1].Lat };
                double[] f1 = trans.MathTransform.Transform(p1);
                double[] f2 = trans.MathTransform.Transform(p2);

                prod1 += f1[0] * f2[1];
                prod2 += f1[1] * f2[0];
            }

            // This is half the signed shoelace sum, and its sign depends on the winding order. The
            // absolute value is therefore returned, in square metres of the UTM projection.
            double answer = (prod1 - prod2) / 2;

            if(closedHere)
                polygon.RemoveAt(polygon.Count - 1);

            return Math.Abs(answer);
        }
    }
}
