/*
 * One entry in the module list shows a module's metadata and offers Install, Update and Uninstall
 * buttons whose visibility follows IsInstalled and the comparison of Version with
 * InstalledVersion. Install and Update download the module's zip from ModulePathRemote on a worker
 * thread and extract it into the current directory. Each stage is reported through the title label
 * and progress bar, with UI changes posted back through BeginInvoke. Uninstall only appends the
 * product name to a deletion list. All three actions first require admin rights and otherwise ask
 * MainView to relaunch elevated.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

using static FenvaRa.PluginLoader;

namespace torsaFen.ModuleManager
{
	public partial class ModuleControlUI : UserControl
	{
		/// <summary>
		/// Backing fields keep the raw values, so the getters return them without the "Version: "
		/// or "GUID: " prefixes that the labels add.
		/// </summary>
		private string _title = null;
		private string _version = null;
		private string _installedVersion = null;
		private string _guid_string = null;
		private bool _isInstalled = false;
		public ModuleControlUI()
		{
			// Handlers can only be hooked after InitializeComponent has created the buttons.
			this.InitializeComponent();
			this.HookEvents();
		}

		public string Title { get => this._title; set { this._title = value; this.LBL_Title.Text = this._title; } }
		public string Description { get => this.LBL_Description.Text; set => this.LBL_Description.Text = value; }
		public string Company { get => this.LBL_CompanyName.Text; set => this.LBL_CompanyName.Text = value; }
		public string Version { get => this._version; set { this._version = value; this.LBL_Version.Text = "Version: " + this._version; } }
		/// <summary>
		/// This setter reads _version, so Version must be set first. It must also come after
		/// IsInstalled, because it overrides the Update visibility that IsInstalled sets.
		/// </summary>
		public string InstalledVersion { get => this._installedVersion; set { this._installedVersion = value; 
				if (string.IsNullOrEmpty(this._installedVersion))
				{
					this.BTN_Update.Visible = false;
					this.LBL_InstalledVersion.Visible = false;
				}
				else
				{
					this.LBL_InstalledVersion.Text = "Installed: " + this._installedVersion;
					bool isUpdated = true;
					try
					{
						// Update shows only if the offered version is strictly newer. For example,
						// "1.2.0" against an installed "1.1.5" gives true, and equal versions give
						// false.
						System.Version readVersion = System.Version.Parse(this._version);
						System.Version installedVersion = System.Version.Parse(this._installedVersion);
						isUpdated = readVersion > installedVersion;
					}
					catch
					{
						// A null or unparsable version on either side hides the Update button
						// instead of making the setter throw.
						isUpdated = false;
					}

					this.BTN_Update.Visible = isUpdated;
					this.LBL_InstalledVersion.Visible = true;
				}
			}
		}
		public string GuidString { get => this._guid_string; set { this._guid_string = value; this.GUID_Label.Text = "GUID: " + this._guid_string; } }
		public bool IsInstalled { get => this._isInstalled; set
			{
				this._isInstalled = value;
				// Install is shown only when not installed, and Update and Uninstall only when
				// installed; the Update visibility set here can be hidden again by
				// InstalledVersion or the install handler.
				this.BTN_Install.Visible = !this._isInstalled;
				this.BTN_Update.Visible = this._isInstalled;
				this.BTN_Uninstall.Visible = this._isInstalled;
			}
		}
		public string ModulePathRemote { get; set; }
		public string ProductName { get; set; }

		private void HookEvents()
		{
			this.BTN_Install.Click += this.BTN_Install_Click;
			this.BTN_Update.Click += this.BTN_Update_Click;
			this.BTN_Uninstall.Click += this.BTN_Uninstall_Click;
		}

		private void BTN_Uninstall_Click(object sender, EventArgs e)
		{
			// Without elevation, the click does nothing but request a relaunch as administrator.
			if(!MainView.AdminPrivilegesGranted)
			{
				MainView.GetInstance().ExecuteAsAdmin();
				return;
			}
			
			// The relative path resolves against the current directory. Each uninstall appends one
			// product name per line, creating the file on first use.
			const string path = "to_be_deleted.txt";
			if (!File.Exists(path))
			{
				using (StreamWriter sw = File.CreateText(path))
				{
					sw.WriteLine(this.ProductName);
				}
			}
			else
			{
				using (StreamWriter sw = File.AppendText(path))
				{
					sw.WriteLine(this.ProductName);
				}
			}

			this.BeginInvoke(new MethodInvoker(() => {
				this.LBL_Title.Text = this._title + " - Pending... Reload required...";
			}));

			this.IsInstalled = false;
		}

		private void BTN_Update_Click(object sender, EventArgs e)
		{
			// The result is ignored. The button is hidden at once so it cannot start a second
			// download.
			Task.Run(() => this.DownloadModuleAndExtract());
			this.BTN_Update.Visible = false;
		}

		private void BTN_Install_Click(object sender, EventArgs e)
		{
			// The download and extraction run off the UI thread, which shows their progress.
			Task.Run(() =>
			{
				// Only a fully completed download and extraction flips the control to installed.
				// Update is hidden afterwards because the IsInstalled setter makes it visible.
				if (this.DownloadModuleAndExtract())
					this.BeginInvoke(new MethodInvoker(() => { this.IsInstalled = true; this.BTN_Update.Visible = false; }));
			});
			this.BTN_Update.Visible = false;
		}

		private void ToggleProgressBar(bool visible = false, int value = 0)
		{
			// This is called from the worker thread, so the change is posted to the UI thread; the
			// values passed stay within 0 to 100.
			this.BeginInvoke(new MethodInvoker(() => {
				this.InstallProgress.Visible = visible;
				this.InstallProgress.Value = value;
			}));
		}

		private bool DownloadModuleAndExtract()
		{
			// Invoke blocks the worker until the relaunch request has run on the UI thread.
			if (!MainView.AdminPrivilegesGranted)
			{
				this.Invoke(new MethodInvoker(() => MainView.GetInstance().ExecuteAsAdmin()));
				return false;
			}

			// The archive is saved as "<ProductName>.zip" in the current directory. Whether it
			// exists later tells the catch block if the download itself succeeded.
			string filePath = $"{this.ProductName}.zip";
			try
			{
				this.ToggleProgressBar(true, 0);
				this.BeginInvoke(new MethodInvoker(()=>{
					this.LBL_Title.Text = this._title + " - Downloading...";
				}));

				// The download is synchronous, so this method must run off the UI thread.
				using (WebClient webClient = new WebClient())
					webClient.DownloadFile(new Uri(this.ModulePathRemote), filePath);

				this.BeginInvoke(new MethodInvoker(() =>
				{
					this.LBL_Title.Text = this._title + " - Installing...";
				}));

				this.ToggleProgressBar(true, 40);

				using (FileStream zipStream = File.OpenRead(filePath))
				{
					using (ZipArchive zip = new ZipArchive(zipStream))
					{
						// ExtractToDirectory comes from FenvaRa.PluginLoader through the static
						// using.
						ExtractToDirectory(zip, Directory.GetCurrentDirectory(), true);
					}
				}

				this.ToggleProgressBar(true, 80);

				this.BeginInvoke(new MethodInvoker(()=>{
					this.LBL_Title.Text = this._title + " - Installed. Reload required.";
				}));

				this.ToggleProgressBar(true, 90);
				// Reaching here means extraction finished, so the archive is removed.
				if (File.Exists(filePath))
					File.Delete(filePath);
			}
			catch(Exception)
			{
				// Without a downloaded archive there is nothing to extract later.
				if (!File.Exists(filePath))
				{
					this.BeginInvoke(new MethodInvoker(() => this.LBL_Title.Text = this._title + " - Download failed."));
					this.ToggleProgressBar(false, 0);
					return false;
				}
				// The download succeeded but a later step threw, so the archive's name is queued
				// in this list and the module is shown as pending until a reload.
				const string path = "to_be_updated.txt";
				if (!File.Exists(path))
				{
					using (StreamWriter sw = File.CreateText(path))
					{
						sw.WriteLine(filePath);
					}
				}
				else
				{
					using(StreamWriter sw = File.AppendText(path))
					{
						sw.WriteLine(filePath);
					}
				}

				this.BeginInvoke(new MethodInvoker(() => {
					this.LBL_Title.Text = this._title + " - Pending... Reload required.";
					this.BTN_Install.Text = "Pending...";
					this.BTN_Install.Enabled = false;
				}));

				// This hides the bar, and the false return keeps the install handler from marking
				// the control installed.
				this.ToggleProgressBar(false, 100);
				
				return false;
			}
			
			this.ToggleProgressBar(false, 100);
			return true;
		}
	}
}
