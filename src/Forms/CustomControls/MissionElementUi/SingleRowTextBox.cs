/*
 * Shows one labelled numeric input row: a label docked left and a CustomTextBox docked right
 * inside a 27-pixel panel. Either constructor stores the label text and numeric limits in backing
 * fields, then BuildInterface creates the child controls from those fields. Later property sets
 * update the field and pass the new value on to the live child control. Edits travel back the
 * other way: the text box's value is parsed with the invariant culture into _value, and
 * OnValueChanged is raised only when the parsed number differs from the stored one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using DarkUI.Controls;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public class SingleRowTextBox : UserControl
    {
        public event EventHandler OnValueChanged;

        /// <summary>
        /// Copies the delegate to a local before the null-conditional invoke, so a subscriber
        /// leaving between the check and the call cannot cause a null dereference.
        /// </summary>
        protected virtual void onValueChanged(EventArgs e)
        {
            EventHandler handler = OnValueChanged;
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Reads and writes the label's own menu, so it needs BuildInterface to have run first.
        /// Assigning a different menu also underlines the label, using a new Font built from the
        /// current one, and shows a hand cursor.
        /// </summary>
        public ContextMenu LabelContextMenu
        {
            get { return inputLabel.ContextMenu; }
            set
            {
                if (inputLabel.ContextMenu != value)
                {
                    inputLabel.ContextMenu = value;
                    inputLabel.Font = new Font(inputLabel.Font, FontStyle.Underline);
                    inputLabel.Cursor = Cursors.Hand;
                }
            }
        }

        // Public interfaces. Update functions below when changed.
        private string _labelText;
        public string LabelText
        {
            get { return _labelText; }
            set
            {
                if (_labelText != value)
                {
                    _labelText = value;
                    inputLabel.Text = _labelText;
                }
            }
        }

        private float _value;
        /// <summary>
        /// The setter updates _value before writing the invariant-culture text into the box. If the
        /// box then reports a change, the handler in BuildInterface compares the parsed number with
        /// the already updated _value and raises nothing when they match, so a value set from code
        /// does not come back as a user edit.
        /// </summary>
        public float Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    if (inputTextBox != null)
                        inputTextBox.Value = _value.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        private float _minValue;
        public float MinValue
        {
            get { return _minValue; }
            set
            {
                if (_minValue != value)
                {
                    _minValue = value;
                    if (inputTextBox != null)
                        inputTextBox.MinValue = _minValue;
                }
            }
        }

        private float _maxValue;
        public float MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    if (inputTextBox != null)
                        inputTextBox.MaxValue = _maxValue;
                }
            }
        }

        private float _increment;
        public float Increment
        {
            get { return _increment; }
            set
            {
                if (_increment != value)
                {
                    _increment = value;
                    if (inputTextBox != null)
                        inputTextBox.Increment = _increment;
                }
            }
        }

        private bool _onlyPositive;
        public bool OnlyPositive
        {
            get { return _onlyPositive; }
            set
            {
                if (_onlyPositive != value)
                {
                    _onlyPositive = value;
                    if (inputTextBox != null)
                        inputTextBox.OnlyPositive = _onlyPositive;
                }
            }
        }

        /// <summary>
        /// Defines how this control should interface with the <see cref="CustomTextBox"/>
        /// </summary>
        private CustomTextBox inputTextBox = null;
        /// <summary>
        /// Both child references stay null until BuildInterface runs, which is why each property
        /// setter checks inputTextBox before passing a value on.
        /// </summary>
        private DarkLabel inputLabel = null;

        //Global Constructors:

        public SingleRowTextBox(string labelText, int value, int minValue, int maxValue, int increment = 1, bool onlyPositive = false)
        {
            // The int overload widens each number to float. Fields are filled directly rather than
            // through the properties because the children do not exist yet; BuildInterface then
            // reads the fields.
            InitializeComponent();

            _labelText = labelText;
            _value = value;
            _minValue = minValue;
            _maxValue = maxValue;
            _increment = increment;
            _onlyPositive = onlyPositive;

            BuildInterface();
        }

        public SingleRowTextBox(string labelText, float value, float minValue, float maxValue, float increment = 1, bool onlyPositive = false)
        {
            InitializeComponent();

            _labelText = labelText;
            _value = value;
            _minValue = minValue;
            _maxValue = maxValue;
            _increment = increment;
            _onlyPositive = onlyPositive;

            BuildInterface();
        }

        /// <summary>
        /// Clears any existing children first, so a second call replaces the row instead of adding
        /// a duplicate.
        /// </summary>
        private void BuildInterface()
        {
            if (Controls.Count != 0)
                Controls.Clear();

            Width = 270;
            Dock = DockStyle.Top;

            var rowPanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 27,
                Padding = new Padding(3)
            };

            inputLabel = new DarkLabel
            {
                Text = _labelText,
                AutoSize = true,
                Location = new Point(6, 7),
                Dock = DockStyle.Left,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(3)
            };
            rowPanel.Controls.Add(inputLabel);

            inputTextBox = new CustomTextBox
            {
                MinValue = _minValue,
                MaxValue = _maxValue,
                Increment = _increment,
                Dock = DockStyle.Right,
                Width = 110,
                OnlyPositive = _onlyPositive,
                Value = _value.ToString(CultureInfo.InvariantCulture),
            };
            inputTextBox.OnValueChanged += (sender, e) =>
            {
                // The TryParse result is ignored. A value string that does not parse leaves
                // parsedValue at 0, so if _value was 5 it becomes 0 and OnValueChanged is raised.
                // NumberStyles.Any also accepts thousands separators, exponents and a currency
                // symbol.
                float.TryParse(inputTextBox.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var parsedValue);
                if (parsedValue != _value)
                {
                    _value = parsedValue;
                    onValueChanged(EventArgs.Empty);
                }
            };
            rowPanel.Controls.Add(inputTextBox);

            Controls.Add(rowPanel);
            // Sizes the whole control to the 27-pixel row, so each instance takes exactly one
            // row's height.
            Height = rowPanel.Height;
        }

        /// <summary>
        /// Only sets a name and a placeholder size; BuildInterface later replaces Width and Height.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SingleRowControl
            // 
            Name = "SingleRowControl";
            Size = new Size(195, 49);
            ResumeLayout(false);

        }
    }
}
