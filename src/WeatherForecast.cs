/*
 * Fetches current weather as metric XML from a web service, by place name or by coordinates, and
 * keeps the readings in fields behind read-only properties. Both GetForecast overloads fill a URL
 * template and hand it to GetFormattedXml, which streams the response into the fields; any failure
 * is logged and returned as false.
 */
using System;
using System.Globalization;
using System.Xml;

namespace torsaFen
{
    class WeatherForecast
    {
        /// <summary>
        /// Readings persist across calls: one missing from a later response keeps its earlier
        /// value.
        /// </summary>
        float _temperature, _humidity, _pressure, _windspeed, _winddirection, _clouds, _visibility;
        const string API_KEY = "YOUR_OPENWEATHERMAP_API_KEY";
        String _cloudsType;
        /// <summary>
        /// GetForecast escapes the location text before it goes into the query.
        /// </summary>
        const string CurrentUrl = "weather?q=@LOC@&mode=xml&units=metric&APPID=" + API_KEY;
        const string CurrentUrlLatLng = "weather?lat=@LAT@&lon=@LNG@&mode=xml&units=metric&APPID=" + API_KEY;
        /// <summary>The weather service, from the WeatherServer setting.</summary>
        static string Server => Utilities.Settings.Instance["WeatherServer"] ?? "https://api.openweathermap.org/data/2.5/";
        public float Temperature
        {
            get
            {
                return _temperature;
            }
        }
        public float Humidity
        {
            get
            {
                return _humidity;
            }
        }
        public float Pressure
        {
            get
            {
                return _pressure;
            }
        }
        public float WindSpeed
        {
            get
            {
                return _windspeed;
            }
        }
        public float WindDirection
        {
            get
            {
                return _winddirection;
            }
        }
        public float Clouds
        {
            get
            {
                return _clouds;
            }
        }
        public string CloudsType
        {
            get
            {
                return _cloudsType;
            }
        }
        public float Visibility
        {
            get
            {
                return _visibility;
            }
        }
        public bool GetForecast(String location)
        {
            try
            {
                // Escaping turns a name like "New York" into "New%20York", so spaces or ampersands
                // cannot break the query.
                String url = Server + CurrentUrl.Replace("@LOC@", Uri.EscapeDataString(location));
                GetFormattedXml(url);
                return true;
            }
            catch (Exception)
            {
                // Any exception lands here, not only a network one: malformed XML also gives
                // false, and fields read before the failure keep their new values.
                MainView.log.Warning("WeatherForecast: no internet connection.");
            }
            return false;
        }

        public bool GetForecast(double lat, double lng)
        {
            try
            {
                // Invariant culture keeps 52.5 as "52.5" instead of "52,5" under a comma-decimal
                // locale.
                var url = Server + CurrentUrlLatLng.Replace("@LAT@", lat.ToString(CultureInfo.InvariantCulture));
                url = url.Replace("@LNG@", lng.ToString(CultureInfo.InvariantCulture));
                GetFormattedXml(url);
                return true;
            }
            catch (Exception)
            {
                MainView.log.Warning("WeatherForecast: no internet connection.");
            }
            return false;
        }

        private void GetFormattedXml(String url)
        {
            // XmlReader.Create downloads the URL itself; the using block closes the stream even
            // when parsing throws.
            using (XmlReader reader = XmlReader.Create(url))
            {
                while (reader.Read())
                {
                    // Without this skip, a closing tag such as </temperature> would match its
                    // case, find no value attribute and reset the field to 0.
                    if (reader.NodeType == XmlNodeType.EndElement)
                        continue;
                    // Matching is on the element name alone, at any depth, so the last element
                    // with a given name wins.
                    switch (reader.Name)
                    {
                        case "temperature":
                            // A missing or unparseable value sets the field to 0 rather than
                            // leaving it unchanged.
                            Single.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _temperature);
                            break;
                        case "humidity":
                            Single.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _humidity);
                            break;
                        case "pressure":
                            Single.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _pressure);
                            break;
                        case "speed":
                            Single.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _windspeed);
                            break;
                        case "direction":
                            Single.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _winddirection);
                            break;
                        case "clouds":
                            Single.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _clouds);
                            // The text description comes from the name attribute as is, null if
                            // absent.
                            _cloudsType = reader["name"];
                            break;
                        case "visibility":
                            Single.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _visibility);
                            break;
                        case "lastupdate":
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
