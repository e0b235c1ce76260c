using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// A single row control containing a Label and ComboBox.
    /// </summary>
    public class SingleRowComboBox : UserControl
    {
        /// <summary>
        /// Holds the label text
        /// </summary>
        private string _labelText;
        /// <summary>
        /// Holds the value text
        /// </summary>
        private string _valueText;
        /// <summary>
        /// Holds the set of values we allow the ComboBox
        /// </summary>
        private List<string> _valueSet;
        /// <summary>
        /// Holds the control selected Index
        /// </summary>
        private int _selectedIndex;
        /// <summary>
        /// Holds the control selected value
        /// </summary>
        private string _selectedValue;

        /// <summary>
        /// Routes the ValueChanged event
        /// </summary>
        public event System.EventHandler OnValueChanged;
        /// <summary>
        /// Raises OnValueChanged with this row as sender, never the inner ComboBox.
        /// </summary>
        protected virtual void onValueChanged(EventArgs e)
        {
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
                // Only the field changes; the Label already built keeps the text it was created
                // with.
                if (_labelText != value) _labelText = value;
            }
        }
        /// <summary>
        /// Selected Index
        /// </summary>
        public int SelectedIndex { get { return _selectedIndex; } }
        /// <summary>
        /// Selected Value
        /// </summary>
        public string SelectedValue { get { return _selectedValue; } }

        /// <summary>
        /// values must not be null, since ToList is called on it; an empty array gives a combo with
        /// no choices.
        /// </summary>
        public SingleRowComboBox(string labelText, string valueText, string[] values)
        {
            InitializeComponent();
            this._labelText = labelText;
            this._valueText = valueText;
            this._valueSet = new List<string>();
            // The list is a copy, so later changes to the caller's array do not reach the combo.
            this._valueSet = values.ToList();

            BuildInterface();
        }
        // Builds out the single row comboBox interface
        private void BuildInterface()
        {
            // Removes an earlier build so repeated builds do not add duplicate rows.
            if (Controls.Count > 0) Controls.Clear();

            Width = 270;                            // some arbitrary width
            Dock = DockStyle.Top;                   // dock to the top 

            // Block 1: Row container
            Panel singleRowComboBoxPanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 27,
                Padding = new Padding(3)
            };
            // Block 1a: Append label
            singleRowComboBoxPanel.Controls.Add(new Label
            {
                Text = _labelText,
                AutoSize = true,
                Location = new Point(6, 7)
            });
            // Block 1b: Append comboBox
            ComboBox userInputComboBox = new ComboBox
            {
                Dock = System.Windows.Forms.DockStyle.Right,
                Width = 110,
                Text = _valueText
            };
            // Block 1b.0: Clear Items
            userInputComboBox.Items.Clear();
            // Block 1b.1: Add allowed values
            foreach (string value in _valueSet)
                userInputComboBox.Items.Add(value);

            // The selected index and value are cached before notifying, so handlers read
            // SelectedIndex and SelectedValue already updated. Until a choice is made,
            // SelectedValue stays null and SelectedIndex stays 0.
            userInputComboBox.SelectedValueChanged += (sender, e) =>
            {
                _selectedIndex = userInputComboBox.SelectedIndex;
                // Takes the text from Items by index rather than from the box text, so typed text
                // is not reported; text that matches no item gives null.
                _selectedValue = _selectedIndex >= 0 ? userInputComboBox.Items[_selectedIndex].ToString() : null;

                onValueChanged(EventArgs.Empty);
            };
            singleRowComboBoxPanel.Controls.Add(userInputComboBox);
            
            // Block 2: Append row container
            Controls.Add(singleRowComboBoxPanel);
            // Adjust height according to panel
            Height = singleRowComboBoxPanel.Height;
        }
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SingleRowComboBox
            // 
            Name = "SingleRowComboBox";
            Size = new System.Drawing.Size(180, 29);
            ResumeLayout(false);
        }
    }
}
