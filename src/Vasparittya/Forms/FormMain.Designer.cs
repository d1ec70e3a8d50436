namespace Vasparittya.Forms
{
	partial class FormMain
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.MainTimer = new System.Windows.Forms.Timer(this.components);
            this.MasterVolumeBar = new System.Windows.Forms.TrackBar();
            this.lblVolume = new System.Windows.Forms.Label();
            this.ProgramsPanel = new System.Windows.Forms.Panel();
            this.CopyrightTssLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.OpenWebsiteTssLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.LedControlTsm = new System.Windows.Forms.ToolStripMenuItem();
            this.LedEnabledTsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.LedTimeoutTsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.MasterVolumePanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.MainStatusStrip = new System.Windows.Forms.StatusStrip();
            this.SeparatorPanel = new System.Windows.Forms.Panel();
            this.SeparatorLabel = new System.Windows.Forms.Label();
            this.TopMenuStrip = new System.Windows.Forms.MenuStrip();
            this.OpenManualTsm = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.MasterVolumeBar)).BeginInit();
            this.MasterVolumePanel.SuspendLayout();
            this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.MainStatusStrip.SuspendLayout();
            this.SeparatorPanel.SuspendLayout();
            this.TopMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainTimer
            // 
            this.MainTimer.Interval = 1000;
            this.MainTimer.Tick += new System.EventHandler(this.MainTimer_Tick);
            // 
            // MasterVolumeBar
            // 
            this.MasterVolumeBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.MasterVolumeBar.LargeChange = 10;
            this.MasterVolumeBar.Location = new System.Drawing.Point(13, 45);
            this.MasterVolumeBar.Maximum = 100;
            this.MasterVolumeBar.Minimum = 5;
            this.MasterVolumeBar.Name = "MasterVolumeBar";
            this.MasterVolumeBar.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.MasterVolumeBar.Size = new System.Drawing.Size(45, 258);
            this.MasterVolumeBar.SmallChange = 5;
            this.MasterVolumeBar.TabIndex = 4;
            this.MasterVolumeBar.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.MasterVolumeBar.Value = 100;
            this.MasterVolumeBar.Scroll += new System.EventHandler(this.MasterVolumeBar_Scroll);
            // 
            // lblVolume
            // 
            this.lblVolume.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVolume.BackColor = System.Drawing.SystemColors.Control;
            this.lblVolume.Location = new System.Drawing.Point(0, 10);
            this.lblVolume.Name = "lblVolume";
            this.lblVolume.Size = new System.Drawing.Size(70, 30);
            this.lblVolume.TabIndex = 5;
            this.lblVolume.Text = "lblVolume";
            this.lblVolume.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ProgramsPanel
            // 
            this.ProgramsPanel.AutoScroll = true;
            this.ProgramsPanel.AutoSize = true;
            this.ProgramsPanel.BackColor = System.Drawing.SystemColors.Control;
            this.ProgramsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ProgramsPanel.Location = new System.Drawing.Point(0, 2);
            this.ProgramsPanel.Name = "ProgramsPanel";
            this.ProgramsPanel.Padding = new System.Windows.Forms.Padding(12, 15, 15, 15);
            this.ProgramsPanel.Size = new System.Drawing.Size(514, 313);
            this.ProgramsPanel.TabIndex = 7;
            // 
            // CopyrightTssLabel
            // 
            this.CopyrightTssLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.CopyrightTssLabel.Name = "CopyrightTssLabel";
            this.CopyrightTssLabel.Size = new System.Drawing.Size(103, 17);
            this.CopyrightTssLabel.Text = "CopyrightTssLabel";
            // 
            // OpenWebsiteTssLabel
            // 
            this.OpenWebsiteTssLabel.IsLink = true;
            this.OpenWebsiteTssLabel.Name = "OpenWebsiteTssLabel";
            this.OpenWebsiteTssLabel.Size = new System.Drawing.Size(121, 17);
            this.OpenWebsiteTssLabel.Text = "OpenWebsiteTssLabel";
            this.OpenWebsiteTssLabel.Click += new System.EventHandler(this.OpenWebsiteTssLabel_Click);
            // 
            // LedControlTsm
            // 
            this.LedControlTsm.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LedEnabledTsmi,
            this.LedTimeoutTsmi});
            this.LedControlTsm.Name = "LedControlTsm";
            this.LedControlTsm.Size = new System.Drawing.Size(80, 20);
            this.LedControlTsm.Text = "LED control";
            // 
            // LedEnabledTsmi
            // 
            this.LedEnabledTsmi.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.LedEnabledTsmi.Name = "LedEnabledTsmi";
            this.LedEnabledTsmi.Size = new System.Drawing.Size(180, 22);
            this.LedEnabledTsmi.Text = "Enabled";
            this.LedEnabledTsmi.Click += new System.EventHandler(this.LedEnableTsmi_Click);
            // 
            // LedTimeoutTsmi
            // 
            this.LedTimeoutTsmi.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.LedTimeoutTsmi.Name = "LedTimeoutTsmi";
            this.LedTimeoutTsmi.ShortcutKeyDisplayString = "";
            this.LedTimeoutTsmi.Size = new System.Drawing.Size(180, 22);
            this.LedTimeoutTsmi.Text = "Timeout";
            this.LedTimeoutTsmi.Click += new System.EventHandler(this.LedTimeoutTsmi_Click);
            // 
            // MasterVolumePanel
            // 
            this.MasterVolumePanel.BackColor = System.Drawing.SystemColors.Control;
            this.MasterVolumePanel.Controls.Add(this.label1);
            this.MasterVolumePanel.Controls.Add(this.MasterVolumeBar);
            this.MasterVolumePanel.Controls.Add(this.lblVolume);
            this.MasterVolumePanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.MasterVolumePanel.Location = new System.Drawing.Point(514, 2);
            this.MasterVolumePanel.Name = "MasterVolumePanel";
            this.MasterVolumePanel.Size = new System.Drawing.Size(70, 313);
            this.MasterVolumePanel.TabIndex = 13;
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(2, 313);
            this.label1.TabIndex = 1;
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.BottomToolStripPanel
            // 
            this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.MainStatusStrip);
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.ProgramsPanel);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.MasterVolumePanel);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.SeparatorPanel);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(584, 315);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(584, 361);
            this.toolStripContainer1.TabIndex = 15;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.TopMenuStrip);
            // 
            // MainStatusStrip
            // 
            this.MainStatusStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.MainStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CopyrightTssLabel,
            this.OpenWebsiteTssLabel});
            this.MainStatusStrip.Location = new System.Drawing.Point(0, 0);
            this.MainStatusStrip.Name = "MainStatusStrip";
            this.MainStatusStrip.Size = new System.Drawing.Size(584, 22);
            this.MainStatusStrip.TabIndex = 0;
            // 
            // SeparatorPanel
            // 
            this.SeparatorPanel.Controls.Add(this.SeparatorLabel);
            this.SeparatorPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.SeparatorPanel.Location = new System.Drawing.Point(0, 0);
            this.SeparatorPanel.Name = "SeparatorPanel";
            this.SeparatorPanel.Size = new System.Drawing.Size(584, 2);
            this.SeparatorPanel.TabIndex = 14;
            // 
            // SeparatorLabel
            // 
            this.SeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SeparatorLabel.Location = new System.Drawing.Point(0, 0);
            this.SeparatorLabel.Name = "SeparatorLabel";
            this.SeparatorLabel.Size = new System.Drawing.Size(200, 2);
            this.SeparatorLabel.TabIndex = 0;
            // 
            // TopMenuStrip
            // 
            this.TopMenuStrip.BackColor = System.Drawing.SystemColors.Window;
            this.TopMenuStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.TopMenuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.TopMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LedControlTsm,
            this.OpenManualTsm});
            this.TopMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.TopMenuStrip.Name = "TopMenuStrip";
            this.TopMenuStrip.Size = new System.Drawing.Size(584, 24);
            this.TopMenuStrip.TabIndex = 0;
            // 
            // OpenManualTsm
            // 
            this.OpenManualTsm.Name = "OpenManualTsm";
            this.OpenManualTsm.Size = new System.Drawing.Size(88, 20);
            this.OpenManualTsm.Text = "OpenManual";
            this.OpenManualTsm.Click += new System.EventHandler(this.OpenManualTsm_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Controls.Add(this.toolStripContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(800, 4096);
            this.MinimumSize = new System.Drawing.Size(500, 300);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Vasparittya";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.This_FormClosing);
            this.Resize += new System.EventHandler(this.This_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.MasterVolumeBar)).EndInit();
            this.MasterVolumePanel.ResumeLayout(false);
            this.MasterVolumePanel.PerformLayout();
            this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.PerformLayout();
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.MainStatusStrip.ResumeLayout(false);
            this.MainStatusStrip.PerformLayout();
            this.SeparatorPanel.ResumeLayout(false);
            this.TopMenuStrip.ResumeLayout(false);
            this.TopMenuStrip.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Timer MainTimer;
		private System.Windows.Forms.TrackBar MasterVolumeBar;
		private System.Windows.Forms.Label lblVolume;
		private System.Windows.Forms.Panel ProgramsPanel;
		private System.Windows.Forms.ToolStripStatusLabel CopyrightTssLabel;
		private System.Windows.Forms.ToolStripStatusLabel OpenWebsiteTssLabel;
		private System.Windows.Forms.ToolStripMenuItem LedControlTsm;
		private System.Windows.Forms.ToolStripMenuItem LedEnabledTsmi;
		private System.Windows.Forms.ToolStripMenuItem LedTimeoutTsmi;
		private System.Windows.Forms.Panel MasterVolumePanel;
		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.MenuStrip TopMenuStrip;
		private System.Windows.Forms.Panel SeparatorPanel;
		private System.Windows.Forms.Label SeparatorLabel;
		private System.Windows.Forms.StatusStrip MainStatusStrip;
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripMenuItem OpenManualTsm;
    }
}
