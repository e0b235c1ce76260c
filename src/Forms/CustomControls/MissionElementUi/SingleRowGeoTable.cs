using System.Collections.Generic;
using System.Windows.Forms;
using GMap.NET;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// A single row control containing a Label and a table of Geo values.
    /// The default view only displays the row.
    /// </summary>
    public class SingleRowGeoTable : UserControl
    {
        #region Constructor

        /// <summary>
        /// Default constructor for a SingleRowGeoTable object
        /// </summary>
        public SingleRowGeoTable()
        {
            // Only the designer setup runs; the row has no child controls.
            InitializeComponent();
        }
        /// <summary>
        /// Constructor for a SingleRowGeoTable object taking an input List of points
        /// </summary>
        public SingleRowGeoTable(List<PointLatLng> bounds) : this()
        {
        }
        #endregion
        #region Component Designer code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SingleRowGeoTable
            // 
            this.Name = "SingleRowGeoTable";
            this.Size = new System.Drawing.Size(211, 98);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
