using DarkUI.Docking;

//Interface used for external GCS plugins
namespace FenvaRa
{
    /// <summary>
    /// Contract a plugin implements to be loaded by the GCS.
    /// </summary>
    public interface IPlugin
    {
        //User Controls for plugin - multiple can be created - Added as a window tab
        DarkToolWindow pluginUI { get; set; }
        bool isWidget { get; }
        //Plugin GCS menu entry name - defaults to plugin name
        string Name { get; }
        //Plugin GCS menu entry name - defaults to plugin folder-name
        string MenuPath { get; }
        //Supported gcs versions by plugin
        string gcsVersion { get; }
        //If license is not validated GCS will not run the plugin (this value can be filled on the plugins side)
        bool isLicenseValidated { get; set; }
        //Run on GCS start
        void RunOnStart();
        //Run on GCS close
        void RunOnClose();
        //Run when user running the plugin menu button
        void Run();
    }
}
