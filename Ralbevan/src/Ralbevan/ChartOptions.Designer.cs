using Support;

namespace Ralbevan
{
    partial class ChartOptions
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.labelChartTitle = new System.Windows.Forms.Label();
            this.buttonReset = new System.Windows.Forms.Button();
            this.labelCursorColourSlider = new System.Windows.Forms.Label();
            this.labelCursorColour = new System.Windows.Forms.Label();
            this.buttonCursorColour = new System.Windows.Forms.Button();
            this.groupBoxDataPointMarkers = new System.Windows.Forms.GroupBox();
            this.comboBoxMarkerSize = new System.Windows.Forms.ComboBox();
            this.labelBackgroundColourSlider = new System.Windows.Forms.Label();
            this.labelBackgroundColour = new System.Windows.Forms.Label();
            this.buttonBackgroundColour = new System.Windows.Forms.Button();
            this.labelAxisTextColourSlider = new System.Windows.Forms.Label();
            this.labelAxisTextColour = new System.Windows.Forms.Label();
            this.buttonAxisTextColour = new System.Windows.Forms.Button();
            this.labelZeroLineColourSlider = new System.Windows.Forms.Label();
            this.labelZeroLineColour = new System.Windows.Forms.Label();
            this.buttonZeroLineColour = new System.Windows.Forms.Button();
            this.labelGridColourSlider = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelGridColour = new System.Windows.Forms.Label();
            this.buttonAccept = new System.Windows.Forms.Button();
            this.buttonGridColour = new System.Windows.Forms.Button();
            this.groupBoxYaxis = new System.Windows.Forms.GroupBox();
            this.comboBoxYAxisScale = new System.Windows.Forms.ComboBox();
            this.labelTitleColourSlider = new System.Windows.Forms.Label();
            this.groupBoxUnits = new System.Windows.Forms.GroupBox();
            this.radioButtonTenths = new System.Windows.Forms.RadioButton();
            this.radioButtonHours = new System.Windows.Forms.RadioButton();
            this.labelTitleColour = new System.Windows.Forms.Label();
            this.groupBoxEasyOrHard = new System.Windows.Forms.GroupBox();
            this.radioButtonGross = new System.Windows.Forms.RadioButton();
            this.radioButtonShape = new System.Windows.Forms.RadioButton();
            this.radioButtonNet = new System.Windows.Forms.RadioButton();
            this.radioButtonIncidence = new System.Windows.Forms.RadioButton();
            this.buttonTitleColour = new System.Windows.Forms.Button();
            this.labelLineColourSlider = new System.Windows.Forms.Label();
            this.labelLineColour = new System.Windows.Forms.Label();
            this.buttonLineColour = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxChart = new System.Windows.Forms.GroupBox();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.groupBoxSettings.SuspendLayout();
            this.groupBoxDataPointMarkers.SuspendLayout();
            this.groupBoxYaxis.SuspendLayout();
            this.groupBoxUnits.SuspendLayout();
            this.groupBoxEasyOrHard.SuspendLayout();
            this.groupBoxChart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxSettings
            // 
            this.groupBoxSettings.Controls.Add(this.textBoxTitle);
            this.groupBoxSettings.Controls.Add(this.labelChartTitle);
            this.groupBoxSettings.Controls.Add(this.buttonReset);
            this.groupBoxSettings.Controls.Add(this.labelCursorColourSlider);
            this.groupBoxSettings.Controls.Add(this.labelCursorColour);
            this.groupBoxSettings.Controls.Add(this.buttonCursorColour);
            this.groupBoxSettings.Controls.Add(this.groupBoxDataPointMarkers);
            this.groupBoxSettings.Controls.Add(this.labelBackgroundColourSlider);
            this.groupBoxSettings.Controls.Add(this.labelBackgroundColour);
            this.groupBoxSettings.Controls.Add(this.buttonBackgroundColour);
            this.groupBoxSettings.Controls.Add(this.labelAxisTextColourSlider);
            this.groupBoxSettings.Controls.Add(this.labelAxisTextColour);
            this.groupBoxSettings.Controls.Add(this.buttonAxisTextColour);
            this.groupBoxSettings.Controls.Add(this.labelZeroLineColourSlider);
            this.groupBoxSettings.Controls.Add(this.labelZeroLineColour);
            this.groupBoxSettings.Controls.Add(this.buttonZeroLineColour);
            this.groupBoxSettings.Controls.Add(this.labelGridColourSlider);
            this.groupBoxSettings.Controls.Add(this.buttonCancel);
            this.groupBoxSettings.Controls.Add(this.labelGridColour);
            this.groupBoxSettings.Controls.Add(this.buttonAccept);
            this.groupBoxSettings.Controls.Add(this.buttonGridColour);
            this.groupBoxSettings.Controls.Add(this.groupBoxYaxis);
            this.groupBoxSettings.Controls.Add(this.labelTitleColourSlider);
            this.groupBoxSettings.Controls.Add(this.groupBoxUnits);
            this.groupBoxSettings.Controls.Add(this.labelTitleColour);
            this.groupBoxSettings.Controls.Add(this.groupBoxEasyOrHard);
            this.groupBoxSettings.Controls.Add(this.buttonTitleColour);
            this.groupBoxSettings.Controls.Add(this.labelLineColourSlider);
            this.groupBoxSettings.Controls.Add(this.labelLineColour);
            this.groupBoxSettings.Controls.Add(this.buttonLineColour);
            this.groupBoxSettings.Location = new System.Drawing.Point(15, 232);
            this.groupBoxSettings.Name = EmbeddedStrings.ReadPackedString(131549);
            this.groupBoxSettings.Size = new System.Drawing.Size(647, 262);
            this.groupBoxSettings.TabIndex = 6;
            this.groupBoxSettings.TabStop = false;
            this.groupBoxSettings.Text = EmbeddedStrings.ReadPackedString(129873);
            // 
            // textBoxTitle
            // 
            this.textBoxTitle.Location = new System.Drawing.Point(432, 107);
            this.textBoxTitle.Name = EmbeddedStrings.ReadPackedString(131570);
            this.textBoxTitle.Size = new System.Drawing.Size(197, 20);
            this.textBoxTitle.TabIndex = 57;
            this.textBoxTitle.TextChanged += new System.EventHandler(this.textBoxTitle_TextChanged);
            // 
            // labelChartTitle
            // 
            this.labelChartTitle.AutoSize = true;
            this.labelChartTitle.Location = new System.Drawing.Point(357, 108);
            this.labelChartTitle.Name = EmbeddedStrings.ReadPackedString(131597);
            this.labelChartTitle.Size = new System.Drawing.Size(55, 13);
            this.labelChartTitle.TabIndex = 56;
            this.labelChartTitle.Text = EmbeddedStrings.ReadPackedString(131459);
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(351, 150);
            this.buttonReset.Name = EmbeddedStrings.ReadPackedString(131624);
            this.buttonReset.Size = new System.Drawing.Size(278, 23);
            this.buttonReset.TabIndex = 55;
            this.buttonReset.Text = EmbeddedStrings.ReadPackedString(131661);
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // labelCursorColourSlider
            // 
            this.labelCursorColourSlider.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelCursorColourSlider.Location = new System.Drawing.Point(216, 220);
            this.labelCursorColourSlider.Name = EmbeddedStrings.ReadPackedString(131710);
            this.labelCursorColourSlider.Size = new System.Drawing.Size(22, 25);
            this.labelCursorColourSlider.TabIndex = 54;
            // 
            // labelCursorColour
            // 
            this.labelCursorColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelCursorColour.Location = new System.Drawing.Point(181, 220);
            this.labelCursorColour.Name = EmbeddedStrings.ReadPackedString(131751);
            this.labelCursorColour.Size = new System.Drawing.Size(35, 25);
            this.labelCursorColour.TabIndex = 53;
            this.labelCursorColour.Text = EmbeddedStrings.ReadPackedString(117526);
            this.labelCursorColour.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonCursorColour
            // 
            this.buttonCursorColour.Location = new System.Drawing.Point(31, 220);
            this.buttonCursorColour.Name = EmbeddedStrings.ReadPackedString(131782);
            this.buttonCursorColour.Size = new System.Drawing.Size(149, 25);
            this.buttonCursorColour.TabIndex = 52;
            this.buttonCursorColour.Text = EmbeddedStrings.ReadPackedString(131369);
            this.buttonCursorColour.UseVisualStyleBackColor = true;
            this.buttonCursorColour.Click += new System.EventHandler(this.buttonCursorColour_Click);
            // 
            // groupBoxDataPointMarkers
            // 
            this.groupBoxDataPointMarkers.Controls.Add(this.comboBoxMarkerSize);
            this.groupBoxDataPointMarkers.Location = new System.Drawing.Point(351, 26);
            this.groupBoxDataPointMarkers.Name = EmbeddedStrings.ReadPackedString(131813);
            this.groupBoxDataPointMarkers.Size = new System.Drawing.Size(87, 75);
            this.groupBoxDataPointMarkers.TabIndex = 51;
            this.groupBoxDataPointMarkers.TabStop = false;
            this.groupBoxDataPointMarkers.Text = EmbeddedStrings.ReadPackedString(129943);
            // 
            // comboBoxMarkerSize
            // 
            this.comboBoxMarkerSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMarkerSize.FormattingEnabled = true;
            this.comboBoxMarkerSize.Items.AddRange(new object[] {
            EmbeddedStrings.ReadPackedString(36481),
            EmbeddedStrings.ReadPackedString(407),
            EmbeddedStrings.ReadPackedString(413),
            EmbeddedStrings.ReadPackedString(530),
            EmbeddedStrings.ReadPackedString(78759),
            EmbeddedStrings.ReadPackedString(79227)});
            this.comboBoxMarkerSize.Location = new System.Drawing.Point(6, 18);
            this.comboBoxMarkerSize.Name = EmbeddedStrings.ReadPackedString(131832);
            this.comboBoxMarkerSize.Size = new System.Drawing.Size(67, 21);
            this.comboBoxMarkerSize.TabIndex = 36;
            this.comboBoxMarkerSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxMarkerSize_SelectedIndexChanged);
            // 
            // labelBackgroundColourSlider
            // 
            this.labelBackgroundColourSlider.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelBackgroundColourSlider.Location = new System.Drawing.Point(216, 185);
            this.labelBackgroundColourSlider.Name = EmbeddedStrings.ReadPackedString(131859);
            this.labelBackgroundColourSlider.Size = new System.Drawing.Size(22, 25);
            this.labelBackgroundColourSlider.TabIndex = 50;
            // 
            // labelBackgroundColour
            // 
            this.labelBackgroundColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelBackgroundColour.Location = new System.Drawing.Point(181, 185);
            this.labelBackgroundColour.Name = EmbeddedStrings.ReadPackedString(131908);
            this.labelBackgroundColour.Size = new System.Drawing.Size(35, 25);
            this.labelBackgroundColour.TabIndex = 49;
            this.labelBackgroundColour.Text = EmbeddedStrings.ReadPackedString(117526);
            this.labelBackgroundColour.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonBackgroundColour
            // 
            this.buttonBackgroundColour.Location = new System.Drawing.Point(31, 185);
            this.buttonBackgroundColour.Name = EmbeddedStrings.ReadPackedString(131947);
            this.buttonBackgroundColour.Size = new System.Drawing.Size(149, 25);
            this.buttonBackgroundColour.TabIndex = 48;
            this.buttonBackgroundColour.Text = EmbeddedStrings.ReadPackedString(130041);
            this.buttonBackgroundColour.UseVisualStyleBackColor = true;
            this.buttonBackgroundColour.Click += new System.EventHandler(this.buttonBackgroundColour_Click);
            // 
            // labelAxisTextColourSlider
            // 
            this.labelAxisTextColourSlider.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelAxisTextColourSlider.Location = new System.Drawing.Point(216, 154);
            this.labelAxisTextColourSlider.Name = EmbeddedStrings.ReadPackedString(131986);
            this.labelAxisTextColourSlider.Size = new System.Drawing.Size(22, 25);
            this.labelAxisTextColourSlider.TabIndex = 47;
            // 
            // labelAxisTextColour
            // 
            this.labelAxisTextColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelAxisTextColour.Location = new System.Drawing.Point(181, 154);
            this.labelAxisTextColour.Name = EmbeddedStrings.ReadPackedString(132031);
            this.labelAxisTextColour.Size = new System.Drawing.Size(35, 25);
            this.labelAxisTextColour.TabIndex = 46;
            this.labelAxisTextColour.Text = EmbeddedStrings.ReadPackedString(117526);
            this.labelAxisTextColour.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonAxisTextColour
            // 
            this.buttonAxisTextColour.Location = new System.Drawing.Point(31, 154);
            this.buttonAxisTextColour.Name = EmbeddedStrings.ReadPackedString(132066);
            this.buttonAxisTextColour.Size = new System.Drawing.Size(149, 25);
            this.buttonAxisTextColour.TabIndex = 45;
            this.buttonAxisTextColour.Text = EmbeddedStrings.ReadPackedString(130147);
            this.buttonAxisTextColour.UseVisualStyleBackColor = true;
            this.buttonAxisTextColour.Click += new System.EventHandler(this.buttonAxisTextColour_Click);
            // 
            // labelZeroLineColourSlider
            // 
            this.labelZeroLineColourSlider.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelZeroLineColourSlider.Location = new System.Drawing.Point(216, 123);
            this.labelZeroLineColourSlider.Name = EmbeddedStrings.ReadPackedString(132101);
            this.labelZeroLineColourSlider.Size = new System.Drawing.Size(22, 25);
            this.labelZeroLineColourSlider.TabIndex = 44;
            // 
            // labelZeroLineColour
            // 
            this.labelZeroLineColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelZeroLineColour.Location = new System.Drawing.Point(181, 123);
            this.labelZeroLineColour.Name = EmbeddedStrings.ReadPackedString(132146);
            this.labelZeroLineColour.Size = new System.Drawing.Size(35, 25);
            this.labelZeroLineColour.TabIndex = 43;
            this.labelZeroLineColour.Text = EmbeddedStrings.ReadPackedString(132181);
            this.labelZeroLineColour.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonZeroLineColour
            // 
            this.buttonZeroLineColour.Location = new System.Drawing.Point(31, 123);
            this.buttonZeroLineColour.Name = EmbeddedStrings.ReadPackedString(132194);
            this.buttonZeroLineColour.Size = new System.Drawing.Size(149, 25);
            this.buttonZeroLineColour.TabIndex = 42;
            this.buttonZeroLineColour.Text = EmbeddedStrings.ReadPackedString(130251);
            this.buttonZeroLineColour.UseVisualStyleBackColor = true;
            this.buttonZeroLineColour.Click += new System.EventHandler(this.buttonZeroLineColour_Click);
            // 
            // labelGridColourSlider
            // 
            this.labelGridColourSlider.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelGridColourSlider.Location = new System.Drawing.Point(216, 90);
            this.labelGridColourSlider.Name = EmbeddedStrings.ReadPackedString(132229);
            this.labelGridColourSlider.Size = new System.Drawing.Size(22, 25);
            this.labelGridColourSlider.TabIndex = 41;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(516, 210);
            this.buttonCancel.Name = EmbeddedStrings.ReadPackedString(1292);
            this.buttonCancel.Size = new System.Drawing.Size(113, 35);
            this.buttonCancel.TabIndex = 11;
            this.buttonCancel.Text = EmbeddedStrings.ReadPackedString(1311);
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelGridColour
            // 
            this.labelGridColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelGridColour.Location = new System.Drawing.Point(181, 90);
            this.labelGridColour.Name = EmbeddedStrings.ReadPackedString(132266);
            this.labelGridColour.Size = new System.Drawing.Size(35, 25);
            this.labelGridColour.TabIndex = 40;
            this.labelGridColour.Text = EmbeddedStrings.ReadPackedString(132181);
            this.labelGridColour.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonAccept
            // 
            this.buttonAccept.Location = new System.Drawing.Point(383, 210);
            this.buttonAccept.Name = EmbeddedStrings.ReadPackedString(17690);
            this.buttonAccept.Size = new System.Drawing.Size(113, 35);
            this.buttonAccept.TabIndex = 10;
            this.buttonAccept.Text = EmbeddedStrings.ReadPackedString(9817);
            this.buttonAccept.UseVisualStyleBackColor = true;
            this.buttonAccept.Click += new System.EventHandler(this.buttonAccept_Click);
            // 
            // buttonGridColour
            // 
            this.buttonGridColour.Location = new System.Drawing.Point(31, 90);
            this.buttonGridColour.Name = EmbeddedStrings.ReadPackedString(132293);
            this.buttonGridColour.Size = new System.Drawing.Size(149, 25);
            this.buttonGridColour.TabIndex = 39;
            this.buttonGridColour.Text = EmbeddedStrings.ReadPackedString(130449);
            this.buttonGridColour.UseVisualStyleBackColor = true;
            this.buttonGridColour.Click += new System.EventHandler(this.buttonGridColour_Click);
            // 
            // groupBoxYaxis
            // 
            this.groupBoxYaxis.Controls.Add(this.comboBoxYAxisScale);
            this.groupBoxYaxis.Location = new System.Drawing.Point(542, 26);
            this.groupBoxYaxis.Name = EmbeddedStrings.ReadPackedString(70191);
            this.groupBoxYaxis.Size = new System.Drawing.Size(87, 75);
            this.groupBoxYaxis.TabIndex = 38;
            this.groupBoxYaxis.TabStop = false;
            this.groupBoxYaxis.Text = EmbeddedStrings.ReadPackedString(49492);
            // 
            // comboBoxYAxisScale
            // 
            this.comboBoxYAxisScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxYAxisScale.FormattingEnabled = true;
            this.comboBoxYAxisScale.Items.AddRange(new object[] {
            EmbeddedStrings.ReadPackedString(70305),
            EmbeddedStrings.ReadPackedString(70326),
            EmbeddedStrings.ReadPackedString(70335),
            EmbeddedStrings.ReadPackedString(70344),
            EmbeddedStrings.ReadPackedString(54101),
            EmbeddedStrings.ReadPackedString(70353),
            EmbeddedStrings.ReadPackedString(70362),
            EmbeddedStrings.ReadPackedString(70371),
            EmbeddedStrings.ReadPackedString(70380),
            EmbeddedStrings.ReadPackedString(70389),
            EmbeddedStrings.ReadPackedString(70398),
            EmbeddedStrings.ReadPackedString(70409),
            EmbeddedStrings.ReadPackedString(70420),
            EmbeddedStrings.ReadPackedString(70431),
            EmbeddedStrings.ReadPackedString(70442),
            EmbeddedStrings.ReadPackedString(70453),
            EmbeddedStrings.ReadPackedString(70464),
            EmbeddedStrings.ReadPackedString(70475),
            EmbeddedStrings.ReadPackedString(70486),
            EmbeddedStrings.ReadPackedString(70497),
            EmbeddedStrings.ReadPackedString(70508)});
            this.comboBoxYAxisScale.Location = new System.Drawing.Point(6, 18);
            this.comboBoxYAxisScale.Name = EmbeddedStrings.ReadPackedString(70519);
            this.comboBoxYAxisScale.Size = new System.Drawing.Size(67, 21);
            this.comboBoxYAxisScale.TabIndex = 36;
            this.comboBoxYAxisScale.SelectedIndexChanged += new System.EventHandler(this.comboBoxYAxisScale_SelectedIndexChanged);
            // 
            // labelTitleColourSlider
            // 
            this.labelTitleColourSlider.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelTitleColourSlider.Location = new System.Drawing.Point(216, 57);
            this.labelTitleColourSlider.Name = EmbeddedStrings.ReadPackedString(132320);
            this.labelTitleColourSlider.Size = new System.Drawing.Size(21, 25);
            this.labelTitleColourSlider.TabIndex = 16;
            // 
            // groupBoxUnits
            // 
            this.groupBoxUnits.Controls.Add(this.radioButtonTenths);
            this.groupBoxUnits.Controls.Add(this.radioButtonHours);
            this.groupBoxUnits.Location = new System.Drawing.Point(464, 26);
            this.groupBoxUnits.Name = EmbeddedStrings.ReadPackedString(6217);
            this.groupBoxUnits.Size = new System.Drawing.Size(72, 75);
            this.groupBoxUnits.TabIndex = 34;
            this.groupBoxUnits.TabStop = false;
            this.groupBoxUnits.Text = EmbeddedStrings.ReadPackedString(44555);
            // 
            // radioButtonTenths
            // 
            this.radioButtonTenths.AutoSize = true;
            this.radioButtonTenths.Location = new System.Drawing.Point(7, 46);
            this.radioButtonTenths.Name = EmbeddedStrings.ReadPackedString(70600);
            this.radioButtonTenths.Size = new System.Drawing.Size(61, 17);
            this.radioButtonTenths.TabIndex = 1;
            this.radioButtonTenths.Text = EmbeddedStrings.ReadPackedString(44653);
            this.radioButtonTenths.UseVisualStyleBackColor = true;
            // 
            // radioButtonHours
            // 
            this.radioButtonHours.AutoSize = true;
            this.radioButtonHours.Checked = true;
            this.radioButtonHours.Location = new System.Drawing.Point(7, 22);
            this.radioButtonHours.Name = EmbeddedStrings.ReadPackedString(70627);
            this.radioButtonHours.Size = new System.Drawing.Size(54, 17);
            this.radioButtonHours.TabIndex = 0;
            this.radioButtonHours.TabStop = true;
            this.radioButtonHours.Text = EmbeddedStrings.ReadPackedString(44753);
            this.radioButtonHours.UseVisualStyleBackColor = true;
            // 
            // labelTitleColour
            // 
            this.labelTitleColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelTitleColour.Location = new System.Drawing.Point(180, 57);
            this.labelTitleColour.Name = EmbeddedStrings.ReadPackedString(132359);
            this.labelTitleColour.Size = new System.Drawing.Size(36, 25);
            this.labelTitleColour.TabIndex = 15;
            this.labelTitleColour.Text = EmbeddedStrings.ReadPackedString(117526);
            this.labelTitleColour.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBoxEasyOrHard
            // 
            this.groupBoxEasyOrHard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxEasyOrHard.Controls.Add(this.radioButtonGross);
            this.groupBoxEasyOrHard.Controls.Add(this.radioButtonShape);
            this.groupBoxEasyOrHard.Controls.Add(this.radioButtonNet);
            this.groupBoxEasyOrHard.Controls.Add(this.radioButtonIncidence);
            this.groupBoxEasyOrHard.Location = new System.Drawing.Point(244, 26);
            this.groupBoxEasyOrHard.Name = EmbeddedStrings.ReadPackedString(69960);
            this.groupBoxEasyOrHard.Size = new System.Drawing.Size(101, 106);
            this.groupBoxEasyOrHard.TabIndex = 33;
            this.groupBoxEasyOrHard.TabStop = false;
            this.groupBoxEasyOrHard.Text = EmbeddedStrings.ReadPackedString(12690);
            // 
            // radioButtonGross
            // 
            this.radioButtonGross.AutoSize = true;
            this.radioButtonGross.Location = new System.Drawing.Point(10, 58);
            this.radioButtonGross.Name = EmbeddedStrings.ReadPackedString(69981);
            this.radioButtonGross.Size = new System.Drawing.Size(69, 17);
            this.radioButtonGross.TabIndex = 7;
            this.radioButtonGross.TabStop = true;
            this.radioButtonGross.Text = EmbeddedStrings.ReadPackedString(49294);
            this.radioButtonGross.UseVisualStyleBackColor = true;
            this.radioButtonGross.CheckedChanged += new System.EventHandler(this.radioButtonGross_CheckedChanged);
            // 
            // radioButtonShape
            // 
            this.radioButtonShape.AutoSize = true;
            this.radioButtonShape.Location = new System.Drawing.Point(10, 81);
            this.radioButtonShape.Name = EmbeddedStrings.ReadPackedString(70014);
            this.radioButtonShape.Size = new System.Drawing.Size(36, 17);
            this.radioButtonShape.TabIndex = 6;
            this.radioButtonShape.Text = EmbeddedStrings.ReadPackedString(49394);
            this.radioButtonShape.UseVisualStyleBackColor = true;
            this.radioButtonShape.CheckedChanged += new System.EventHandler(this.radioButtonShape_CheckedChanged);
            // 
            // radioButtonNet
            // 
            this.radioButtonNet.AutoSize = true;
            this.radioButtonNet.Location = new System.Drawing.Point(10, 36);
            this.radioButtonNet.Name = EmbeddedStrings.ReadPackedString(70037);
            this.radioButtonNet.Size = new System.Drawing.Size(66, 17);
            this.radioButtonNet.TabIndex = 5;
            this.radioButtonNet.Text = EmbeddedStrings.ReadPackedString(49184);
            this.radioButtonNet.UseVisualStyleBackColor = true;
            this.radioButtonNet.CheckedChanged += new System.EventHandler(this.radioButtonNet_CheckedChanged);
            // 
            // radioButtonIncidence
            // 
            this.radioButtonIncidence.AutoSize = true;
            this.radioButtonIncidence.Checked = true;
            this.radioButtonIncidence.Location = new System.Drawing.Point(10, 14);
            this.radioButtonIncidence.Name = EmbeddedStrings.ReadPackedString(70070);
            this.radioButtonIncidence.Size = new System.Drawing.Size(51, 17);
            this.radioButtonIncidence.TabIndex = 1;
            this.radioButtonIncidence.TabStop = true;
            this.radioButtonIncidence.Text = EmbeddedStrings.ReadPackedString(49082);
            this.radioButtonIncidence.UseVisualStyleBackColor = true;
            this.radioButtonIncidence.CheckedChanged += new System.EventHandler(this.radioButtonIncidence_CheckedChanged);
            // 
            // buttonTitleColour
            // 
            this.buttonTitleColour.Location = new System.Drawing.Point(31, 57);
            this.buttonTitleColour.Name = EmbeddedStrings.ReadPackedString(132388);
            this.buttonTitleColour.Size = new System.Drawing.Size(148, 25);
            this.buttonTitleColour.TabIndex = 14;
            this.buttonTitleColour.Text = EmbeddedStrings.ReadPackedString(131096);
            this.buttonTitleColour.UseVisualStyleBackColor = true;
            this.buttonTitleColour.Click += new System.EventHandler(this.buttonTitleColour_Click);
            // 
            // labelLineColourSlider
            // 
            this.labelLineColourSlider.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelLineColourSlider.Location = new System.Drawing.Point(215, 26);
            this.labelLineColourSlider.Name = EmbeddedStrings.ReadPackedString(132417);
            this.labelLineColourSlider.Size = new System.Drawing.Size(22, 25);
            this.labelLineColourSlider.TabIndex = 13;
            // 
            // labelLineColour
            // 
            this.labelLineColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelLineColour.Location = new System.Drawing.Point(180, 26);
            this.labelLineColour.Name = EmbeddedStrings.ReadPackedString(132464);
            this.labelLineColour.Size = new System.Drawing.Size(35, 25);
            this.labelLineColour.TabIndex = 4;
            this.labelLineColour.Text = EmbeddedStrings.ReadPackedString(132181);
            this.labelLineColour.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonLineColour
            // 
            this.buttonLineColour.Location = new System.Drawing.Point(31, 26);
            this.buttonLineColour.Name = EmbeddedStrings.ReadPackedString(132501);
            this.buttonLineColour.Size = new System.Drawing.Size(148, 26);
            this.buttonLineColour.TabIndex = 0;
            this.buttonLineColour.Text = EmbeddedStrings.ReadPackedString(43336);
            this.buttonLineColour.UseVisualStyleBackColor = true;
            this.buttonLineColour.Click += new System.EventHandler(this.buttonLineColour_Click);
            // 
            // groupBoxChart
            // 
            this.groupBoxChart.Controls.Add(this.chart1);
            this.groupBoxChart.Location = new System.Drawing.Point(15, 16);
            this.groupBoxChart.Name = EmbeddedStrings.ReadPackedString(132526);
            this.groupBoxChart.Size = new System.Drawing.Size(645, 210);
            this.groupBoxChart.TabIndex = 12;
            this.groupBoxChart.TabStop = false;
            // 
            // chart1
            // 
            chartArea1.Name = EmbeddedStrings.ReadPackedString(42823);
            this.chart1.ChartAreas.Add(chartArea1);
            legend1.Name = EmbeddedStrings.ReadPackedString(42895);
            this.chart1.Legends.Add(legend1);
            this.chart1.Location = new System.Drawing.Point(18, 23);
            this.chart1.Name = EmbeddedStrings.ReadPackedString(42910);
            series1.ChartArea = EmbeddedStrings.ReadPackedString(42823);
            series1.Legend = EmbeddedStrings.ReadPackedString(42895);
            series1.Name = "Observation";
            this.chart1.Series.Add(series1);
            this.chart1.Size = new System.Drawing.Size(611, 181);
            this.chart1.TabIndex = 0;
            this.chart1.Text = EmbeddedStrings.ReadPackedString(42910);
            this.chart1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chart1_MouseDown);
            this.chart1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.chart1_MouseMove);
            this.chart1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chart1_MouseUp);
            // 
            // ChartOptions
            // 
            this.AcceptButton = this.buttonAccept;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(702, 506);
            this.ControlBox = false;
            this.Controls.Add(this.groupBoxChart);
            this.Controls.Add(this.groupBoxSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = EmbeddedStrings.ReadPackedString(129729);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = EmbeddedStrings.ReadPackedString(129789);
            this.Load += new System.EventHandler(this.ChartOptions_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ChartOptions_KeyDown);
            this.groupBoxSettings.ResumeLayout(false);
            this.groupBoxSettings.PerformLayout();
            this.groupBoxDataPointMarkers.ResumeLayout(false);
            this.groupBoxYaxis.ResumeLayout(false);
            this.groupBoxUnits.ResumeLayout(false);
            this.groupBoxUnits.PerformLayout();
            this.groupBoxEasyOrHard.ResumeLayout(false);
            this.groupBoxEasyOrHard.PerformLayout();
            this.groupBoxChart.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox groupBoxSettings;
        private System.Windows.Forms.Button buttonLineColour;
        private System.Windows.Forms.Label labelLineColour;
        private System.Windows.Forms.Label labelLineColourSlider;
        private System.Windows.Forms.Button buttonAccept;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox groupBoxChart;
        private System.Windows.Forms.GroupBox groupBoxEasyOrHard;
        private System.Windows.Forms.RadioButton radioButtonGross;
        private System.Windows.Forms.RadioButton radioButtonShape;
        private System.Windows.Forms.RadioButton radioButtonNet;
        private System.Windows.Forms.RadioButton radioButtonIncidence;
        private System.Windows.Forms.GroupBox groupBoxUnits;
        private System.Windows.Forms.RadioButton radioButtonTenths;
        private System.Windows.Forms.RadioButton radioButtonHours;
        private System.Windows.Forms.GroupBox groupBoxYaxis;
        private System.Windows.Forms.ComboBox comboBoxYAxisScale;
        private System.Windows.Forms.Label labelTitleColourSlider;
        private System.Windows.Forms.Label labelTitleColour;
        private System.Windows.Forms.Button buttonTitleColour;
        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        private System.Windows.Forms.Label labelBackgroundColourSlider;
        private System.Windows.Forms.Label labelBackgroundColour;
        private System.Windows.Forms.Button buttonBackgroundColour;
        private System.Windows.Forms.Label labelAxisTextColourSlider;
        private System.Windows.Forms.Label labelAxisTextColour;
        private System.Windows.Forms.Button buttonAxisTextColour;
        private System.Windows.Forms.Label labelZeroLineColourSlider;
        private System.Windows.Forms.Label labelZeroLineColour;
        private System.Windows.Forms.Button buttonZeroLineColour;
        private System.Windows.Forms.Label labelGridColourSlider;
        private System.Windows.Forms.Label labelGridColour;
        private System.Windows.Forms.Button buttonGridColour;
        private System.Windows.Forms.GroupBox groupBoxDataPointMarkers;
        private System.Windows.Forms.ComboBox comboBoxMarkerSize;
        private System.Windows.Forms.Label labelCursorColourSlider;
        private System.Windows.Forms.Label labelCursorColour;
        private System.Windows.Forms.Button buttonCursorColour;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.Label labelChartTitle;
    }
}
