/*
 * Shows every module the repository offers as one ModuleControlUI, marking a module installed when
 * a matching DLL exists in the Plugins folder. Any install, update or uninstall click sets a
 * reload flag that relabels Close as "Reload...". Closing with that flag set requests an elevated
 * relaunch. ResizePanel keeps the list and its entries fitted to the container on every resize.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Forms;
using System.IO;
using DarkUI.Forms;

namespace torsaFen.ModuleManager
{
	public partial class ModuleManagerUI : DarkUI.Docking.DarkDocument
	{
		public ModuleManagerUI()
		{
			this.InitializeComponent();
			this.HookEvents();
			// The method is async void and returns at its first await, so ResizePanel below runs
			// before any entries exist; each entry gets its width when it is created.
			this.BuildModulesListAsync();
			this.ResizePanel();
		}

		private void HookEvents()
		{
			this.BTN_Close.Click += (sender, e) => {
				if (this.IsReloadRequired)
					torsaFen.MainView.GetInstance().ExecuteAsAdmin();

				this.Result = DialogResult.Cancel; 
				this.Close(); 
			};

			this.Resize += (object sender, EventArgs e) => {
				this.ResizePanel();
			};
		}

		private void ResizePanel()
		{
			// With the designer sizes, 417 - 31 - 10 - 10 - 10 leaves 356 px for the list.
			this.PanelMain.Height = this.MainContainer.Height - this.PanelBottom.Height - this.MainContainer.Padding.Top - this.MainContainer.Padding.Bottom - 10;

			foreach (var control in this.PanelMain.Controls)
			{
				if (control is ModuleControlUI)
				{
					var item = control as ModuleControlUI;
					item.Width = this.PanelMain.Width - 35;
				}
			}
		}

		private async void BuildModulesListAsync()
		{
			// fetch list
			List<ModuleData> modulesAvailable = new List<ModuleData>();
			List<string> modulesInstalled = new List<string>();


			if (System.IO.Directory.Exists("Plugins"))
			{
				// This path is a directory
				string[] dllFileNames = System.IO.Directory.GetFiles("Plugins", "*.dll");
				modulesInstalled = new List<string>(dllFileNames);
			}

			try
			{
				modulesAvailable = await RepositoryClient.GetInstance().GetAllModules();
			}
			catch
			{
				// Any fetch failure, such as a network error or unreadable JSON, shows this
				// message and leaves the list empty.
				DarkMessageBox.ShowError("Update service not available. Please retry later.", "Module Manager", DarkDialogButton.Close);
				return;
			}

			if (modulesAvailable == null)
				return;

			foreach(ModuleData module in modulesAvailable)
			{
				// The match is case-insensitive on the file name without extension, so ProductName
				// "Foo" matches "Plugins/foo.dll".
				bool isInstalled = modulesInstalled.Exists(x => System.IO.Path.GetFileNameWithoutExtension(x).ToLower() == module.ProductName.ToLower());

				string installedVersion = string.Empty;

				if(isInstalled)
				{
					if(FenvaRa.PluginLoader.InstalledPluginsInfo != null)
					{
						// The installed version stays empty when no loaded plugin info matches,
						// which hides the installed-version label and the Update button.
						FenvaRa.PluginInfo pluginInfo = FenvaRa.PluginLoader.InstalledPluginsInfo.Find(item => item.PluginFileName.ToLower() == module.ProductName.ToLower() + ".dll");
						if (pluginInfo != null)
							installedVersion = pluginInfo.PluginVersion;
					}
					
				}


				// build entry
				ModuleControlUI moduleControl = new ModuleControlUI
				{
					Dock = DockStyle.Top,
					Width = this.PanelMain.Width - 35,
					Height = 130,
					Title = module.Title,
					Description = module.Description,
					Version = module.AssemblyVersion,
					GuidString = module.Guid.ToString(),
					ModulePathRemote = module.FilePathUri,
					Company = module.Company,
					ProductName = module.ProductName,
					IsInstalled = isInstalled,
					InstalledVersion = installedVersion
				};

				// These handlers are added after the control's own, so they run after them, even
				// when the click only asked for elevation.
				moduleControl.BTN_Install.Click += (object bs, EventArgs be) => this.ToggleReloadRequired();
				moduleControl.BTN_Update.Click += (object bs, EventArgs be) => this.ToggleReloadRequired();
				moduleControl.BTN_Uninstall.Click += (object bs, EventArgs be) => this.ToggleReloadRequired();

				this.PanelMain.Controls.Add(moduleControl);
			}

		}

		private void ToggleReloadRequired()
		{
			this.IsReloadRequired = true;

			if (this.IsReloadRequired)
				this.BTN_Close.Text = "Reload...";
		}
	}
}
