using DarkUI.Forms;


namespace torsaFen.ModuleManager
{
	partial class ModuleManagerUI
	{
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.PanelBottom = new System.Windows.Forms.Panel();
			this.BTN_Close = new DarkUI.Controls.DarkButton();
			this.PanelMain = new System.Windows.Forms.FlowLayoutPanel();
			this.MainContainer = new System.Windows.Forms.Panel();
			this.PanelBottom.SuspendLayout();
			this.MainContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// PanelBottom
			// 
			this.PanelBottom.Controls.Add(this.BTN_Close);
			this.PanelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PanelBottom.Location = new System.Drawing.Point(10, 376);
			this.PanelBottom.Name = "PanelBottom";
			this.PanelBottom.Size = new System.Drawing.Size(679, 31);
			this.PanelBottom.TabIndex = 0;
			// 
			// BTN_Close
			// 
			this.BTN_Close.Location = new System.Drawing.Point(3, 3);
			this.BTN_Close.Name = "BTN_Close";
			this.BTN_Close.Padding = new System.Windows.Forms.Padding(5);
			this.BTN_Close.Size = new System.Drawing.Size(75, 23);
			this.BTN_Close.TabIndex = 0;
			this.BTN_Close.Text = "Close";
			// 
			// PanelMain
			// 
			this.PanelMain.AutoScroll = true;
			this.PanelMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.PanelMain.Dock = System.Windows.Forms.DockStyle.Top;
			this.PanelMain.Location = new System.Drawing.Point(10, 10);
			this.PanelMain.Name = "PanelMain";
			this.PanelMain.Padding = new System.Windows.Forms.Padding(5);
			this.PanelMain.Size = new System.Drawing.Size(679, 360);
			this.PanelMain.TabIndex = 1;
			// 
			// MainContainer
			// 
			this.MainContainer.Controls.Add(this.PanelBottom);
			this.MainContainer.Controls.Add(this.PanelMain);
			this.MainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainContainer.Location = new System.Drawing.Point(5, 5);
			this.MainContainer.Name = "MainContainer";
			this.MainContainer.Padding = new System.Windows.Forms.Padding(10);
			this.MainContainer.Size = new System.Drawing.Size(699, 417);
			this.MainContainer.TabIndex = 2;
			// 
			// ModuleManagerUI
			// 
			this.Controls.Add(this.MainContainer);
			this.Name = "ModuleManagerUI";
			this.Padding = new System.Windows.Forms.Padding(5);
			this.Size = new System.Drawing.Size(709, 427);
			this.PanelBottom.ResumeLayout(false);
			this.MainContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel PanelBottom;
		private DarkUI.Controls.DarkButton BTN_Close;
		public System.Windows.Forms.DialogResult Result = System.Windows.Forms.DialogResult.Abort;
		private System.Windows.Forms.FlowLayoutPanel PanelMain;
		private System.Windows.Forms.Panel MainContainer;
		private bool IsReloadRequired = false;
	}
}
