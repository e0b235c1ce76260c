/*
 * Compass directions as flags; each diagonal is the sum of its neighbours, e.g. northeast 10 =
 * north 8 + east 2.
 */
namespace torsaFen.Forms.CustomControls
{
    internal enum OnScreenJoystickCompassPoints
    {
        north = 8,
        northeast = 10,
        east = 2,
        southeast = 18,
        south = 16,
        southwest = 20,
        west = 4,
        northwest = 12
    }
}
