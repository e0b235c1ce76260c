// Stand-in for the outside servers the program talks to, on one HTTP port of 127.0.0.1:
//   /licence/validate?guid=...   the licence server: it never confirms a licence ({"valid": false})
//   /weather?lat=..&lon=..       the weather service: the current-weather XML of the nearest observation in
//                                data/weather.csv
//   /updates/<file>              the update server: the files in data/updates (version.txt names the release)
//   /modules/                    the module repository: the module list, built from the archives in data/modules
//   /modules/<archive>.zip       one module archive
// Usage: mono Services.exe [port] [data folder]   (defaults 8765 and the data folder beside the program)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Mono.Cecil;

namespace Services
{
    /// <summary>
    /// Serves one request at a time on a single thread: Main blocks in GetContext, Handle routes by
    /// path, and any exception becomes a 500 reply whose body is the message. Weather picks the
    /// weather.csv row nearest the query point, scaling the longitude difference by the cosine of
    /// the latitude, and wraps its eleven columns in the current-weather XML; a missing lat or lon
    /// counts as 0. ModuleList opens every zip in data/modules and reads the attributes of its
    /// first .dll with Mono.Cecil without loading it. It writes one JSON object per archive, whose
    /// FilePathUri points back at /modules/ on this server, and skips archives without a .dll.
    /// </summary>
    static class Program
    {
        static string _data;

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            _data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Services listening on http://127.0.0.1:" + port + "/ with data in " + _data);
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    Send(context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
                }
            }
        }

        static void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            var query = context.Request.QueryString;
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
            if (path == "/licence/validate")
                Send(context, 200, "application/json", Encoding.UTF8.GetBytes("{\"valid\": false}"));
            else if (path == "/weather")
                Send(context, 200, "application/xml", Encoding.UTF8.GetBytes(Weather(query["lat"], query["lon"])));
            else if (path == "/modules/" || path == "/modules")
                Send(context, 200, "application/json", Encoding.UTF8.GetBytes(ModuleList(context.Request.Url)));
            else if (path.StartsWith("/modules/") || path.StartsWith("/updates/"))
                SendFile(context, Path.Combine(_data, path.Substring(1, 7), Uri.UnescapeDataString(path.Substring(9))));
            else
                Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
        }

        static void Send(HttpListenerContext context, int status, string type, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static void SendFile(HttpListenerContext context, string file)
        {
            string name = Path.GetFileName(file);
            if (name.Length == 0 || name.Contains("..") || !File.Exists(file))
                Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
            else
                Send(context, 200, "application/octet-stream", File.ReadAllBytes(file));
        }

        /// <summary>The current weather of the observation nearest to lat/lon, in the weather service's XML.</summary>
        static string Weather(string latText, string lonText)
        {
            double lat = double.Parse(latText ?? "0", CultureInfo.InvariantCulture), lon = double.Parse(lonText ?? "0", CultureInfo.InvariantCulture);
            var rows = File.ReadAllLines(Path.Combine(_data, "weather.csv")).Skip(1).Select(l => l.Split(',')).Where(c => c.Length >= 11).ToList();
            Func<string, double> num = s => double.Parse(s, CultureInfo.InvariantCulture);
            var o = rows.OrderBy(c => Math.Pow(num(c[1]) - lat, 2) + Math.Pow((num(c[2]) - lon) * Math.Cos(lat * Math.PI / 180), 2)).First();
            return new XElement("current",
                new XElement("city", new XAttribute("name", o[0]), new XElement("coord", new XAttribute("lon", o[2]), new XAttribute("lat", o[1]))),
                new XElement("temperature", new XAttribute("value", o[3]), new XAttribute("unit", "metric")),
                new XElement("humidity", new XAttribute("value", o[4]), new XAttribute("unit", "%")),
                new XElement("pressure", new XAttribute("value", o[5]), new XAttribute("unit", "hPa")),
                new XElement("wind", new XElement("speed", new XAttribute("value", o[6])), new XElement("direction", new XAttribute("value", o[7]))),
                new XElement("clouds", new XAttribute("value", o[8]), new XAttribute("name", o[9])),
                new XElement("visibility", new XAttribute("value", o[10])),
                new XElement("lastupdate", new XAttribute("value", DateTime.UtcNow.ToString("s")))).ToString();
        }

        /// <summary>One entry per archive in data/modules, read from the attributes of the plug-in assembly in it.</summary>
        static string ModuleList(Uri request)
        {
            var entries = new List<string>();
            string folder = Path.Combine(_data, "modules");
            foreach (string zip in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.zip") : new string[0])
            {
                using (var archive = ZipFile.OpenRead(zip))
                {
                    var dll = archive.Entries.FirstOrDefault(e => e.FullName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase));
                    if (dll == null) continue;
                    byte[] bytes;
                    using (var s = dll.Open())
                    using (var m = new MemoryStream())
                    {
                        s.CopyTo(m);
                        bytes = m.ToArray();
                    }
                    // Read from the archive's bytes on every request, so a newer zip of a module is listed with its own version.
                    var assembly = AssemblyDefinition.ReadAssembly(new MemoryStream(bytes));
                    var attributes = assembly.CustomAttributes;
                    Func<string, string> attribute = n => attributes.Where(a => a.AttributeType.Name == n).Select(a => a.ConstructorArguments[0].Value as string).FirstOrDefault() ?? "";
                    var name = assembly.Name;
                    string guid = attribute("GuidAttribute");
                    entries.Add("{" + string.Join(",", new[]
                    {
                        Json("Title", attribute("AssemblyTitleAttribute") == "" ? name.Name : attribute("AssemblyTitleAttribute")),
                        Json("ProductName", Path.GetFileNameWithoutExtension(zip)),
                        Json("Description", attribute("AssemblyDescriptionAttribute")),
                        Json("Company", attribute("AssemblyCompanyAttribute")),
                        Json("Guid", guid == "" ? Guid.Empty.ToString() : guid),
                        Json("AssemblyVersion", name.Version.ToString()),
                        Json("AssemblyFileVersion", attribute("AssemblyFileVersionAttribute")),
                        Json("FilePathUri", new Uri(request, "/modules/" + Uri.EscapeDataString(Path.GetFileName(zip))).ToString())
                    }) + "}");
                }
            }
            return "[" + string.Join(",", entries) + "]";
        }

        static string Json(string key, string value) =>
            "\"" + key + "\":\"" + (value ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}
