using System;
using System.Windows.Forms;
using System.Drawing;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// A single row control containing a Label and a CheckBox.
    /// </summary>
    public class SingleRowCheckBox : UserControl
    {
        /// <summary>
        /// Holds the Label text
        /// </summary>
        private string _labelText;
        /// <summary>
        /// Holds the CheckBox text
        /// </summary>
        private string _checkBoxText;
        /// <summary>
        /// Holds the control isChecked value
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// Routes the ValueChanged event
        /// </summary>
        public event System.EventHandler OnValueChanged;
        /// <summary>
        /// Raises OnValueChanged from this control, not from the inner CheckBox, so subscribers see
        /// the row as the sender.
        /// </summary>
        protected virtual void onValueChanged(EventArgs e)
        {
            // Copies the delegate first so a handler removed on another thread between the null
            // test and the call cannot leave it null.
            EventHandler handler = OnValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Label
        /// </summary>
        public string LabelText
        {
            get { return _labelText; }
            set
            {
                // Changing LabelText after construction only updates the field; the Label built in
                // BuildInterface keeps its old text.
                if (_labelText != value) _labelText = value;
            }
        }
        /// <summary>
        /// gets or sets whether the checkbox is checked; setting it rebuilds the row without notifying
        /// </summary>
        public bool IsChecked { get { return _isChecked; } set { _isChecked = value; BuildInterface(); } }

        /// <summary>
        /// Fields are stored before BuildInterface because the built CheckBox reads its text and
        /// initial state from them.
        /// </summary>
        public SingleRowCheckBox(string labelText, string checkBoxText, bool isChecked)
        {
            InitializeComponent();
            this._labelText = labelText;
            this._isChecked = isChecked;
            this._checkBoxText = checkBoxText;
            BuildInterface();
        }
        // Builds out the single row checkBox interface
        private void BuildInterface()
        {
            // Clears any earlier build so calling BuildInterface again does not stack a second
            // row.
            if (Controls.Count > 0) Controls.Clear();

            Width = 270;                            // some arbitrary width
            Dock = DockStyle.Top;                   // dock to the top 

            // Block 1: Row container
            Panel singleRowCheckBoxPanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 27,
                Padding = new Padding(3)
            };
            // Block 1a: Append label
            singleRowCheckBoxPanel.Controls.Add(new Label
            {
                Text = _labelText,
                AutoSize = true,
                Location = new Point(6, 7)
            });
            // Block 1b: Append checkBox
            CheckBox inputCheckBox = new CheckBox
            {
                Checked = _isChecked,
                Dock = DockStyle.Right,
                Width = 110,
                Text = _checkBoxText
            };

            // Keeps _isChecked in step with the box before notifying, so IsChecked is current
            // inside OnValueChanged handlers.
            inputCheckBox.CheckedChanged += (sender, e) =>
            {
                _isChecked = inputCheckBox.Checked;

                onValueChanged(EventArgs.Empty);
            };
            singleRowCheckBoxPanel.Controls.Add(inputCheckBox);

            // Block 2: Append row
            Controls.Add(singleRowCheckBoxPanel);
            // Adjust height according to panel
            Height = singleRowCheckBoxPanel.Height;
        }
        /// <summary>
        /// Sets only the name and a designer size; BuildInterface later overrides width and height.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SingleRowCheckBox
            // 
            Name = "SingleRowCheckBox";
            Size = new System.Drawing.Size(217, 75);
            ResumeLayout(false);
        }
    }
}
