namespace ASCOM.Ixsalin
{
    partial class SetupDialogForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.labelDriverVersion = new System.Windows.Forms.Label();
            this.labelDriverVersionString = new System.Windows.Forms.Label();
            this.panelSelectDialog = new System.Windows.Forms.Panel();
            this.chkHighPriority = new System.Windows.Forms.CheckBox();
            this.cmboCameraType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panelConnectedDialog = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.labelCameraName = new System.Windows.Forms.Label();
            this.checkBoxPreviewMode = new System.Windows.Forms.CheckBox();
            this.numericUpDownSetCCDTemperature = new System.Windows.Forms.NumericUpDown();
            this.labelCoolerPower = new System.Windows.Forms.Label();
            this.lblCoolerPower = new System.Windows.Forms.Label();
            this.chkCoolerOn = new System.Windows.Forms.CheckBox();
            this.labelCCDTemperature = new System.Windows.Forms.Label();
            this.lblCCDTemp = new System.Windows.Forms.Label();
            this.cmdClose = new System.Windows.Forms.Button();
            this.picASCOM = new System.Windows.Forms.PictureBox();
            this.panelBayerOffsets = new System.Windows.Forms.Panel();
            this.numericUpDownBayerOffsetY = new System.Windows.Forms.NumericUpDown();
            this.labelBayerOffsetY = new System.Windows.Forms.Label();
            this.numericUpDownBayerOffsetX = new System.Windows.Forms.NumericUpDown();
            this.labelBayerOffsetX = new System.Windows.Forms.Label();
            this.checkBoxColourCamera = new System.Windows.Forms.CheckBox();
            this.checkBoxTraceOn = new System.Windows.Forms.CheckBox();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.checkBoxCorrectColumns = new System.Windows.Forms.CheckBox();
            this.gainUpDown = new System.Windows.Forms.NumericUpDown();
            this.gainLabel = new System.Windows.Forms.Label();
            this.offsetUpDown = new System.Windows.Forms.NumericUpDown();
            this.offsetLabel = new System.Windows.Forms.Label();
            this.presetLabel = new System.Windows.Forms.Label();
            this.presetCombo = new System.Windows.Forms.ComboBox();
            this.padDataCheckBox = new System.Windows.Forms.CheckBox();
            this.evenIlluminationCheckBox = new System.Windows.Forms.CheckBox();
            this.panelSelectDialog.SuspendLayout();
            this.panelConnectedDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSetCCDTemperature)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picASCOM)).BeginInit();
            this.panelBayerOffsets.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBayerOffsetY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBayerOffsetX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gainUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.offsetUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.Enabled = false;
            this.cmdOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdOK.Location = new System.Drawing.Point(62, 402);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(59, 21);
            this.cmdOK.TabIndex = 0;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdCancel.Location = new System.Drawing.Point(127, 402);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(59, 21);
            this.cmdCancel.TabIndex = 1;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // labelDriverVersion
            // 
            this.labelDriverVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelDriverVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelDriverVersion.Location = new System.Drawing.Point(2, 343);
            this.labelDriverVersion.Name = "labelDriverVersion";
            this.labelDriverVersion.Size = new System.Drawing.Size(78, 18);
            this.labelDriverVersion.TabIndex = 6;
            this.labelDriverVersion.Text = "Driver Version:";
            // 
            // labelDriverVersionString
            // 
            this.labelDriverVersionString.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelDriverVersionString.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelDriverVersionString.Location = new System.Drawing.Point(80, 343);
            this.labelDriverVersionString.Name = "labelDriverVersionString";
            this.labelDriverVersionString.Size = new System.Drawing.Size(109, 18);
            this.labelDriverVersionString.TabIndex = 7;
            // 
            // panelSelectDialog
            // 
            this.panelSelectDialog.Controls.Add(this.chkHighPriority);
            this.panelSelectDialog.Controls.Add(this.cmboCameraType);
            this.panelSelectDialog.Controls.Add(this.label2);
            this.panelSelectDialog.Location = new System.Drawing.Point(0, 0);
            this.panelSelectDialog.Name = "panelSelectDialog";
            this.panelSelectDialog.Size = new System.Drawing.Size(192, 79);
            this.panelSelectDialog.TabIndex = 8;
            // 
            // chkHighPriority
            // 
            this.chkHighPriority.AutoSize = true;
            this.chkHighPriority.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkHighPriority.Location = new System.Drawing.Point(10, 58);
            this.chkHighPriority.Name = "chkHighPriority";
            this.chkHighPriority.Size = new System.Drawing.Size(149, 17);
            this.chkHighPriority.TabIndex = 8;
            this.chkHighPriority.Text = "High Priority data transfers";
            this.chkHighPriority.UseVisualStyleBackColor = true;
            // 
            // cmboCameraType
            // 
            this.cmboCameraType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboCameraType.FormattingEnabled = true;
            this.cmboCameraType.Location = new System.Drawing.Point(10, 27);
            this.cmboCameraType.Name = "cmboCameraType";
            this.cmboCameraType.Size = new System.Drawing.Size(172, 21);
            this.cmboCameraType.TabIndex = 7;
            this.cmboCameraType.SelectedIndexChanged += new System.EventHandler(this.cmboCameraType_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(10, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(123, 18);
            this.label2.TabIndex = 6;
            this.label2.Text = "Select your camera.";
            // 
            // panelConnectedDialog
            // 
            this.panelConnectedDialog.Controls.Add(this.label1);
            this.panelConnectedDialog.Controls.Add(this.labelCameraName);
            this.panelConnectedDialog.Controls.Add(this.checkBoxPreviewMode);
            this.panelConnectedDialog.Controls.Add(this.numericUpDownSetCCDTemperature);
            this.panelConnectedDialog.Controls.Add(this.labelCoolerPower);
            this.panelConnectedDialog.Controls.Add(this.lblCoolerPower);
            this.panelConnectedDialog.Controls.Add(this.chkCoolerOn);
            this.panelConnectedDialog.Controls.Add(this.labelCCDTemperature);
            this.panelConnectedDialog.Controls.Add(this.lblCCDTemp);
            this.panelConnectedDialog.Location = new System.Drawing.Point(208, 0);
            this.panelConnectedDialog.Name = "panelConnectedDialog";
            this.panelConnectedDialog.Size = new System.Drawing.Size(192, 125);
            this.panelConnectedDialog.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(84, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 41;
            this.label1.Text = "Setpoint";
            // 
            // labelCameraName
            // 
            this.labelCameraName.AutoSize = true;
            this.labelCameraName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelCameraName.Location = new System.Drawing.Point(7, 6);
            this.labelCameraName.Name = "labelCameraName";
            this.labelCameraName.Size = new System.Drawing.Size(93, 13);
            this.labelCameraName.TabIndex = 40;
            this.labelCameraName.Text = "labelCameraName";
            // 
            // checkBoxPreviewMode
            // 
            this.checkBoxPreviewMode.AutoSize = true;
            this.checkBoxPreviewMode.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxPreviewMode.Location = new System.Drawing.Point(10, 105);
            this.checkBoxPreviewMode.Name = "checkBoxPreviewMode";
            this.checkBoxPreviewMode.Size = new System.Drawing.Size(94, 17);
            this.checkBoxPreviewMode.TabIndex = 38;
            this.checkBoxPreviewMode.Text = "Preview Mode";
            this.checkBoxPreviewMode.UseVisualStyleBackColor = true;
            this.checkBoxPreviewMode.CheckedChanged += new System.EventHandler(this.checkBoxPreviewMode_CheckedChanged);
            // 
            // numericUpDownSetCCDTemperature
            // 
            this.numericUpDownSetCCDTemperature.Location = new System.Drawing.Point(136, 28);
            this.numericUpDownSetCCDTemperature.Maximum = new decimal(new int[] {
            40,
            0,
            0,
            0});
            this.numericUpDownSetCCDTemperature.Minimum = new decimal(new int[] {
            40,
            0,
            0,
            -2147483648});
            this.numericUpDownSetCCDTemperature.Name = "numericUpDownSetCCDTemperature";
            this.numericUpDownSetCCDTemperature.Size = new System.Drawing.Size(44, 20);
            this.numericUpDownSetCCDTemperature.TabIndex = 37;
            this.numericUpDownSetCCDTemperature.ValueChanged += new System.EventHandler(this.numericUpDownSetCCDTemperature_ValueChanged);
            // 
            // labelCoolerPower
            // 
            this.labelCoolerPower.AutoSize = true;
            this.labelCoolerPower.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelCoolerPower.Location = new System.Drawing.Point(60, 58);
            this.labelCoolerPower.Name = "labelCoolerPower";
            this.labelCoolerPower.Size = new System.Drawing.Size(70, 13);
            this.labelCoolerPower.TabIndex = 36;
            this.labelCoolerPower.Text = "Cooler Power";
            // 
            // lblCoolerPower
            // 
            this.lblCoolerPower.BackColor = System.Drawing.SystemColors.Info;
            this.lblCoolerPower.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCoolerPower.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblCoolerPower.Location = new System.Drawing.Point(136, 57);
            this.lblCoolerPower.Name = "lblCoolerPower";
            this.lblCoolerPower.Size = new System.Drawing.Size(44, 17);
            this.lblCoolerPower.TabIndex = 35;
            // 
            // chkCoolerOn
            // 
            this.chkCoolerOn.AutoSize = true;
            this.chkCoolerOn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkCoolerOn.Location = new System.Drawing.Point(10, 29);
            this.chkCoolerOn.Name = "chkCoolerOn";
            this.chkCoolerOn.Size = new System.Drawing.Size(73, 17);
            this.chkCoolerOn.TabIndex = 34;
            this.chkCoolerOn.Text = "Cooler On";
            this.chkCoolerOn.UseVisualStyleBackColor = true;
            this.chkCoolerOn.CheckedChanged += new System.EventHandler(this.chkCoolerOn_CheckedChanged);
            // 
            // labelCCDTemperature
            // 
            this.labelCCDTemperature.AutoSize = true;
            this.labelCCDTemperature.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelCCDTemperature.Location = new System.Drawing.Point(38, 79);
            this.labelCCDTemperature.Name = "labelCCDTemperature";
            this.labelCCDTemperature.Size = new System.Drawing.Size(92, 13);
            this.labelCCDTemperature.TabIndex = 31;
            this.labelCCDTemperature.Text = "CCD Temperature";
            // 
            // lblCCDTemp
            // 
            this.lblCCDTemp.BackColor = System.Drawing.SystemColors.Info;
            this.lblCCDTemp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCCDTemp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblCCDTemp.Location = new System.Drawing.Point(136, 78);
            this.lblCCDTemp.Name = "lblCCDTemp";
            this.lblCCDTemp.Size = new System.Drawing.Size(44, 17);
            this.lblCCDTemp.TabIndex = 30;
            // 
            // cmdClose
            // 
            this.cmdClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdClose.Location = new System.Drawing.Point(100, 402);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(59, 21);
            this.cmdClose.TabIndex = 10;
            this.cmdClose.Text = "Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // picASCOM
            // 
            this.picASCOM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.picASCOM.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picASCOM.Image = global::ASCOM.Ixsalin.Properties.Resources.ASCOM;
            this.picASCOM.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picASCOM.Location = new System.Drawing.Point(5, 367);
            this.picASCOM.Name = "picASCOM";
            this.picASCOM.Size = new System.Drawing.Size(48, 56);
            this.picASCOM.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picASCOM.TabIndex = 3;
            this.picASCOM.TabStop = false;
            this.picASCOM.Click += new System.EventHandler(this.BrowseToAscom);
            this.picASCOM.DoubleClick += new System.EventHandler(this.BrowseToAscom);
            // 
            // panelBayerOffsets
            // 
            this.panelBayerOffsets.Controls.Add(this.numericUpDownBayerOffsetY);
            this.panelBayerOffsets.Controls.Add(this.labelBayerOffsetY);
            this.panelBayerOffsets.Controls.Add(this.numericUpDownBayerOffsetX);
            this.panelBayerOffsets.Controls.Add(this.labelBayerOffsetX);
            this.panelBayerOffsets.Location = new System.Drawing.Point(5, 266);
            this.panelBayerOffsets.Name = "panelBayerOffsets";
            this.panelBayerOffsets.Size = new System.Drawing.Size(192, 61);
            this.panelBayerOffsets.TabIndex = 11;
            // 
            // numericUpDownBayerOffsetY
            // 
            this.numericUpDownBayerOffsetY.Location = new System.Drawing.Point(86, 33);
            this.numericUpDownBayerOffsetY.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownBayerOffsetY.Name = "numericUpDownBayerOffsetY";
            this.numericUpDownBayerOffsetY.Size = new System.Drawing.Size(35, 20);
            this.numericUpDownBayerOffsetY.TabIndex = 3;
            // 
            // labelBayerOffsetY
            // 
            this.labelBayerOffsetY.AutoSize = true;
            this.labelBayerOffsetY.Location = new System.Drawing.Point(5, 35);
            this.labelBayerOffsetY.Name = "labelBayerOffsetY";
            this.labelBayerOffsetY.Size = new System.Drawing.Size(75, 13);
            this.labelBayerOffsetY.TabIndex = 2;
            this.labelBayerOffsetY.Text = "Bayer Offset Y";
            // 
            // numericUpDownBayerOffsetX
            // 
            this.numericUpDownBayerOffsetX.Location = new System.Drawing.Point(86, 8);
            this.numericUpDownBayerOffsetX.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownBayerOffsetX.Name = "numericUpDownBayerOffsetX";
            this.numericUpDownBayerOffsetX.Size = new System.Drawing.Size(35, 20);
            this.numericUpDownBayerOffsetX.TabIndex = 1;
            // 
            // labelBayerOffsetX
            // 
            this.labelBayerOffsetX.AutoSize = true;
            this.labelBayerOffsetX.Location = new System.Drawing.Point(5, 10);
            this.labelBayerOffsetX.Name = "labelBayerOffsetX";
            this.labelBayerOffsetX.Size = new System.Drawing.Size(75, 13);
            this.labelBayerOffsetX.TabIndex = 0;
            this.labelBayerOffsetX.Text = "Bayer Offset X";
            // 
            // checkBoxColourCamera
            // 
            this.checkBoxColourCamera.AutoSize = true;
            this.checkBoxColourCamera.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxColourCamera.Location = new System.Drawing.Point(10, 81);
            this.checkBoxColourCamera.Name = "checkBoxColourCamera";
            this.checkBoxColourCamera.Size = new System.Drawing.Size(95, 17);
            this.checkBoxColourCamera.TabIndex = 10;
            this.checkBoxColourCamera.Text = "Colour Camera";
            this.checkBoxColourCamera.UseVisualStyleBackColor = true;
            this.checkBoxColourCamera.CheckedChanged += new System.EventHandler(this.checkBoxColourCamera_CheckedChanged);
            // 
            // checkBoxTraceOn
            // 
            this.checkBoxTraceOn.AutoSize = true;
            this.checkBoxTraceOn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxTraceOn.Location = new System.Drawing.Point(59, 379);
            this.checkBoxTraceOn.Name = "checkBoxTraceOn";
            this.checkBoxTraceOn.Size = new System.Drawing.Size(71, 17);
            this.checkBoxTraceOn.TabIndex = 39;
            this.checkBoxTraceOn.Text = "Trace On";
            this.checkBoxTraceOn.UseVisualStyleBackColor = true;
            this.checkBoxTraceOn.CheckedChanged += new System.EventHandler(this.checkBoxTraceOn_CheckedChanged);
            // 
            // buttonHelp
            // 
            this.buttonHelp.Location = new System.Drawing.Point(137, 371);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(52, 25);
            this.buttonHelp.TabIndex = 40;
            this.buttonHelp.Text = "HELP";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // checkBoxCorrectColumns
            // 
            this.checkBoxCorrectColumns.AutoSize = true;
            this.checkBoxCorrectColumns.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxCorrectColumns.Location = new System.Drawing.Point(10, 104);
            this.checkBoxCorrectColumns.Name = "checkBoxCorrectColumns";
            this.checkBoxCorrectColumns.Size = new System.Drawing.Size(147, 17);
            this.checkBoxCorrectColumns.TabIndex = 41;
            this.checkBoxCorrectColumns.Text = "Column Defect Correction";
            this.checkBoxCorrectColumns.UseVisualStyleBackColor = true;
            // 
            // gainUpDown
            // 
            this.gainUpDown.DecimalPlaces = 2;
            this.gainUpDown.Location = new System.Drawing.Point(81, 166);
            this.gainUpDown.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.gainUpDown.Name = "gainUpDown";
            this.gainUpDown.Size = new System.Drawing.Size(78, 20);
            this.gainUpDown.TabIndex = 43;
            // 
            // gainLabel
            // 
            this.gainLabel.AutoSize = true;
            this.gainLabel.Location = new System.Drawing.Point(12, 168);
            this.gainLabel.Name = "gainLabel";
            this.gainLabel.Size = new System.Drawing.Size(29, 13);
            this.gainLabel.TabIndex = 42;
            this.gainLabel.Text = "Gain";
            // 
            // offsetUpDown
            // 
            this.offsetUpDown.Location = new System.Drawing.Point(81, 190);
            this.offsetUpDown.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.offsetUpDown.Name = "offsetUpDown";
            this.offsetUpDown.Size = new System.Drawing.Size(78, 20);
            this.offsetUpDown.TabIndex = 45;
            // 
            // offsetLabel
            // 
            this.offsetLabel.AutoSize = true;
            this.offsetLabel.Location = new System.Drawing.Point(12, 192);
            this.offsetLabel.Name = "offsetLabel";
            this.offsetLabel.Size = new System.Drawing.Size(35, 13);
            this.offsetLabel.TabIndex = 44;
            this.offsetLabel.Text = "Offset";
            // 
            // presetLabel
            // 
            this.presetLabel.AutoSize = true;
            this.presetLabel.Location = new System.Drawing.Point(12, 145);
            this.presetLabel.Name = "presetLabel";
            this.presetLabel.Size = new System.Drawing.Size(37, 13);
            this.presetLabel.TabIndex = 46;
            this.presetLabel.Text = "Preset";
            // 
            // presetCombo
            // 
            this.presetCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.presetCombo.FormattingEnabled = true;
            this.presetCombo.Location = new System.Drawing.Point(81, 139);
            this.presetCombo.Name = "presetCombo";
            this.presetCombo.Size = new System.Drawing.Size(78, 21);
            this.presetCombo.TabIndex = 47;
            // 
            // padDataCheckBox
            // 
            this.padDataCheckBox.AutoSize = true;
            this.padDataCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.padDataCheckBox.Location = new System.Drawing.Point(15, 216);
            this.padDataCheckBox.Name = "padDataCheckBox";
            this.padDataCheckBox.Size = new System.Drawing.Size(71, 17);
            this.padDataCheckBox.TabIndex = 48;
            this.padDataCheckBox.Text = "Pad Data";
            this.padDataCheckBox.UseVisualStyleBackColor = true;
            // 
            // evenIlluminationCheckBox
            // 
            this.evenIlluminationCheckBox.AutoSize = true;
            this.evenIlluminationCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.evenIlluminationCheckBox.Location = new System.Drawing.Point(15, 239);
            this.evenIlluminationCheckBox.Name = "evenIlluminationCheckBox";
            this.evenIlluminationCheckBox.Size = new System.Drawing.Size(106, 17);
            this.evenIlluminationCheckBox.TabIndex = 49;
            this.evenIlluminationCheckBox.Text = "Even Illumination";
            this.evenIlluminationCheckBox.UseVisualStyleBackColor = true;
            // 
            // SetupDialogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(412, 435);
            this.Controls.Add(this.evenIlluminationCheckBox);
            this.Controls.Add(this.padDataCheckBox);
            this.Controls.Add(this.presetCombo);
            this.Controls.Add(this.presetLabel);
            this.Controls.Add(this.offsetUpDown);
            this.Controls.Add(this.offsetLabel);
            this.Controls.Add(this.gainUpDown);
            this.Controls.Add(this.checkBoxCorrectColumns);
            this.Controls.Add(this.gainLabel);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.checkBoxTraceOn);
            this.Controls.Add(this.checkBoxColourCamera);
            this.Controls.Add(this.panelBayerOffsets);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.panelConnectedDialog);
            this.Controls.Add(this.panelSelectDialog);
            this.Controls.Add(this.labelDriverVersionString);
            this.Controls.Add(this.labelDriverVersion);
            this.Controls.Add(this.picASCOM);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupDialogForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ixsalin Camera Setup";
            this.Load += new System.EventHandler(this.SetupDialogForm_Load);
            this.panelSelectDialog.ResumeLayout(false);
            this.panelSelectDialog.PerformLayout();
            this.panelConnectedDialog.ResumeLayout(false);
            this.panelConnectedDialog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSetCCDTemperature)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picASCOM)).EndInit();
            this.panelBayerOffsets.ResumeLayout(false);
            this.panelBayerOffsets.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBayerOffsetY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBayerOffsetX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gainUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.offsetUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.PictureBox picASCOM;
        private System.Windows.Forms.Label labelDriverVersion;
        private System.Windows.Forms.Label labelDriverVersionString;
        private System.Windows.Forms.Panel panelSelectDialog;
        private System.Windows.Forms.CheckBox chkHighPriority;
        private System.Windows.Forms.ComboBox cmboCameraType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panelConnectedDialog;
        private System.Windows.Forms.NumericUpDown numericUpDownSetCCDTemperature;
        private System.Windows.Forms.Label labelCoolerPower;
        private System.Windows.Forms.Label lblCoolerPower;
        private System.Windows.Forms.CheckBox chkCoolerOn;
        private System.Windows.Forms.Label labelCCDTemperature;
        private System.Windows.Forms.Label lblCCDTemp;
        private System.Windows.Forms.CheckBox checkBoxPreviewMode;
        private System.Windows.Forms.Label labelCameraName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.Panel panelBayerOffsets;
        private System.Windows.Forms.NumericUpDown numericUpDownBayerOffsetY;
        private System.Windows.Forms.Label labelBayerOffsetY;
        private System.Windows.Forms.NumericUpDown numericUpDownBayerOffsetX;
        private System.Windows.Forms.Label labelBayerOffsetX;
        private System.Windows.Forms.CheckBox checkBoxColourCamera;
        private System.Windows.Forms.CheckBox checkBoxTraceOn;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.CheckBox checkBoxCorrectColumns;
        private System.Windows.Forms.NumericUpDown gainUpDown;
        private System.Windows.Forms.Label gainLabel;
        private System.Windows.Forms.NumericUpDown offsetUpDown;
        private System.Windows.Forms.Label offsetLabel;
        private System.Windows.Forms.Label presetLabel;
        private System.Windows.Forms.ComboBox presetCombo;
        private System.Windows.Forms.CheckBox padDataCheckBox;
        private System.Windows.Forms.CheckBox evenIlluminationCheckBox;
    }
}
