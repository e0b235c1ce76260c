/*
 * Runs tests against a local process standing in for the online services. ServicesProcess fills a
 * data folder with update, module and weather files and starts Services.exe under mono on a free
 * loopback port. xUnit keeps one instance for the whole ServicesTests class. Each test points a
 * setting or URL at that process and clears the setting in finally, so later tests in the
 * "Program" collection see no leftover URL.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using torsaFen.Forms.Dialogs;
using torsaFen.ModuleManager;
using Xunit;

namespace torsaFen.Tests
{
    /// <summary>The outside services' stand-in, run as its own process on a loopback port with data of the test's own.</summary>
    public sealed class ServicesProcess : IDisposable
    {
        readonly Process _process;
        public readonly string Data = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid());
        public readonly string Url;

        public ServicesProcess()
        {
            Directory.CreateDirectory(Path.Combine(Data, "updates"));
            Directory.CreateDirectory(Path.Combine(Data, "modules"));
            // Two weather stations as CSV rows. The forecast test expects the values of the row
            // nearer the requested position.
            File.WriteAllText(Path.Combine(Data, "weather.csv"),
                "name,lat,lon,temperature,humidity,pressure,wind_speed,wind_direction,clouds,clouds_name,visibility\n" +
                "North,53.5,10.0,4.5,90,1008,7.5,310,100,rain,3000\n" +
                "South,48.1,11.6,12.25,60,1022,2.5,45,10,few clouds,10000\n");
            // The repository holds one archive whose entry is the Utilities assembly under
            // Plugins/, so the module list reports that assembly's version.
            using (var zip = ZipFile.Open(Path.Combine(Data, "modules", "Utilities.zip"), ZipArchiveMode.Create))
                zip.CreateEntryFromFile(typeof(Utilities.Settings).Assembly.Location, "Plugins/Utilities.dll");
            int port = ProgramFixture.FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            _process = Process.Start(new ProcessStartInfo("mono", "Services.exe " + port + " \"" + Data + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            });
            // Reading one line of output blocks until the process has written it, so no test
            // starts before the process has answered.
            _process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // The process is killed and awaited before its data folder is deleted.
            _process.Kill();
            _process.WaitForExit();
            Directory.Delete(Data, true);
        }
    }

    [Collection("Program")]
    public class ServicesTests : IClassFixture<ServicesProcess>
    {
        readonly ServicesProcess _services;

        public ServicesTests(ServicesProcess services)
        {
            _services = services;
        }

        [Fact]
        public async System.Threading.Tasks.Task ModuleList_IsReadFromTheRepository()
        {
            Utilities.Settings.Instance["ModuleRepository"] = _services.Url + "modules/";
            try
            {
                var modules = await RepositoryClient.GetInstance().GetAllModules();
                var module = Assert.Single(modules);
                Assert.Equal("Utilities", module.ProductName);
                Assert.Equal(typeof(Utilities.Settings).Assembly.GetName().Version.ToString(), module.AssemblyVersion);
                Assert.Equal(_services.Url + "modules/Utilities.zip", module.FilePathUri);
                Assert.True(new WebClient().DownloadData(module.FilePathUri).Length > 0);
            }
            finally
            {
                Utilities.Settings.Instance["ModuleRepository"] = null;
            }
        }

        [Fact]
        public void Update_IsOfferedOnlyForANewerVersion()
        {
            using (var wizard = new UpdateWizard { updateURL = _services.Url + "updates" })
            {
                // version.txt holds a version line and a file-name line. 9.1.0 is offered as an
                // update, 1.0.0 is not, and a file holding only 0.9.7 offers nothing.
                File.WriteAllText(Path.Combine(_services.Data, "updates", "version.txt"), "9.1.0\ntorsaFen-9.1.0.sh\n");
                Assert.True(wizard.CheckForUpdate());
                File.WriteAllText(Path.Combine(_services.Data, "updates", "version.txt"), "1.0.0\ntorsaFen-1.0.0.sh\n");
                Assert.False(wizard.CheckForUpdate());
                File.WriteAllText(Path.Combine(_services.Data, "updates", "version.txt"), "0.9.7\n");
                Assert.False(wizard.CheckForUpdate());
            }
        }

        [Fact]
        public void Weather_IsReadIntoTheForecast()
        {
            Utilities.Settings.Instance["WeatherServer"] = _services.Url;
            try
            {
                var forecast = new WeatherForecast();
                // 48.5, 11.0 is nearer the South row (48.1, 11.6) than the North row (53.5, 10.0),
                // so South's values are read. 53.0, 9.5 gets North's rain instead.
                Assert.True(forecast.GetForecast(48.5, 11.0));
                Assert.Equal(12.25f, forecast.Temperature);
                Assert.Equal(2.5f, forecast.WindSpeed);
                Assert.Equal(45f, forecast.WindDirection);
                Assert.Equal("few clouds", forecast.CloudsType);
                Assert.Equal(10000f, forecast.Visibility);
                Assert.True(forecast.GetForecast(53.0, 9.5));
                Assert.Equal("rain", forecast.CloudsType);
            }
            finally
            {
                Utilities.Settings.Instance["WeatherServer"] = null;
            }
        }
    }
}
