namespace Demo
{
    partial class Demo
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonStopScan = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.m_result = new System.Windows.Forms.TextBox();
            this.m_path = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonStartScan = new System.Windows.Forms.Button();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cbbDecode = new System.Windows.Forms.ComboBox();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonStopScan
            // 
            this.buttonStopScan.Location = new System.Drawing.Point(271, 186);
            this.buttonStopScan.Name = "buttonStopScan";
            this.buttonStopScan.Size = new System.Drawing.Size(75, 23);
            this.buttonStopScan.TabIndex = 6;
            this.buttonStopScan.Text = "&StopScan";
            this.buttonStopScan.UseVisualStyleBackColor = true;
            this.buttonStopScan.Click += new System.EventHandler(this.buttonStopScan_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Location = new System.Drawing.Point(509, 185);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(75, 23);
            this.buttonExit.TabIndex = 7;
            this.buttonExit.Text = "&Exit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // m_result
            // 
            this.m_result.Location = new System.Drawing.Point(33, 130);
            this.m_result.Name = "m_result";
            this.m_result.ReadOnly = true;
            this.m_result.Size = new System.Drawing.Size(551, 21);
            this.m_result.TabIndex = 4;
            // 
            // m_path
            // 
            this.m_path.Location = new System.Drawing.Point(33, 63);
            this.m_path.Name = "m_path";
            this.m_path.ReadOnly = true;
            this.m_path.Size = new System.Drawing.Size(445, 21);
            this.m_path.TabIndex = 1;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(508, 63);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowse.TabIndex = 2;
            this.buttonBrowse.Text = "&Browse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(33, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "Image File Path :";
            // 
            // buttonStartScan
            // 
            this.buttonStartScan.Location = new System.Drawing.Point(33, 186);
            this.buttonStartScan.Name = "buttonStartScan";
            this.buttonStartScan.Size = new System.Drawing.Size(75, 23);
            this.buttonStartScan.TabIndex = 5;
            this.buttonStartScan.Text = "&StartScan";
            this.buttonStartScan.UseVisualStyleBackColor = true;
            this.buttonStartScan.Click += new System.EventHandler(this.buttonStartScan_Click);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 218);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(617, 22);
            this.statusStrip1.TabIndex = 9;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(31, 105);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 12);
            this.label2.TabIndex = 10;
            this.label2.Text = "Decode:";
            // 
            // m_cbbDecode
            // 
            this.m_cbbDecode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbbDecode.FormattingEnabled = true;
            this.m_cbbDecode.Location = new System.Drawing.Point(84, 102);
            this.m_cbbDecode.Name = "m_cbbDecode";
            this.m_cbbDecode.Size = new System.Drawing.Size(121, 20);
            this.m_cbbDecode.TabIndex = 11;
            this.m_cbbDecode.SelectedIndexChanged += new System.EventHandler(this.m_cbbDecode_SelectedIndexChanged);
            // 
            // Demo
            // 
            this.ClientSize = new System.Drawing.Size(617, 240);
            this.Controls.Add(this.m_cbbDecode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.buttonStartScan);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.m_path);
            this.Controls.Add(this.m_result);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.buttonStopScan);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Demo";
            this.Text = "Demo";
            this.Load += new System.EventHandler(this.Demo_Load);
            this.Leave += new System.EventHandler(this.Demo_Leave);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonStopScan;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.TextBox m_result;
        private System.Windows.Forms.TextBox m_path;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonStartScan;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_cbbDecode;
    }
}
