using System.Windows.Forms;
using System.Drawing;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// A single row control containing a Label and a display value.
    /// </summary>
    public class SingleRowTable : UserControl
    {
        #region Variables
        /// <summary>
        /// Holds the Label text
        /// </summary>
        private string _labelText;
        /// <summary>
        /// Holds the automatically set value
        /// </summary>
        private string _value;
        /// <summary>
        /// Displays the value
        /// </summary>
        private Label valueLabel;
        /// <summary>
        /// Gets the label text. BE CAREFUL
        /// </summary>
        public string LabelText
        {
            get { return _labelText; }
            set
            {
                // Only the field changes; the Label built earlier keeps its text, hence the
                // warning above.
                if (_labelText != value) _labelText = value;
            }
        }
        /// <summary>
        /// Holds the non-editable display value
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                // Only update the Text property if the value is actually changed, saves on resources.
                if (_value != value)
                {
                    _value = value;
                    // valueLabel is null until BuildInterface has run, so the guard lets Value be
                    // set at any time without a crash.
                    if (valueLabel != null) valueLabel.Text = _value;
                }
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Default constructor for a SingleRowTable
        /// </summary>
        public SingleRowTable(string labelText, string value)
        {
            // The fields are set before BuildInterface because both labels take their text from
            // them.
            InitializeComponent();
            this._labelText = labelText;
            this._value = value;

            BuildInterface();
        }
        /// <summary>
        /// Builds out the single row table interface
        /// </summary>
        private void BuildInterface()
        {
            // Avoid potential overlapping input types
            if (Controls.Count > 0) Controls.Clear();

            Width = 270;                            // some arbitrary width
            Dock = DockStyle.Top;                   // dock to the top 

            // Block 1: Row container
            Panel singleRowTablePanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 27,
                Padding = new Padding(3)
            };
            // Block 1a: Append label
            singleRowTablePanel.Controls.Add(new Label
            {
                Text = _labelText,
                AutoSize = true,
                TextAlign = ContentAlignment.MiddleLeft,
                Top = 7
            });
            
            // Block 1b: Append valueLabel
            valueLabel = new Label
            {
                Text = _value,
                AutoSize = false,
                Dock = DockStyle.Right,
                Top = 7,
                TextAlign = ContentAlignment.MiddleLeft,
                Width = 80
            };
            // Kept in valueLabel so later Value changes can update the shown text in place.
            singleRowTablePanel.Controls.Add(valueLabel);

            // Block 2: Append row
            Controls.Add(singleRowTablePanel);
            // Adjust height according to panel
            Height = singleRowTablePanel.Height;
        }
        #endregion
        #region Component Designer code
        /// <summary>
        /// Designer name and size only; BuildInterface sets the real width and height.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SingleRowControl
            // 
            this.Name = "SingleRowControl";
            this.Size = new System.Drawing.Size(195, 49);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
