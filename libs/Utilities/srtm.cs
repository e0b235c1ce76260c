using System;
using System.Collections.Generic;
using System.IO;

namespace Utilities
{
    /// <summary>
    /// Terrain height from SRTM .hgt tiles (NxxEyyy.hgt: big-endian 16-bit heights in metres, rows from north to
    /// south, any square size) in datadirectory.
    /// </summary>
    public static class srtm
    {
        const short Void = -32768;
        static readonly Dictionary<string, short[,]> Tiles = new Dictionary<string, short[,]>();

        public class altresponce
        {
            public static readonly altresponce Invalid = new altresponce { currenttype = tiletype.invalid };

            public double alt;
            public tiletype currenttype;
        }

        public enum tiletype { invalid, valid }

        /// <summary>The folder the tiles are read from; by default srtm in the user's torsaFen folder.</summary>
        public static string datadirectory { get; set; } = Path.Combine(Settings.GetUserDataDirectory(), "srtm");

        /// <summary>The terrain height at a point, or altresponce.Invalid where no tile covers it.</summary>
        public static altresponce getAltitude(double lat, double lng, double zoom = 16)
        {
            int latFloor = (int)Math.Floor(lat), lngFloor = (int)Math.Floor(lng);
            var tile = GetTile(latFloor, lngFloor);
            if (tile == null) return altresponce.Invalid;

            int size = tile.GetLength(0) - 1;
            double x = (lng - lngFloor) * size;
            double y = (latFloor + 1 - lat) * size;
            int x0 = Math.Min((int)x, size - 1), y0 = Math.Min((int)y, size - 1);
            double fx = x - x0, fy = y - y0;
            double alt = 0;
            // Bilinear between the four surrounding samples; a void sample that carries weight makes the point void.
            for (int dy = 0; dy <= 1; dy++)
                for (int dx = 0; dx <= 1; dx++)
                {
                    double weight = (dx == 0 ? 1 - fx : fx) * (dy == 0 ? 1 - fy : fy);
                    if (weight == 0) continue;
                    short h = tile[y0 + dy, x0 + dx];
                    if (h == Void) return altresponce.Invalid;
                    alt += h * weight;
                }
            return new altresponce { alt = alt, currenttype = tiletype.valid };
        }

        static short[,] GetTile(int lat, int lng)
        {
            string name = string.Format("{0}{1:00}{2}{3:000}.hgt", lat >= 0 ? "N" : "S", Math.Abs(lat), lng >= 0 ? "E" : "W", Math.Abs(lng));
            string file = Path.Combine(datadirectory, name);
            lock (Tiles)
            {
                if (Tiles.TryGetValue(file, out short[,] cached)) return cached;
                short[,] tile = null;
                if (File.Exists(file))
                {
                    byte[] data = File.ReadAllBytes(file);
                    int n = (int)Math.Round(Math.Sqrt(data.Length / 2));
                    if (n >= 2 && n * n * 2 == data.Length)
                    {
                        tile = new short[n, n];
                        for (int row = 0; row < n; row++)
                            for (int col = 0; col < n; col++)
                            {
                                int i = (row * n + col) * 2;
                                tile[row, col] = (short)(data[i] << 8 | data[i + 1]);
                            }
                    }
                }
                Tiles[file] = tile;
                return tile;
            }
        }
    }
}
