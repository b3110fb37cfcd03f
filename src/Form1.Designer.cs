namespace BizFlowAI_Installer
{
    partial class Form1
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            picBoxBackground = new PictureBox();
            btnInstall = new Button();
            lblProgress = new Label();
            panelProgressBack = new Panel();
            panelProgressFront = new Panel();
            btnChooseLocation = new Button();
            txtInstallPath = new Label();
            ((System.ComponentModel.ISupportInitialize)picBoxBackground).BeginInit();
            SuspendLayout();
            // 
            // picBoxBackground
            // 
            resources.ApplyResources(picBoxBackground, "picBoxBackground");
            picBoxBackground.BackColor = Color.Black;
            picBoxBackground.Name = "picBoxBackground";
            picBoxBackground.TabStop = false;
            // 
            // btnInstall
            // 
            resources.ApplyResources(btnInstall, "btnInstall");
            btnInstall.BackColor = Color.LimeGreen;
            btnInstall.Cursor = Cursors.Hand;
            btnInstall.FlatAppearance.BorderSize = 0;
            btnInstall.Name = "btnInstall";
            btnInstall.UseVisualStyleBackColor = false;
            btnInstall.Click += btnInstall_Click;
            // 
            // lblProgress
            // 
            resources.ApplyResources(lblProgress, "lblProgress");
            lblProgress.BackColor = Color.Transparent;
            lblProgress.BorderStyle = BorderStyle.Fixed3D;
            lblProgress.FlatStyle = FlatStyle.Flat;
            lblProgress.ForeColor = Color.Black;
            lblProgress.Name = "lblProgress";
            lblProgress.UseWaitCursor = true;
            // 
            // panelProgressBack
            // 
            resources.ApplyResources(panelProgressBack, "panelProgressBack");
            panelProgressBack.BackColor = Color.Black;
            panelProgressBack.Name = "panelProgressBack";
            // 
            // panelProgressFront
            // 
            resources.ApplyResources(panelProgressFront, "panelProgressFront");
            panelProgressFront.BackColor = Color.LimeGreen;
            panelProgressFront.Name = "panelProgressFront";
            // 
            // btnChooseLocation
            // 
            resources.ApplyResources(btnChooseLocation, "btnChooseLocation");
            btnChooseLocation.BackColor = Color.LimeGreen;
            btnChooseLocation.Cursor = Cursors.Hand;
            btnChooseLocation.FlatAppearance.BorderSize = 0;
            btnChooseLocation.Name = "btnChooseLocation";
            btnChooseLocation.UseVisualStyleBackColor = false;
            btnChooseLocation.Click += btnChooseLocation_Click;
            // 
            // txtInstallPath
            // 
            resources.ApplyResources(txtInstallPath, "txtInstallPath");
            txtInstallPath.BackColor = Color.Transparent;
            txtInstallPath.BorderStyle = BorderStyle.Fixed3D;
            txtInstallPath.FlatStyle = FlatStyle.Flat;
            txtInstallPath.ForeColor = Color.Black;
            txtInstallPath.Name = "txtInstallPath";
            txtInstallPath.UseWaitCursor = true;
            // 
            // Form1
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelProgressFront);
            Controls.Add(panelProgressBack);
            Controls.Add(lblProgress);
            Controls.Add(txtInstallPath);
            Controls.Add(btnChooseLocation);
            Controls.Add(btnInstall);
            Controls.Add(picBoxBackground);
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form1";
            ((System.ComponentModel.ISupportInitialize)picBoxBackground).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private PictureBox picBoxBackground;
        private Button btnInstall;
        private Label lblProgress;
        private Panel panelProgressBack;
        private Panel panelProgressFront;
        private Button btnChooseLocation;
        private Label txtInstallPath;
    }
}
