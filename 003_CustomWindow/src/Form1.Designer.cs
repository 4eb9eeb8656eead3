namespace CustomWindow
{
    partial class Form1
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
            this.optNetworkClient = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.optWebClient = new System.Windows.Forms.RadioButton();
            this.optNetworkServer = new System.Windows.Forms.RadioButton();
            this.GrpDataConf = new System.Windows.Forms.GroupBox();
            this.txtDataPath = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbDriveList = new System.Windows.Forms.ComboBox();
            this.txtBackUpPath = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdNext = new System.Windows.Forms.Button();
            this.grpServerConf = new System.Windows.Forms.GroupBox();
            this.cmbNetworkServer = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.GrpDataConf.SuspendLayout();
            this.grpServerConf.SuspendLayout();
            this.SuspendLayout();
            // 
            // optNetworkClient
            // 
            this.optNetworkClient.AutoSize = true;
            this.optNetworkClient.Location = new System.Drawing.Point(127, 29);
            this.optNetworkClient.Name = "optNetworkClient";
            this.optNetworkClient.Size = new System.Drawing.Size(94, 17);
            this.optNetworkClient.TabIndex = 1;
            this.optNetworkClient.TabStop = true;
            this.optNetworkClient.Text = "Network Client";
            this.optNetworkClient.UseVisualStyleBackColor = true;
            this.optNetworkClient.Click += new System.EventHandler(this.optNetworkClient_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.optWebClient);
            this.groupBox1.Controls.Add(this.optNetworkServer);
            this.groupBox1.Controls.Add(this.optNetworkClient);
            this.groupBox1.Location = new System.Drawing.Point(12, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(455, 66);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Application Role";
            // 
            // optWebClient
            // 
            this.optWebClient.AutoSize = true;
            this.optWebClient.Location = new System.Drawing.Point(242, 28);
            this.optWebClient.Name = "optWebClient";
            this.optWebClient.Size = new System.Drawing.Size(77, 17);
            this.optWebClient.TabIndex = 2;
            this.optWebClient.TabStop = true;
            this.optWebClient.Text = "Web Client";
            this.optWebClient.UseVisualStyleBackColor = true;
            this.optWebClient.Click += new System.EventHandler(this.optNetworkClient_Click);
            // 
            // optNetworkServer
            // 
            this.optNetworkServer.AutoSize = true;
            this.optNetworkServer.Location = new System.Drawing.Point(16, 28);
            this.optNetworkServer.Name = "optNetworkServer";
            this.optNetworkServer.Size = new System.Drawing.Size(99, 17);
            this.optNetworkServer.TabIndex = 0;
            this.optNetworkServer.TabStop = true;
            this.optNetworkServer.Text = "Network Server";
            this.optNetworkServer.UseVisualStyleBackColor = true;
            this.optNetworkServer.Click += new System.EventHandler(this.optNetworkClient_Click);
            // 
            // GrpDataConf
            // 
            this.GrpDataConf.Controls.Add(this.txtDataPath);
            this.GrpDataConf.Controls.Add(this.label3);
            this.GrpDataConf.Controls.Add(this.cmbDriveList);
            this.GrpDataConf.Controls.Add(this.txtBackUpPath);
            this.GrpDataConf.Controls.Add(this.label2);
            this.GrpDataConf.Controls.Add(this.label1);
            this.GrpDataConf.Enabled = false;
            this.GrpDataConf.Location = new System.Drawing.Point(12, 74);
            this.GrpDataConf.Name = "GrpDataConf";
            this.GrpDataConf.Size = new System.Drawing.Size(455, 108);
            this.GrpDataConf.TabIndex = 5;
            this.GrpDataConf.TabStop = false;
            this.GrpDataConf.Text = "Data Configuration";
            // 
            // txtDataPath
            // 
            this.txtDataPath.Location = new System.Drawing.Point(127, 47);
            this.txtDataPath.Name = "txtDataPath";
            this.txtDataPath.ReadOnly = true;
            this.txtDataPath.Size = new System.Drawing.Size(322, 20);
            this.txtDataPath.TabIndex = 9;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 50);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Data Path";
            // 
            // cmbDriveList
            // 
            this.cmbDriveList.FormattingEnabled = true;
            this.cmbDriveList.Location = new System.Drawing.Point(127, 18);
            this.cmbDriveList.Name = "cmbDriveList";
            this.cmbDriveList.Size = new System.Drawing.Size(118, 21);
            this.cmbDriveList.TabIndex = 7;
            this.cmbDriveList.SelectedValueChanged += new System.EventHandler(this.cmbDriveList_SelectedValueChanged);
            // 
            // txtBackUpPath
            // 
            this.txtBackUpPath.Location = new System.Drawing.Point(127, 71);
            this.txtBackUpPath.Name = "txtBackUpPath";
            this.txtBackUpPath.ReadOnly = true;
            this.txtBackUpPath.Size = new System.Drawing.Size(322, 20);
            this.txtBackUpPath.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 74);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Data Back Up Path";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Data Directory Drive";
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(232, 320);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(100, 32);
            this.cmdCancel.TabIndex = 6;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdNext
            // 
            this.cmdNext.Location = new System.Drawing.Point(349, 320);
            this.cmdNext.Name = "cmdNext";
            this.cmdNext.Size = new System.Drawing.Size(100, 32);
            this.cmdNext.TabIndex = 7;
            this.cmdNext.Text = "Next";
            this.cmdNext.UseVisualStyleBackColor = true;
            this.cmdNext.Click += new System.EventHandler(this.cmdNext_Click);
            // 
            // grpServerConf
            // 
            this.grpServerConf.Controls.Add(this.cmbNetworkServer);
            this.grpServerConf.Controls.Add(this.label6);
            this.grpServerConf.Enabled = false;
            this.grpServerConf.Location = new System.Drawing.Point(12, 188);
            this.grpServerConf.Name = "grpServerConf";
            this.grpServerConf.Size = new System.Drawing.Size(455, 64);
            this.grpServerConf.TabIndex = 11;
            this.grpServerConf.TabStop = false;
            this.grpServerConf.Text = "Server Information";
            // 
            // cmbNetworkServer
            // 
            this.cmbNetworkServer.FormattingEnabled = true;
            this.cmbNetworkServer.Location = new System.Drawing.Point(127, 18);
            this.cmbNetworkServer.Name = "cmbNetworkServer";
            this.cmbNetworkServer.Size = new System.Drawing.Size(322, 21);
            this.cmbNetworkServer.TabIndex = 7;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 22);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(69, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "Server Name";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(489, 364);
            this.Controls.Add(this.grpServerConf);
            this.Controls.Add(this.cmdNext);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.GrpDataConf);
            this.Controls.Add(this.groupBox1);
            this.Name = "Form1";
            this.Text = "Server Configuration";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.GrpDataConf.ResumeLayout(false);
            this.GrpDataConf.PerformLayout();
            this.grpServerConf.ResumeLayout(false);
            this.grpServerConf.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton optNetworkClient;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton optWebClient;
        private System.Windows.Forms.RadioButton optNetworkServer;
        private System.Windows.Forms.GroupBox GrpDataConf;
        private System.Windows.Forms.ComboBox cmbDriveList;
        private System.Windows.Forms.TextBox txtBackUpPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdNext;
        private System.Windows.Forms.TextBox txtDataPath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox grpServerConf;
        private System.Windows.Forms.ComboBox cmbNetworkServer;
        private System.Windows.Forms.Label label6;
    }
}
