using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DarkUI.Config;

namespace torsaFen.Forms.CustomControls
{
    /// <summary>
    /// One tile of the Telemetry panel: a caption and a big value. Number takes the value as CurrentState gives
    /// it (autopilot units); the tile shows it in display units by MeasurementType with Decimals places and turns
    /// red outside TresholdMin..TresholdMax.
    /// </summary>
    public class TelemetryModule : UserControl
    {
        string _number = "";

        public TelemetryModule()
        {
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
            Caption = new Label { Dock = DockStyle.Top, Height = 18, TextAlign = ContentAlignment.MiddleCenter, AutoEllipsis = true };
            Value = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(Value);
            Controls.Add(Caption);
            TresholdMin = float.NaN;
            TresholdMax = float.NaN;
        }

        public Label Caption { get; }
        public Label Value { get; }
        public int Decimals { get; set; } = 2;
        public float TresholdMin { get; set; }
        public float TresholdMax { get; set; }
        public Utilities.MeasurementType MeasurementType { get; set; } = Utilities.MeasurementType.Unknown;

        public string Description
        {
            get { return Caption.Text; }
            set { Caption.Text = value; }
        }

        public string Number
        {
            get { return _number; }
            set
            {
                _number = value ?? "";
                double raw;
                if (!double.TryParse(_number, NumberStyles.Float, CultureInfo.InvariantCulture, out raw))
                {
                    Value.Text = _number;
                    Value.BackColor = BackColor;
                    return;
                }
                Value.Text = ToDisplayUnits(raw).ToString("F" + Decimals, CultureInfo.InvariantCulture);
                bool low = !float.IsNaN(TresholdMin) && TresholdMin != TresholdMax && raw < TresholdMin;
                bool high = !float.IsNaN(TresholdMax) && TresholdMin != TresholdMax && raw > TresholdMax;
                Value.BackColor = low || high ? Color.DarkRed : BackColor;
            }
        }

        double ToDisplayUnits(double raw)
        {
            var units = MainView.UnitsConverter;
            if (units == null) return raw;
            switch (MeasurementType)
            {
                case Utilities.MeasurementType.Altitude: return units.AltitudeToDisplayUnits(raw);
                case Utilities.MeasurementType.Distance: return units.DistanceToDisplayUnits(raw);
                case Utilities.MeasurementType.Speed: return units.SpeedToDisplayUnits(raw);
                case Utilities.MeasurementType.Temperature: return units.TemperatureToDisplayUnits(raw);
                default: return raw;
            }
        }

        /// <summary>Sizes the fonts to the tile: the value takes about half its height.</summary>
        public void UpdateFontSize()
        {
            float valueSize = Math.Max(8f, Math.Min(28f, (Height - Caption.Height) * 0.45f));
            Value.Font = new Font(Font.FontFamily, valueSize, FontStyle.Bold, GraphicsUnit.Pixel);
            Caption.Font = new Font(Font.FontFamily, 11f, FontStyle.Regular, GraphicsUnit.Pixel);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (Parent != null) UpdateFontSize();
        }
    }
}
