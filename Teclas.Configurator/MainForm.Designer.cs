namespace Teclas.Configurator;

partial class MainForm
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        this.nudPort = new System.Windows.Forms.NumericUpDown();
        this.lblPort = new System.Windows.Forms.Label();
        this.btnStartStop = new System.Windows.Forms.Button();
        this.lblScripts = new System.Windows.Forms.Label();
        this.txtScripts = new System.Windows.Forms.TextBox();
        this.btnNewQR = new System.Windows.Forms.Button();
        this.btnChangeFolder = new System.Windows.Forms.Button();
        this.btnAllowUnallowFolder = new System.Windows.Forms.Button();
        this.cmbLanguage = new System.Windows.Forms.ComboBox();
        this.chkWindowsStart = new System.Windows.Forms.CheckBox();
        this.chkServiceStart = new System.Windows.Forms.CheckBox();
        this.lblStatus = new System.Windows.Forms.Label();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.imgLogo = new System.Windows.Forms.PictureBox();
        this.tabControl1 = new System.Windows.Forms.TabControl();
        this.tabDevices = new System.Windows.Forms.TabPage();
        this.grdDevices = new System.Windows.Forms.DataGridView();
        this.colDeviceStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.colDeviceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.colDeviceEdit = new System.Windows.Forms.DataGridViewButtonColumn();
        this.colDeviceUnLink = new System.Windows.Forms.DataGridViewButtonColumn();
        this.colReLink = new System.Windows.Forms.DataGridViewButtonColumn();
        this.tabCommands = new System.Windows.Forms.TabPage();
        this.grdCommands = new System.Windows.Forms.DataGridView();
        this.colCommandActive = new System.Windows.Forms.DataGridViewCheckBoxColumn();
        this.colCommandName = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.colCommandCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.tabScripts = new System.Windows.Forms.TabPage();
        this.grdScripts = new System.Windows.Forms.DataGridView();
        this.colScriptActive = new System.Windows.Forms.DataGridViewCheckBoxColumn();
        this.colScriptName = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.colScriptCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.tabLogs = new System.Windows.Forms.TabPage();
        this.lstLogs = new System.Windows.Forms.ListBox();
        this.lnkMelrelia = new System.Windows.Forms.LinkLabel();
        this.lblVersion = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
        this.groupBox1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.imgLogo)).BeginInit();
        this.tabControl1.SuspendLayout();
        this.tabDevices.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.grdDevices)).BeginInit();
        this.tabCommands.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.grdCommands)).BeginInit();
        this.tabScripts.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.grdScripts)).BeginInit();
        this.tabLogs.SuspendLayout();
        this.SuspendLayout();
        // 
        // nudPort
        // 
        this.nudPort.Location = new System.Drawing.Point(74, 21);
        this.nudPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
        this.nudPort.Minimum = new decimal(new int[] { 1025, 0, 0, 0 });
        this.nudPort.Name = "nudPort";
        this.nudPort.Size = new System.Drawing.Size(83, 27);
        this.nudPort.TabIndex = 0;
        this.nudPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.nudPort.Value = new decimal(new int[] { 53211, 0, 0, 0 });
        // 
        // lblPort
        // 
        this.lblPort.AutoSize = true;
        this.lblPort.Location = new System.Drawing.Point(13, 23);
        this.lblPort.Name = "lblPort";
        this.lblPort.Size = new System.Drawing.Size(55, 20);
        this.lblPort.TabIndex = 1;
        this.lblPort.Text = "Puerto:";
        // 
        // btnStartStop
        // 
        this.btnStartStop.BackColor = System.Drawing.Color.FromArgb(128, 255, 128);
        this.btnStartStop.Location = new System.Drawing.Point(163, 19);
        this.btnStartStop.Name = "btnStartStop";
        this.btnStartStop.Size = new System.Drawing.Size(94, 29);
        this.btnStartStop.TabIndex = 2;
        this.btnStartStop.Text = "&Iniciar";
        this.btnStartStop.UseVisualStyleBackColor = false;
        this.btnStartStop.Click += new System.EventHandler(this.btnStartStop_Click);
        // 
        // lblScripts
        // 
        this.lblScripts.AutoSize = true;
        this.lblScripts.Location = new System.Drawing.Point(13, 57);
        this.lblScripts.Name = "lblScripts";
        this.lblScripts.Size = new System.Drawing.Size(56, 20);
        this.lblScripts.TabIndex = 3;
        this.lblScripts.Text = "Scripts:";
        // 
        // txtScripts
        // 
        this.txtScripts.Location = new System.Drawing.Point(74, 54);
        this.txtScripts.Name = "txtScripts";
        this.txtScripts.Size = new System.Drawing.Size(183, 27);
        this.txtScripts.TabIndex = 4;
        this.txtScripts.Text = "C:\\Scripts";
        // 
        // btnNewQR
        // 
        this.btnNewQR.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
        this.btnNewQR.Location = new System.Drawing.Point(363, 19);
        this.btnNewQR.Name = "btnNewQR";
        this.btnNewQR.Size = new System.Drawing.Size(96, 29);
        this.btnNewQR.TabIndex = 5;
        this.btnNewQR.Text = "&Vincular";
        this.btnNewQR.UseVisualStyleBackColor = false;
        this.btnNewQR.Click += new System.EventHandler(this.btnNewQR_Click);
        // 
        // btnChangeFolder
        // 
        this.btnChangeFolder.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
        this.btnChangeFolder.Location = new System.Drawing.Point(263, 54);
        this.btnChangeFolder.Name = "btnChangeFolder";
        this.btnChangeFolder.Size = new System.Drawing.Size(94, 29);
        this.btnChangeFolder.TabIndex = 6;
        this.btnChangeFolder.Text = "&Seleccionar carpeta";
        this.btnChangeFolder.UseVisualStyleBackColor = false;
        this.btnChangeFolder.Click += new System.EventHandler(this.btnChangeFolder_Click);
        // 
        // btnAllowUnallowFolder
        // 
        this.btnAllowUnallowFolder.BackColor = System.Drawing.Color.FromArgb(128, 255, 128);
        this.btnAllowUnallowFolder.Location = new System.Drawing.Point(363, 53);
        this.btnAllowUnallowFolder.Name = "btnAllowUnallowFolder";
        this.btnAllowUnallowFolder.Size = new System.Drawing.Size(96, 29);
        this.btnAllowUnallowFolder.TabIndex = 7;
        this.btnAllowUnallowFolder.Text = "&Autorizar";
        this.btnAllowUnallowFolder.UseVisualStyleBackColor = false;
        this.btnAllowUnallowFolder.Click += new System.EventHandler(this.btnAllowUnallowFolder_Click);
        // 
        // cmbLanguage
        // 
        this.cmbLanguage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbLanguage.FormattingEnabled = true;
        this.cmbLanguage.Items.AddRange(new object[] { "English", "Español", "Français", "中文" });
        this.cmbLanguage.Location = new System.Drawing.Point(467, 20);
        this.cmbLanguage.Name = "cmbLanguage";
        this.cmbLanguage.Size = new System.Drawing.Size(162, 28);
        this.cmbLanguage.TabIndex = 8;
        this.cmbLanguage.SelectedIndexChanged += new System.EventHandler(this.cmbLanguage_SelectedIndexChanged);
        // 
        // chkWindowsStart
        // 
        this.chkWindowsStart.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.chkWindowsStart.AutoSize = true;
        this.chkWindowsStart.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.chkWindowsStart.Location = new System.Drawing.Point(465, 57);
        this.chkWindowsStart.Name = "chkWindowsStart";
        this.chkWindowsStart.Size = new System.Drawing.Size(164, 24);
        this.chkWindowsStart.TabIndex = 9;
        this.chkWindowsStart.Text = "Iniciar con &Windows";
        this.chkWindowsStart.UseVisualStyleBackColor = true;
        this.chkWindowsStart.CheckedChanged += new System.EventHandler(this.chkWindowsStart_CheckedChanged);
        // 
        // chkServiceStart
        // 
        this.chkServiceStart.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.chkServiceStart.AutoSize = true;
        this.chkServiceStart.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.chkServiceStart.Location = new System.Drawing.Point(454, 87);
        this.chkServiceStart.Name = "chkServiceStart";
        this.chkServiceStart.Size = new System.Drawing.Size(175, 24);
        this.chkServiceStart.TabIndex = 10;
        this.chkServiceStart.Text = "Auto a&rrancar servicio";
        this.chkServiceStart.UseVisualStyleBackColor = true;
        this.chkServiceStart.CheckedChanged += new System.EventHandler(this.chkServiceStart_CheckedChanged);
        // 
        // lblStatus
        // 
        this.lblStatus.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.lblStatus.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
        this.lblStatus.Location = new System.Drawing.Point(13, 88);
        this.lblStatus.Name = "lblStatus";
        this.lblStatus.Size = new System.Drawing.Size(440, 23);
        this.lblStatus.TabIndex = 11;
        this.lblStatus.Text = "Detenido";
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this.imgLogo);
        this.groupBox1.Controls.Add(this.lblPort);
        this.groupBox1.Controls.Add(this.btnAllowUnallowFolder);
        this.groupBox1.Controls.Add(this.lblStatus);
        this.groupBox1.Controls.Add(this.btnChangeFolder);
        this.groupBox1.Controls.Add(this.nudPort);
        this.groupBox1.Controls.Add(this.chkServiceStart);
        this.groupBox1.Controls.Add(this.lblScripts);
        this.groupBox1.Controls.Add(this.chkWindowsStart);
        this.groupBox1.Controls.Add(this.txtScripts);
        this.groupBox1.Controls.Add(this.cmbLanguage);
        this.groupBox1.Controls.Add(this.btnStartStop);
        this.groupBox1.Controls.Add(this.btnNewQR);
        this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
        this.groupBox1.Location = new System.Drawing.Point(10, 0);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(641, 118);
        this.groupBox1.TabIndex = 12;
        this.groupBox1.TabStop = false;
        // 
        // imgLogo
        // 
        this.imgLogo.Cursor = System.Windows.Forms.Cursors.Hand;
        this.imgLogo.Image = ((System.Drawing.Image)(resources.GetObject("imgLogo.Image")));
        this.imgLogo.Location = new System.Drawing.Point(285, 14);
        this.imgLogo.Name = "imgLogo";
        this.imgLogo.Size = new System.Drawing.Size(47, 40);
        this.imgLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.imgLogo.TabIndex = 12;
        this.imgLogo.TabStop = false;
        this.imgLogo.Click += new System.EventHandler(this.imgLogo_Click);
        // 
        // tabControl1
        // 
        this.tabControl1.Controls.Add(this.tabDevices);
        this.tabControl1.Controls.Add(this.tabCommands);
        this.tabControl1.Controls.Add(this.tabScripts);
        this.tabControl1.Controls.Add(this.tabLogs);
        this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tabControl1.Location = new System.Drawing.Point(10, 118);
        this.tabControl1.Name = "tabControl1";
        this.tabControl1.SelectedIndex = 0;
        this.tabControl1.Size = new System.Drawing.Size(641, 239);
        this.tabControl1.TabIndex = 13;
        // 
        // tabDevices
        // 
        this.tabDevices.Controls.Add(this.grdDevices);
        this.tabDevices.Location = new System.Drawing.Point(4, 29);
        this.tabDevices.Name = "tabDevices";
        this.tabDevices.Padding = new System.Windows.Forms.Padding(3);
        this.tabDevices.Size = new System.Drawing.Size(633, 206);
        this.tabDevices.TabIndex = 0;
        this.tabDevices.Text = "Dispositivos";
        this.tabDevices.UseVisualStyleBackColor = true;
        // 
        // grdDevices
        // 
        this.grdDevices.AllowUserToAddRows = false;
        this.grdDevices.AllowUserToDeleteRows = false;
        this.grdDevices.AllowUserToResizeColumns = false;
        this.grdDevices.AllowUserToResizeRows = false;
        this.grdDevices.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
        this.grdDevices.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.grdDevices.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colDeviceStatus, this.colDeviceName, this.colDeviceEdit, this.colDeviceUnLink, this.colReLink });
        this.grdDevices.Dock = System.Windows.Forms.DockStyle.Fill;
        this.grdDevices.Location = new System.Drawing.Point(3, 3);
        this.grdDevices.Name = "grdDevices";
        this.grdDevices.RowHeadersVisible = false;
        this.grdDevices.RowHeadersWidth = 51;
        this.grdDevices.Size = new System.Drawing.Size(627, 200);
        this.grdDevices.TabIndex = 0;
        // 
        // colDeviceStatus
        // 
        this.colDeviceStatus.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
        this.colDeviceStatus.Frozen = true;
        this.colDeviceStatus.HeaderText = "Estado";
        this.colDeviceStatus.MinimumWidth = 6;
        this.colDeviceStatus.Name = "colDeviceStatus";
        this.colDeviceStatus.Width = 83;
        // 
        // colDeviceName
        // 
        this.colDeviceName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
        this.colDeviceName.HeaderText = "Nombre";
        this.colDeviceName.MinimumWidth = 6;
        this.colDeviceName.Name = "colDeviceName";
        // 
        // colDeviceEdit
        // 
        this.colDeviceEdit.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
        this.colDeviceEdit.HeaderText = "Editar";
        this.colDeviceEdit.MinimumWidth = 6;
        this.colDeviceEdit.Name = "colDeviceEdit";
        this.colDeviceEdit.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        this.colDeviceEdit.Text = "✎";
        this.colDeviceEdit.Width = 54;
        // 
        // colDeviceUnLink
        // 
        this.colDeviceUnLink.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
        this.colDeviceUnLink.HeaderText = "Desvincular";
        this.colDeviceUnLink.MinimumWidth = 6;
        this.colDeviceUnLink.Name = "colDeviceUnLink";
        this.colDeviceUnLink.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        this.colDeviceUnLink.Text = "×";
        this.colDeviceUnLink.Width = 91;
        // 
        // colReLink
        // 
        this.colReLink.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
        this.colReLink.HeaderText = "Revicular";
        this.colReLink.MinimumWidth = 6;
        this.colReLink.Name = "colReLink";
        this.colReLink.ReadOnly = true;
        this.colReLink.Text = "⟲";
        this.colReLink.Width = 75;
        // 
        // tabCommands
        // 
        this.tabCommands.Controls.Add(this.grdCommands);
        this.tabCommands.Location = new System.Drawing.Point(4, 29);
        this.tabCommands.Name = "tabCommands";
        this.tabCommands.Padding = new System.Windows.Forms.Padding(3);
        this.tabCommands.Size = new System.Drawing.Size(633, 206);
        this.tabCommands.TabIndex = 1;
        this.tabCommands.Text = "Comandos";
        this.tabCommands.UseVisualStyleBackColor = true;
        // 
        // grdCommands
        // 
        this.grdCommands.AllowUserToAddRows = false;
        this.grdCommands.AllowUserToDeleteRows = false;
        this.grdCommands.AllowUserToResizeColumns = false;
        this.grdCommands.AllowUserToResizeRows = false;
        this.grdCommands.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
        this.grdCommands.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.grdCommands.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colCommandActive, this.colCommandName, this.colCommandCategory });
        this.grdCommands.Dock = System.Windows.Forms.DockStyle.Fill;
        this.grdCommands.Location = new System.Drawing.Point(3, 3);
        this.grdCommands.Name = "grdCommands";
        this.grdCommands.RowHeadersVisible = false;
        this.grdCommands.RowHeadersWidth = 51;
        this.grdCommands.Size = new System.Drawing.Size(627, 200);
        this.grdCommands.TabIndex = 1;
        // 
        // colCommandActive
        // 
        this.colCommandActive.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
        this.colCommandActive.Frozen = true;
        this.colCommandActive.HeaderText = "Activo";
        this.colCommandActive.MinimumWidth = 6;
        this.colCommandActive.Name = "colCommandActive";
        this.colCommandActive.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        this.colCommandActive.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        this.colCommandActive.Width = 80;
        // 
        // colCommandName
        // 
        this.colCommandName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
        this.colCommandName.HeaderText = "Nombre";
        this.colCommandName.MinimumWidth = 6;
        this.colCommandName.Name = "colCommandName";
        // 
        // colCommandCategory
        // 
        this.colCommandCategory.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
        this.colCommandCategory.HeaderText = "Categoría";
        this.colCommandCategory.MinimumWidth = 6;
        this.colCommandCategory.Name = "colCommandCategory";
        this.colCommandCategory.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        this.colCommandCategory.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.colCommandCategory.Width = 80;
        // 
        // tabScripts
        // 
        this.tabScripts.Controls.Add(this.grdScripts);
        this.tabScripts.Location = new System.Drawing.Point(4, 29);
        this.tabScripts.Name = "tabScripts";
        this.tabScripts.Padding = new System.Windows.Forms.Padding(3);
        this.tabScripts.Size = new System.Drawing.Size(633, 206);
        this.tabScripts.TabIndex = 2;
        this.tabScripts.Text = "Scripts";
        this.tabScripts.UseVisualStyleBackColor = true;
        // 
        // grdScripts
        // 
        this.grdScripts.AllowUserToAddRows = false;
        this.grdScripts.AllowUserToDeleteRows = false;
        this.grdScripts.AllowUserToResizeColumns = false;
        this.grdScripts.AllowUserToResizeRows = false;
        this.grdScripts.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
        this.grdScripts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.grdScripts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colScriptActive, this.colScriptName, this.colScriptCategory });
        this.grdScripts.Dock = System.Windows.Forms.DockStyle.Fill;
        this.grdScripts.Location = new System.Drawing.Point(3, 3);
        this.grdScripts.Name = "grdScripts";
        this.grdScripts.RowHeadersVisible = false;
        this.grdScripts.RowHeadersWidth = 51;
        this.grdScripts.Size = new System.Drawing.Size(627, 200);
        this.grdScripts.TabIndex = 3;
        // 
        // colScriptActive
        // 
        this.colScriptActive.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
        this.colScriptActive.Frozen = true;
        this.colScriptActive.HeaderText = "Activo";
        this.colScriptActive.MinimumWidth = 6;
        this.colScriptActive.Name = "colScriptActive";
        this.colScriptActive.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        this.colScriptActive.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        this.colScriptActive.Width = 80;
        // 
        // colScriptName
        // 
        this.colScriptName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
        this.colScriptName.HeaderText = "Nombre";
        this.colScriptName.MinimumWidth = 6;
        this.colScriptName.Name = "colScriptName";
        // 
        // colScriptCategory
        // 
        this.colScriptCategory.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
        this.colScriptCategory.HeaderText = "Categoría";
        this.colScriptCategory.MinimumWidth = 6;
        this.colScriptCategory.Name = "colScriptCategory";
        this.colScriptCategory.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        this.colScriptCategory.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.colScriptCategory.Width = 80;
        // 
        // tabLogs
        // 
        this.tabLogs.Controls.Add(this.lstLogs);
        this.tabLogs.Location = new System.Drawing.Point(4, 29);
        this.tabLogs.Name = "tabLogs";
        this.tabLogs.Padding = new System.Windows.Forms.Padding(3);
        this.tabLogs.Size = new System.Drawing.Size(633, 206);
        this.tabLogs.TabIndex = 3;
        this.tabLogs.Text = "Logs";
        this.tabLogs.UseVisualStyleBackColor = true;
        // 
        // lstLogs
        // 
        this.lstLogs.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lstLogs.FormattingEnabled = true;
        this.lstLogs.Location = new System.Drawing.Point(3, 3);
        this.lstLogs.Name = "lstLogs";
        this.lstLogs.Size = new System.Drawing.Size(627, 200);
        this.lstLogs.TabIndex = 0;
        // 
        // lnkMelrelia
        // 
        this.lnkMelrelia.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.lnkMelrelia.AutoSize = true;
        this.lnkMelrelia.LinkArea = new System.Windows.Forms.LinkArea(0, 20);
        this.lnkMelrelia.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
        this.lnkMelrelia.Location = new System.Drawing.Point(539, 122);
        this.lnkMelrelia.Name = "lnkMelrelia";
        this.lnkMelrelia.Size = new System.Drawing.Size(104, 25);
        this.lnkMelrelia.TabIndex = 14;
        this.lnkMelrelia.TabStop = true;
        this.lnkMelrelia.Text = "© Vendor.example";
        this.lnkMelrelia.UseCompatibleTextRendering = true;
        // 
        // lblVersion
        // 
        this.lblVersion.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.lblVersion.AutoSize = true;
        this.lblVersion.Location = new System.Drawing.Point(496, 121);
        this.lblVersion.Name = "lblVersion";
        this.lblVersion.Size = new System.Drawing.Size(38, 20);
        this.lblVersion.TabIndex = 15;
        this.lblVersion.Text = "v.1.0";
        // 
        // MainForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(661, 362);
        this.Controls.Add(this.lblVersion);
        this.Controls.Add(this.lnkMelrelia);
        this.Controls.Add(this.tabControl1);
        this.Controls.Add(this.groupBox1);
        this.Name = "MainForm";
        this.Padding = new System.Windows.Forms.Padding(10, 0, 10, 5);
        this.Text = "Teclas";
        ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.imgLogo)).EndInit();
        this.tabControl1.ResumeLayout(false);
        this.tabDevices.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.grdDevices)).EndInit();
        this.tabCommands.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.grdCommands)).EndInit();
        this.tabScripts.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.grdScripts)).EndInit();
        this.tabLogs.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    private System.Windows.Forms.NumericUpDown nudPort;
    private System.Windows.Forms.Label lblPort;
    private System.Windows.Forms.Button btnStartStop;
    private System.Windows.Forms.Label lblScripts;
    private System.Windows.Forms.TextBox txtScripts;
    private System.Windows.Forms.Button btnNewQR;
    private System.Windows.Forms.Button btnChangeFolder;
    private System.Windows.Forms.Button btnAllowUnallowFolder;
    private System.Windows.Forms.ComboBox cmbLanguage;
    private System.Windows.Forms.CheckBox chkWindowsStart;
    private System.Windows.Forms.CheckBox chkServiceStart;
    private System.Windows.Forms.Label lblStatus;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tabDevices;
    private System.Windows.Forms.TabPage tabCommands;
    private System.Windows.Forms.TabPage tabScripts;
    private System.Windows.Forms.TabPage tabLogs;
    private System.Windows.Forms.DataGridView grdDevices;
    private System.Windows.Forms.DataGridView grdCommands;
    private System.Windows.Forms.DataGridViewCheckBoxColumn colCommandActive;
    private System.Windows.Forms.DataGridViewTextBoxColumn colCommandName;
    private System.Windows.Forms.DataGridViewTextBoxColumn colCommandCategory;
    private System.Windows.Forms.ListBox lstLogs;
    private System.Windows.Forms.DataGridView grdScripts;
    private System.Windows.Forms.DataGridViewCheckBoxColumn colScriptActive;
    private System.Windows.Forms.DataGridViewTextBoxColumn colScriptName;
    private System.Windows.Forms.DataGridViewTextBoxColumn colScriptCategory;
    private System.Windows.Forms.DataGridViewTextBoxColumn colDeviceStatus;
    private System.Windows.Forms.DataGridViewTextBoxColumn colDeviceName;
    private System.Windows.Forms.DataGridViewButtonColumn colDeviceEdit;
    private System.Windows.Forms.DataGridViewButtonColumn colDeviceUnLink;
    private System.Windows.Forms.DataGridViewButtonColumn colReLink;
    private System.Windows.Forms.PictureBox imgLogo;
    private System.Windows.Forms.LinkLabel lnkMelrelia;
    private System.Windows.Forms.Label lblVersion;
}
