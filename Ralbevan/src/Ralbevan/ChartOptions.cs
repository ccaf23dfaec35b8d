/*
 * Edits chart appearance settings in a modal dialog, with a fixed preview curve. Accepted values
 * are written both to the settings store through SettingsManager and to the shared CaldeRex
 * instance. On Load the form translates its captions, reads stored values into private fields,
 * builds the preview from those fields, syncs the radio buttons, and then adds an empty second
 * series used for mouse drawing. Colour buttons, combo boxes and radio buttons each update a field
 * and redraw the matching part of the preview at once. Nothing is persisted until Accept runs
 * saveFormSettings; Cancel and Reset write nothing. Pressing and dragging on the preview draws a
 * dashed green line in the second series.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Support;
using System.IO;


namespace Ralbevan
{
    public partial class ChartOptions : Form
    {
        //Constants
        const int _HIGHLIGHTSIZE = 7;

        //Global Variables
        private CaldeRex AppSettings;
        /// <summary>
        /// Reads and writes named settings. ChangeLanguage passes a language-specific first
        /// argument, and every other call in this form passes the same fixed first argument.
        /// </summary>
        private SettingsManager Translator;
        /// <summary>
        /// ARGB integers for each chart element. SetLabelColour and chooseColour keep them in step
        /// with their swatch labels, and saveFormSettings copies them to AppSettings.
        /// </summary>
        private int _colourLine;
        private int _colourGrid;
        private int _colourTitle;
        private int _colourZeroLine;
        private int _colourAxisText;
        private int _colourAxisValues;
        private int _colourBackground;
        private int _colourCursor;
        /// <summary>
        /// Holds the marker size parsed from comboBoxMarkerSize, not a colour. SetDataMarker adds
        /// _HIGHLIGHTSIZE to it, so a size of 3 draws 10-pixel markers.
        /// </summary>
        private int _colourMarker;
        /// <summary>
        /// Observation mode code: 0 incidence, 1 net, 2 gross, 3 shape, as mapped by ShowEasyOrHard
        /// and GetsetEasyOrHard.
        /// </summary>
        private int _easyOrHard;
        private int _yAxisScale;
        /// <summary>
        /// 1 means the tenths radio button is selected; 0 means hours.
        /// </summary>
        private int _unitsSetting;
        /// <summary>
        /// The sixteen custom colours offered by every ColorDialog that chooseColour opens. The
        /// dialog's edited set is written back here after OK.
        /// </summary>
        private int[] _customColours = new int[16];
        /// <summary>
        /// Sixteen grade colours, loaded and saved as a comma list. This form only round-trips them
        /// and never draws with them.
        /// </summary>
        private int[] _colourOfGrade = new int[16];
        /// <summary>
        /// Five marker fill colours. SetDataMarker takes a 1-based colour number, so numbers 1 to 5
        /// map to indices 0 to 4.
        /// </summary>
        private int[] _colourOfMarker = new int[5];
        /// <summary>
        /// The title loaded from settings. initialiseChart pushes it into both the chart title and
        /// textBoxTitle, while saveFormSettings saves the text box contents rather than this field.
        /// </summary>
        private string _chartTitleText;
        /// <summary>
        /// True between a mouse press and its release on the chart, so MouseMove knows to drag the
        /// line end.
        /// </summary>
        private bool _MouseDown;

        public ChartOptions()
        {
            // saveFormSettings copies every accepted value onto this shared instance, as well as
            // writing it to the settings store.
            AppSettings = CaldeRex.Instance;
            Translator = new SettingsManager();
            InitializeComponent();
        }

        /// <summary>
        /// The load order matters. LoadFormSettings must fill the fields before initialiseChart
        /// reads them. initialiseChart must add the points before ShowEasyOrHard checks a radio
        /// button, because that raises CheckedChanged and displayDataMarkers indexes those points.
        /// </summary>
        private void ChartOptions_Load(object sender, EventArgs e)
        {
            ChangeLanguage();
            LoadFormSettings();
            initialiseChart();
            ShowEasyOrHard(_easyOrHard);
            // Re-applies the loaded marker size to the combo. If this changes the selection, its
            // handler redraws the markers, now on the populated series.
            comboBoxMarkerSize.Text = _colourMarker.ToString();
            // KeyPreview lets the form receive KeyDown before the focused control does, which
            // ChartOptions_KeyDown needs for its key chord.
            KeyPreview = true;
            // Adds the empty "data" series last. The chart then holds exactly two series, so
            // RefreshMarkers' Count == 2 check finds it at index 1 on the next press.
            RefreshMarkers();
        }

        /// <summary>
        /// Replaces each caption with the value stored under its key in the current-language file.
        /// Each call passes a built-in fallback that is used when the key is absent. RecordMessage
        /// calls bracket the pass.
        /// </summary>
        private void ChangeLanguage()
        {
            Translator.RecordMessage(EmbeddedStrings.ReadPackedString(129729));
            // The file name is a fixed prefix followed by the string form of the current language,
            // so each language reads its own file.
            string file = EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString();

            this.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(129754), EmbeddedStrings.ReadPackedString(129789));
            groupBoxSettings.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(129816), EmbeddedStrings.ReadPackedString(129873));
            groupBoxDataPointMarkers.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(129888), EmbeddedStrings.ReadPackedString(129943));
            buttonBackgroundColour.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(129966), EmbeddedStrings.ReadPackedString(130041));
            buttonAxisTextColour.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130076), EmbeddedStrings.ReadPackedString(130147));
            buttonZeroLineColour.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130180), EmbeddedStrings.ReadPackedString(130251));
            buttonCancel.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130284), EmbeddedStrings.ReadPackedString(1311));
            buttonCancel.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130284), EmbeddedStrings.ReadPackedString(1311));
            buttonAccept.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130339), EmbeddedStrings.ReadPackedString(9817));
            buttonGridColour.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130386), EmbeddedStrings.ReadPackedString(130449));
            groupBoxYaxis.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130472), EmbeddedStrings.ReadPackedString(49492));
            groupBoxUnits.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130539), EmbeddedStrings.ReadPackedString(44555));
            radioButtonTenths.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130594), EmbeddedStrings.ReadPackedString(44653));
            radioButtonHours.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130657), EmbeddedStrings.ReadPackedString(44753));
            groupBoxEasyOrHard.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130716), EmbeddedStrings.ReadPackedString(12690));
            radioButtonGross.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130773), EmbeddedStrings.ReadPackedString(49294));
            radioButtonShape.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130842), EmbeddedStrings.ReadPackedString(49394));
            radioButtonNet.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130901), EmbeddedStrings.ReadPackedString(49184));
            radioButtonIncidence.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(130970), EmbeddedStrings.ReadPackedString(49082));
            buttonTitleColour.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(131031), EmbeddedStrings.ReadPackedString(131096));
            buttonLineColour.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(131121), EmbeddedStrings.ReadPackedString(43336));
            buttonReset.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(131182), EmbeddedStrings.ReadPackedString(131255));
            buttonCursorColour.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(131302), EmbeddedStrings.ReadPackedString(131369));
            labelChartTitle.Text = Translator.ReadSetting(file, EmbeddedStrings.ReadPackedString(131396), EmbeddedStrings.ReadPackedString(131459));
            Translator.RecordMessage(EmbeddedStrings.ReadPackedString(131482));
        }

        /// <summary>
        /// Reads three colour lists and the scalar settings into fields and mirrors them onto the
        /// swatches and controls. Each list is read with the literal "Error" as its default, so an
        /// absent list can be told apart from a stored one.
        /// </summary>
        private void LoadFormSettings()
        {
            //Colours
            string custColours;
            string colours = null;
            custColours = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(117952), "Error");
            // First-run path: builds sixteen comma-terminated Color.Black ARGB entries, trims the
            // trailing comma, stores the list and hands it to AppSettings. The in-memory grade
            // array meanwhile gets the constant 16645629.
            if (custColours == "Error")
            {
                for (int c = 0; c < 16; c++)
                {
                    colours = colours + Color.Black.ToArgb().ToString() + ",";
                    _colourOfGrade[c] = 16645629;
                }
                // LastIndexOf finds the final comma and Substring cuts it off, so
                // "-16777216,-16777216," becomes "-16777216,-16777216". colours is not null here
                // because the loop always runs sixteen times.
                colours = colours.Substring(0, colours.LastIndexOf(","));
                Translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(117952), colours);
                AppSettings.GradeCustomColours = colours;              
            }
            else
            {
                // The stored list needs at least sixteen integer entries. Fewer entries throw
                // IndexOutOfRangeException and non-numeric text throws FormatException; neither is
                // caught here, so Load fails. Extra entries are ignored.
                string[] arrayC = custColours.Split(',');
                for (int i = 0; i < 16; i++)
                {
                    _colourOfGrade[i] = System.Convert.ToInt32(arrayC[i]);
                } 
            }

            colours = null;
            // Same pattern for the five marker colours, except that both the stored list and the
            // array default to opaque black.
            custColours = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(54606), "Error");
            if (custColours == "Error")
            {
                for (int c = 0; c < _colourOfMarker.Length; c++)
                {
                    int _argb = Color.Black.ToArgb();
                    colours = colours + _argb.ToString() + ",";
                    _colourOfMarker[c] = Color.Black.ToArgb();
                }
                colours = colours.Substring(0, colours.LastIndexOf(","));
                Translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(54606), colours);
                AppSettings.GradeColours = colours;
            }
            else
            {
                string[] arrayC = custColours.Split(',');
                // Only the first five entries are read; a shorter list throws just as the grade
                // list does.
                for (int i = 0; i < _colourOfMarker.Length; i++)
                {
                    _colourOfMarker[i] = System.Convert.ToInt32(arrayC[i]);
                }
            }

            colours = null;
            // Same pattern for the ColorDialog custom colours, stored under their own key.
            custColours = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128021), "Error");
            if (custColours == "Error")
            {
                for (int c = 0; c < 16; c++)
                {
                    colours = colours + Color.Black.ToArgb().ToString() + ",";
                    _customColours[c] = 16645629;
                }
                colours = colours.Substring(0, colours.LastIndexOf(","));
                Translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128021), colours);
                AppSettings.ChartCustomColours = colours;
            }
            else
            {
                string[] arrayC = custColours.Split(',');
                for (int i = 0; i < 16; i++)
                {
                    _customColours[i] = System.Convert.ToInt32(arrayC[i]);
                }
            }

            //Settings
            string number;
            number = string.Empty;

            // The default here is an embedded string, which must parse as an integer or
            // Convert.ToInt32 throws.
            number = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128058), EmbeddedStrings.ReadPackedString(52038));
            _easyOrHard = System.Convert.ToInt32(number);

            number = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128105), 0.ToString());
            _unitsSetting = System.Convert.ToInt32(number);
            // Checking the radio button now means GetSetUnitStatus on Accept reads the loaded
            // value back unless the user changes it.
            ShowUnitStatus(_unitsSetting);
            number = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128140), EmbeddedStrings.ReadPackedString(36481));
            _colourMarker = System.Convert.ToInt32(number);
            // Setting Text on this DropDownList combo selects a matching item. If that changes the
            // selection, comboBoxMarkerSize_SelectedIndexChanged runs before initialiseChart has
            // filled the series, and SetDataMarker's catch absorbs the out-of-range point index.
            comboBoxMarkerSize.Text = number;


            // Each colour falls back to a named Color's ARGB when not stored and is then shown on
            // its swatch pair. These defaults match the ones CreateColourMatrix restores.
            string temp = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128171), Color.Blue.ToArgb().ToString());
            _colourLine = System.Convert.ToInt32(temp);
            SetLabelColour(ref labelLineColour, ref labelLineColourSlider, _colourLine);

            temp = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128202), Color.LightGray.ToArgb().ToString());
            _colourGrid = System.Convert.ToInt32(temp);
            SetLabelColour(ref labelGridColour, ref labelGridColourSlider, _colourGrid);

            temp = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128233), Color.Black.ToArgb().ToString());
            _colourTitle = System.Convert.ToInt32(temp);
            SetLabelColour(ref labelTitleColour, ref labelTitleColourSlider, _colourTitle);

            temp = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128266), Color.Red.ToArgb().ToString());
            _colourZeroLine = System.Convert.ToInt32(temp);
            SetLabelColour(ref labelZeroLineColour, ref labelZeroLineColourSlider, _colourZeroLine);

            temp = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128305), Color.Black.ToArgb().ToString());
            _colourAxisText = System.Convert.ToInt32(temp);
            SetLabelColour(ref labelAxisTextColour, ref labelAxisTextColourSlider, _colourAxisText);

            temp = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128344), Color.Black.ToArgb().ToString());
            _colourAxisValues = System.Convert.ToInt32(temp);

            temp = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128387), Color.White.ToArgb().ToString());
            _colourBackground = System.Convert.ToInt32(temp);
            SetLabelColour(ref labelBackgroundColour, ref labelBackgroundColourSlider, _colourBackground);

            temp = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128430), Color.Red.ToArgb().ToString());
            _colourCursor = System.Convert.ToInt32(temp);
            SetLabelColour(ref labelCursorColour, ref labelCursorColourSlider, _colourCursor);

            temp = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128465), EmbeddedStrings.ReadPackedString(128734));
            // The stored scale is an integer. The combo text is built from a fixed prefix plus
            // that number, and comboBoxYAxisScale_SelectedIndexChanged later parses the part after
            // a colon back out.
            _yAxisScale = System.Convert.ToInt32(temp);
            comboBoxYAxisScale.Text = EmbeddedStrings.ReadPackedString(52041) + temp;

            //Chart Title Text
            string CharTitle = "";
            // An absent title yields an empty string. initialiseChart still adds it as a Title, so
            // Titles[0] exists either way.
            CharTitle = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128496), "");
            _chartTitleText = CharTitle;
        }

        /// <summary>
        /// Rebuilds the preview from the current fields. Clearing series, titles and annotations
        /// first lets CreateColourMatrix call it again without duplicates. It also removes the
        /// "data" series; RefreshMarkers re-adds that series on the next press because Count is
        /// then 1.
        /// </summary>
        private void initialiseChart()
        {
            chart1.Series.Clear();
            chart1.Titles.Clear();
            chart1.Annotations.Clear();

            Series _chartCurve = new Series();
            // The Series created on the line above is replaced by the one Add returns, and only
            // the added series is in the chart.
            _chartCurve = chart1.Series.Add("Observation");
            _chartCurve.ChartType = SeriesChartType.Line;
            _chartCurve.XValueType = ChartValueType.Int32;

            // A fixed sample curve of 91 points: index 0 is at x -0.05, then x runs from 0.0 to
            // 8.9 in 0.1 steps. Index k (k ≥ 1) therefore has x = (k − 1) × 0.1, and
            // displayCompliment and displayDataMarkers address points by these indices.
            PointF[] pts = new PointF[] {     
                new PointF(-0.05F,0.007F),
                new PointF(0.0F,-0.0000000F),
                new PointF(0.1F,-0.005F), 
                new PointF(0.2F,-0.006F), 
                new PointF(0.3F,-0.007F), 
                new PointF(0.4F,-0.007F), 
                new PointF(0.5F,-0.0075F), 
                new PointF(0.6F,-0.008F), 
                new PointF(0.7F,-0.008F), 
                new PointF(0.8F,-0.0085F), 
                new PointF(0.9F,-0.0083F), 
                new PointF(1.0F,-0.0087F), 
                new PointF(1.1F,-0.0089F), 
                new PointF(1.2F,-0.0090F), 
                new PointF(1.3F,-0.0091F), 
                new PointF(1.4F,-0.0095F), 
                new PointF(1.5F,-0.0097F), 
                new PointF(1.6F,-0.0097F),
                new PointF(1.7F,-0.0099F),
                new PointF(1.8F,-0.0100F),
                new PointF(1.9F,-0.0105F),
                new PointF(2.0F,-0.0110F),
                new PointF(2.1F,-0.0150F),
                new PointF(2.2F,-0.0160F),
                new PointF(2.3F,-0.0170F),
                new PointF(2.4F,-0.0175F),
                new PointF(2.5F,-0.0178F),
                new PointF(2.6F,-0.0180F),
                new PointF(2.7F,-0.0185F),
                new PointF(2.8F,-0.0186F),
                new PointF(2.9F,-0.0186F),
                new PointF(3.0F,-0.0190F),
                new PointF(3.1F,-0.0192F),
                new PointF(3.2F,-0.0194F),
                new PointF(3.3F,-0.0193F),
                new PointF(3.4F,-0.0194F),
                new PointF(3.5F,-0.0198F),
                new PointF(3.6F,-0.0201F),
                new PointF(3.7F,-0.0207F),
                new PointF(3.8F,-0.0212F),
                new PointF(3.9F,-0.0214F),
                new PointF(4.0F,-0.0218F),
                new PointF(4.1F,-0.0218F),
                new PointF(4.2F,-0.0220F),
                new PointF(4.3F,-0.0223F),
                new PointF(4.4F,-0.0223F),
                new PointF(4.5F,-0.0224F),
                new PointF(4.6F,-0.0229F),
                new PointF(4.7F,-0.0230F),
                new PointF(4.8F,-0.0235F),
                new PointF(4.9F,-0.0240F),
                new PointF(5.0F,-0.0241F),
                new PointF(5.1F,-0.0243F),
                new PointF(5.2F,-0.0245F),
                new PointF(5.3F,-0.0243F),
                new PointF(5.4F,-0.0245F),
                new PointF(5.5F,-0.0250F),
                new PointF(5.6F,-0.0253F),
                new PointF(5.7F,-0.0258F),
                new PointF(5.8F,-0.0261F),
                new PointF(5.9F,-0.0263F),
                new PointF(6.0F,-0.0266F),                
                new PointF(6.1F,-0.0266F),                
                new PointF(6.2F,-0.0263F),                
                new PointF(6.3F,-0.0263F),
                new PointF(6.4F,-0.0271F),
                new PointF(6.5F,-0.0273F),
                new PointF(6.6F,-0.0275F),
                new PointF(6.7F,-0.0274F),
                new PointF(6.8F,-0.0275F),
                new PointF(6.9F,-0.0275F),
                new PointF(7.0F,-0.0280F),
                new PointF(7.1F,-0.0275F),
                new PointF(7.2F,-0.0280F),
                new PointF(7.3F,-0.0279F),
                new PointF(7.4F,-0.0280F),
                new PointF(7.5F,-0.0282F),
                new PointF(7.6F,-0.0283F),
                new PointF(7.7F,-0.0284F),
                new PointF(7.8F,-0.0286F),
                new PointF(7.9F,-0.0287F),
                new PointF(8.0F,-0.0286F),
                new PointF(8.1F,-0.0288F),
                new PointF(8.2F,-0.0289F),
                new PointF(8.3F,-0.0291F),
                new PointF(8.4F,-0.0294F),
                new PointF(8.5F,-0.0293F),
                new PointF(8.6F,-0.0294F),
                new PointF(8.7F,-0.0296F),
                new PointF(8.8F,-0.0298F),
                new PointF(8.9F,-0.0300F)
            };

            foreach (PointF pt in pts)
            {
                _chartCurve.Points.AddXY(pt.X, pt.Y);
            }
            chart1.Legends[0].Enabled = false;
            // The title must exist before the next line runs, because setting textBoxTitle.Text
            // fires textBoxTitle_TextChanged, which writes to Titles[0].
            Title ChartTitle = chart1.Titles.Add(_chartTitleText);
            textBoxTitle.Text = _chartTitleText;

            chart1.Series[0].Color = Color.FromArgb(_colourLine);

            //Axies
            ChartArea ChartArea1 = chart1.ChartAreas[_chartCurve.ChartArea];
            // Both axes get the same embedded title string.
            ChartArea1.AxisX.Title = EmbeddedStrings.ReadPackedString(131515);
            ChartArea1.AxisY.Title = EmbeddedStrings.ReadPackedString(131515);
            // Only the axis titles take the axis text colour here; buttonAxisTextColour_Click also
            // colours the axis labels.
            chart1.ChartAreas[0].AxisY.TitleForeColor = Color.FromArgb(_colourAxisText);
            chart1.ChartAreas[0].AxisX.TitleForeColor = Color.FromArgb(_colourAxisText);
            chart1.ChartAreas[0].BackColor = Color.FromArgb(_colourBackground);
            ChartArea1.AxisX.MajorGrid.LineColor = Color.FromArgb(_colourGrid);
            ChartArea1.AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
            // An interval of 1 draws a vertical grid line at each whole x value, about nine across
            // the 0 to 8.9 range.
            ChartArea1.AxisX.MajorGrid.Interval = 1;

            ChartArea1.AxisY.MajorGrid.LineColor = Color.FromArgb(_colourGrid);
            ChartArea1.AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dash;

            // These calls must follow the point loop: the callout anchors to point 25, and the
            // cursor lines are positioned in axis values.
            displayCompliment();

            displayCursorLines(_colourCursor);
            displayZeroLine(_colourZeroLine);
        }

        /// <summary>
        /// Serialises the three colour arrays back to comma lists under the same keys
        /// LoadFormSettings reads, syncs the radio-button fields, copies every setting to
        /// AppSettings and flushes the store. The title comes from textBoxTitle, so live edits are
        /// kept.
        /// </summary>
        private void saveFormSettings()
        {
        //Colours
        string colours = null;
        for (int i = 0; i < 16; i++)
        {
            colours = colours + _colourOfGrade[i].ToString() + ",";
        }
        // Same trailing-comma trim as on load. The arrays have fixed lengths, so the loop always
        // adds at least one comma.
        colours = colours.Substring(0, colours.LastIndexOf(","));
        Translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(117952), colours);
        AppSettings.GradeCustomColours = colours;

        colours = null;
        for (int i = 0; i < _colourOfMarker.Length; i++)
        {
            colours = colours + _colourOfMarker[i].ToString() + ",";
        }
        colours = colours.Substring(0, colours.LastIndexOf(","));
        Translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(54606), colours);
        AppSettings.GradeColours = colours;

        colours = null;
        for (int i = 0; i < 16; i++)
        {
            colours = colours + _customColours[i].ToString() + ",";
        }
        colours = colours.Substring(0, colours.LastIndexOf(","));
        Translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(128021), colours);
        AppSettings.ChartCustomColours = colours;

         // The radio buttons are read into _unitsSetting and _easyOrHard here, because their
         // CheckedChanged handlers only redraw markers and never update these fields.
         GetSetUnitStatus();
         GetsetEasyOrHard();

         //Settings
         AppSettings.ChartLineColour = _colourLine;
         AppSettings.ChartGridColour = _colourGrid;
         AppSettings.ChartTitleColour = _colourTitle;
         AppSettings.ChartZeroLineColour = _colourZeroLine;
         AppSettings.ChartAxisTextColour = _colourAxisText;
         AppSettings.ChartAxisValuesColour = _colourAxisValues;
         AppSettings.ChartBackgroundColour = _colourBackground;
         AppSettings.ChartCursorColour = _colourCursor;
         AppSettings.ChartYAxisScale = _yAxisScale;
         AppSettings.ChartMarkerSize = _colourMarker;
         AppSettings.ChartObservationSetting = _easyOrHard;
         AppSettings.ChartUnitsSetting = _unitsSetting;
         AppSettings.ChartTitleText = textBoxTitle.Text;

         //INI values
         Translator.SaveSettings();
    }

        /// <summary>
        /// Persists the settings, then closes the form. Setting DialogResult to OK is what the
        /// caller of ShowDialog receives.
        /// </summary>
        private void buttonAccept_Click(object sender, EventArgs e)
        {
            saveFormSettings();
            Translator.SaveSettings();
            this.DialogResult = DialogResult.OK;
            this.Dispose();
        }
#region DataPoints
/// <summary>
/// Adds a fixed, non-editable, non-movable callout clipped to the chart area. It is anchored to
/// point 25 (x 2.4, y -0.0175), so the series needs at least 26 points or the indexer throws,
/// uncaught.
/// </summary>
private void displayCompliment()
{
    CalloutAnnotation calloutAnnotation1 = new CalloutAnnotation();
    calloutAnnotation1.AllowTextEditing = false;
    calloutAnnotation1.AllowMoving = false;
    calloutAnnotation1.ClipToChartArea = this.chart1.ChartAreas[EmbeddedStrings.ReadPackedString(42823)].Name;
    calloutAnnotation1.Text = EmbeddedStrings.ReadPackedString(131528);
    calloutAnnotation1.AnchorDataPoint = this.chart1.Series[0].Points[25];
    this.chart1.Annotations.Add(calloutAnnotation1);
}

/// <summary>
/// Clears the marker style on the listed indices, then places six markers. Indices 5, 20, 35, 39,
/// 42 and 50 sit at x 0.4, 1.9, 3.4, 3.8, 4.1 and 4.9. All markers take their size from
/// _colourMarker, and colour numbers 1 to 5 pick entries of _colourOfMarker, with points 42 and 50
/// sharing colour 5. The result does not depend on which radio button is checked.
/// </summary>
private void displayDataMarkers()
    {
        ClearDataMarker(5);
        ClearDataMarker(20);
        ClearDataMarker(35);
        ClearDataMarker(42);
        ClearDataMarker(50);
        SetDataMarker(5, MarkerStyle.Circle, _colourMarker, 1);
        SetDataMarker(20, MarkerStyle.Diamond, _colourMarker, 2);
        SetDataMarker(35, MarkerStyle.Triangle, _colourMarker, 3);
        SetDataMarker(39, MarkerStyle.Diamond, _colourMarker, 4);
        SetDataMarker(42, MarkerStyle.Circle, _colourMarker, 5);
        SetDataMarker(50, MarkerStyle.Triangle, _colourMarker, 5);
    }

    /// <summary>
    /// Styles one point: size is markerSize + _HIGHLIGHTSIZE (size 1 gives 8), the fill comes from
    /// the 1-based colourNumber, and the border is 1 pixel black. Any exception is swallowed, such
    /// as an index past the series end or a colourNumber outside 1 to 5, and the settings made
    /// before the failure stay applied.
    /// </summary>
    private void SetDataMarker(int pointIndex, MarkerStyle style, int markerSize, int colourNumber)
    {
        try
        {
            this.chart1.Series[0].Points[pointIndex].MarkerStyle = style;
            this.chart1.Series[0].Points[pointIndex].MarkerSize = markerSize + _HIGHLIGHTSIZE;
            this.chart1.Series[0].Points[pointIndex].MarkerColor = Color.FromArgb(_colourOfMarker[colourNumber - 1]);
            this.chart1.Series[0].Points[pointIndex].MarkerBorderColor = Color.Black;
            this.chart1.Series[0].Points[pointIndex].MarkerBorderWidth = 1;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Style None makes the point draw without a marker; an index past the series end is ignored.
    /// </summary>
    private void ClearDataMarker(int pointIndex)
    {
        try
        {
            this.chart1.Series[0].Points[pointIndex].MarkerStyle = MarkerStyle.None;
        }
        catch
        {
        }
    }

    #endregion
    #region Colour set

    /// <summary>
    /// Opens a ColorDialog seeded with _customColours. The labels and buffer are passed by ref, so
    /// the caller's field is updated in place. On OK, the text label's ForeColor and the swatch's
    /// BackColor take the colour, the buffer takes its ARGB, and the dialog's custom set replaces
    /// _customColours. On cancel nothing changes, so callers that re-apply the field redraw the old
    /// colour.
    /// </summary>
    private void chooseColour(ref Label labelToChange, ref Label labelDisplay, ref int colourBuffer)
    {
        
        ColorDialog MyDialog = new ColorDialog();
        MyDialog.AllowFullOpen = true;

        MyDialog.CustomColors = _customColours;

            if (MyDialog.ShowDialog() == DialogResult.OK)
        {
            labelToChange.ForeColor = MyDialog.Color;
            labelDisplay.BackColor = MyDialog.Color;
            colourBuffer = MyDialog.Color.ToArgb();
            _customColours = MyDialog.CustomColors;
        }
    }

    /// <summary>
    /// Shows an ARGB value on a pair of labels: as the foreground of the text label and the
    /// background of the swatch label.
    /// </summary>
    private void SetLabelColour(ref Label labelToChange, ref Label labelDisplay, int theColour)
    {
        labelToChange.ForeColor = Color.FromArgb(theColour);
        labelDisplay.BackColor = Color.FromArgb(theColour);
    }
    #endregion
    #region AxisSettings

    /// <summary>
    /// Uses the X-axis cursor as a fixed 2-pixel dotted vertical line at x = 6.0 (point index 61).
    /// Both the line and the selection take the chosen colour.
    /// </summary>
    private void displayCursorLines(int colourCursor)
    {
        System.Windows.Forms.DataVisualization.Charting.Cursor cursor1 = null;
        cursor1 = this.chart1.ChartAreas[0].CursorX;
        cursor1.LineWidth = 2;
        cursor1.LineDashStyle = ChartDashStyle.Dot;
        cursor1.LineColor = Color.FromArgb(colourCursor);
        cursor1.SelectionColor  = Color.FromArgb(colourCursor);
        this.chart1.ChartAreas[0].CursorX.SetCursorPosition(6.0);

    }

    /// <summary>
    /// Uses the Y-axis cursor as a 1-pixel dotted horizontal line placed at y = 0.
    /// </summary>
    private void displayZeroLine(int colourZeroLine)
    {
        System.Windows.Forms.DataVisualization.Charting.Cursor cursor2 = null;
        cursor2 = this.chart1.ChartAreas[0].CursorY;
        cursor2.LineWidth = 1;
        cursor2.LineDashStyle = ChartDashStyle.Dot;
        cursor2.LineColor = Color.FromArgb(colourZeroLine);
        cursor2.SelectionColor = Color.FromArgb(colourZeroLine);

        this.chart1.ChartAreas[0].CursorY.SetCursorPosition(0.0);
    }
    #endregion

    #region EasyOrHard
    /// <summary>
    /// Maps the code to a radio button: 3 shape, 1 net, 2 gross, anything else incidence. Checking
    /// a button raises CheckedChanged, which redraws the markers.
    /// </summary>
    private void ShowEasyOrHard(int theOption)
    {
        if (theOption == 3) { radioButtonShape.Checked = true; }
        else if (theOption == 1) { radioButtonNet.Checked = true; }
        else if (theOption == 2) { radioButtonGross.Checked = true; }
        else { radioButtonIncidence.Checked = true; }
    }

    /// <summary>
    /// The inverse of ShowEasyOrHard, with incidence giving 0. A stored code outside 0 to 3, such
    /// as 7, therefore shows as incidence and is saved back as 0 on Accept.
    /// </summary>
    private void GetsetEasyOrHard()
    {
        if (radioButtonShape.Checked == true) { _easyOrHard = 3; }
        else if (radioButtonNet.Checked == true) { _easyOrHard = 1; }
        else if (radioButtonGross.Checked == true) { _easyOrHard = 2; }
        else { _easyOrHard = 0; }
    }

    #endregion

    #region UnitSettings
    private void GetSetUnitStatus()
    {
        if (radioButtonTenths.Checked == true) { _unitsSetting = 1; }
        else { _unitsSetting = 0; }
    }

    /// <summary>
    /// 1 selects tenths; any other value, including negatives, selects hours.
    /// </summary>
    private void ShowUnitStatus(int theOption)
    {
            if (theOption == 1)  { radioButtonTenths.Checked = true; }
            else  { radioButtonHours.Checked = true;  }
    }    
    #endregion

    #region KeyHandling
    /// <summary>
    /// Ctrl+Shift+Q acts only when a particular file exists under a ProductName-based path in the
    /// Personal folder. It then runs DataExporter on that folder with the current language and this
    /// form's name, and reapplies the captions. The modifiers must equal exactly Shift and Control,
    /// so adding Alt does nothing. Any exception, including one from the export, is swallowed.
    /// </summary>
    private void ChartOptions_KeyDown(object sender, KeyEventArgs e)
    {
        try
        {
            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(1719)))
            {
                if (e.KeyCode == Keys.Q)
                {
                    if (e.Modifiers == (Keys.Shift | Keys.Control))
                    {
                        DataExporter exporter = new DataExporter();
                        exporter.Export(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + EmbeddedStrings.ReadPackedString(27) + Application.ProductName, EmbeddedStrings.ReadPackedString(1758), AppSettings.CurrentLanguage.ToString(), EmbeddedStrings.ReadPackedString(129729));
                        e.Handled = true;
                        ChangeLanguage();
                    }
                }
            }
        }
        catch
        {
        }
    }
    #endregion

    #region ColourButtons
    /// <summary>
    /// Each colour button runs chooseColour on its field and swatches, then applies the field to
    /// the matching chart element. The preview changes even though nothing is saved until Accept.
    /// </summary>
    private void buttonLineColour_Click(object sender, EventArgs e)
    {
        chooseColour(ref labelLineColour, ref labelLineColourSlider, ref _colourLine);
        chart1.Series[0].Color = Color.FromArgb(_colourLine);
    }
    #endregion
    #region ColourButtons
    private void buttonGridColour_Click(object sender, EventArgs e)
    {
        chooseColour(ref labelGridColour, ref labelGridColourSlider, ref _colourGrid);
        chart1.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.FromArgb(_colourGrid);
        chart1.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.FromArgb(_colourGrid);

    }
        #endregion
    #region ColourButtons
    private void buttonTitleColour_Click(object sender, EventArgs e)
    {
        chooseColour(ref labelTitleColour, ref labelTitleColourSlider, ref _colourTitle);
        // Titles[0] exists because initialiseChart always adds a title.
        chart1.Titles[0].ForeColor = Color.FromArgb(_colourTitle);
    }
    #endregion
    #region ColourButtons
    private void buttonZeroLineColour_Click(object sender, EventArgs e)
    {
        chooseColour(ref labelZeroLineColour, ref labelZeroLineColourSlider, ref _colourZeroLine);
        // Re-running displayZeroLine recolours the Y cursor and resets its position to zero.
        displayZeroLine(_colourZeroLine);
    }
    #endregion
    #region ColourButtons
    private void buttonAxisTextColour_Click(object sender, EventArgs e)
    {
        chooseColour(ref labelAxisTextColour, ref labelAxisTextColourSlider, ref _colourAxisText);  
        chart1.ChartAreas[0].AxisX.TitleForeColor = Color.FromArgb(_colourAxisText);
        chart1.ChartAreas[0].AxisY.TitleForeColor = Color.FromArgb(_colourAxisText);
        // Unlike initialiseChart, this also colours the axis value labels, not only the axis
        // titles.
        chart1.ChartAreas[0].AxisX.LabelStyle.ForeColor = Color.FromArgb(_colourAxisText);
        chart1.ChartAreas[0].AxisY.LabelStyle.ForeColor = Color.FromArgb(_colourAxisText);
    }
    #endregion
    #region ColourButtons
    private void buttonBackgroundColour_Click(object sender, EventArgs e)
    {
        chooseColour(ref labelBackgroundColour, ref labelBackgroundColourSlider, ref _colourBackground);
        chart1.ChartAreas[0].BackColor = Color.FromArgb(_colourBackground);
    }
    #endregion
    #region ColourButtons
    private void buttonCursorColour_Click(object sender, EventArgs e)
    {
        chooseColour(ref labelCursorColour, ref labelCursorColourSlider, ref _colourCursor );
        displayCursorLines(_colourCursor);
    }
    #endregion

    #region ComboBoxes
    /// <summary>
    /// Parses the integer after the colon, so text "x:40" splits into "x" and "40" and sets 40.
    /// Empty text is first replaced by the first item. Text without a colon leaves a single
    /// element, and words[1] throws, uncaught.
    /// </summary>
    private void comboBoxYAxisScale_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (comboBoxYAxisScale.Text == String.Empty) { comboBoxYAxisScale.Text = EmbeddedStrings.ReadPackedString(70305); }
        string[] words = comboBoxYAxisScale.Text.Split(':');
        _yAxisScale = Convert.ToInt32(words[1]);
    }

    /// <summary>
    /// Every item is parsed as an integer, so all items must be numeric. The new size is applied by
    /// redrawing all the markers.
    /// </summary>
    private void comboBoxMarkerSize_SelectedIndexChanged(object sender, EventArgs e)
    {
        _colourMarker = Convert.ToInt32(comboBoxMarkerSize.Text);
        displayDataMarkers();
    }
    #endregion

    #region RadioButton_Change
    /// <summary>
    /// CheckedChanged fires on the button losing the check and on the one gaining it, so one switch
    /// redraws the markers twice with the same result.
    /// </summary>
    private void radioButtonNet_CheckedChanged(object sender, EventArgs e)
    {
        displayDataMarkers();
    }
    #endregion
    #region RadioButton_Change
    private void radioButtonIncidence_CheckedChanged(object sender, EventArgs e)
    {
        displayDataMarkers();
    }
    #endregion
    #region RadioButton_Change
    private void radioButtonGross_CheckedChanged(object sender, EventArgs e)
    {
        displayDataMarkers();
    }        
    #endregion
    #region RadioButton_Change
    private void radioButtonShape_CheckedChanged(object sender, EventArgs e)
    {
        displayDataMarkers();

     }
    #endregion

    #region ButtonCancel
        /// <summary>
        /// Returns Cancel without writing anything, so field changes made by the colour buttons or
        /// Reset are discarded.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Dispose();
        }
    #endregion
    #region ButtonReset
        /// <summary>
        /// Restores defaults into the fields and the preview only; they are persisted only if
        /// Accept follows. The grade and marker colour arrays are left unchanged.
        /// </summary>
        private void buttonReset_Click(object sender, EventArgs e)
        {
            // CreateColourMatrix already sets the radio buttons and the marker combo. The calls
            // after it repeat that and redraw the markers on the rebuilt series.
            CreateColourMatrix();
            ShowEasyOrHard(_easyOrHard);
            comboBoxMarkerSize.Text = _colourMarker.ToString();
            displayDataMarkers();
            ShowUnitStatus(_unitsSetting);           
        }

        /// <summary>
        /// Sets the default values, including observation code 1 (net) and marker size 1, rebuilds
        /// the chart and refreshes every swatch. initialiseChart reuses _chartTitleText, which is
        /// not reset here, so the title and textBoxTitle go back to the loaded title.
        /// </summary>
        private void CreateColourMatrix()
        {
            for (int i = 0; i < 16; i++)
            {
                _customColours[i] = 16645629;
            }

            _easyOrHard = 1;
            _unitsSetting = 0;
            _colourMarker = 1;
            _colourLine = Color.Blue.ToArgb();
            _colourGrid = Color.LightGray.ToArgb();
            _colourTitle = Color.Black.ToArgb();
            _colourZeroLine = Color.Red.ToArgb();
            SetLabelColour(ref labelZeroLineColour, ref labelZeroLineColourSlider, _colourZeroLine);
            _colourAxisText = Color.Black.ToArgb();
            _colourAxisValues = Color.Black.ToArgb();
            _colourBackground = Color.White.ToArgb();
            _colourCursor = Color.Red.ToArgb();

            _yAxisScale = 40;
            // If setting this text changes the combo selection, its handler re-parses _yAxisScale
            // from the item, replacing the 40 set above.
            comboBoxYAxisScale.Text = EmbeddedStrings.ReadPackedString(54101);
            // initialiseChart reads the reset fields, so it must run after them and before the
            // swatches are refreshed below.
            initialiseChart();
            ShowEasyOrHard(_easyOrHard);
            _colourMarker = 1;
            comboBoxMarkerSize.Text = _colourMarker.ToString();
            SetLabelColour(ref labelLineColour, ref labelLineColourSlider, _colourLine);
            SetLabelColour(ref labelGridColour, ref labelGridColourSlider, _colourGrid);
            SetLabelColour(ref labelTitleColour, ref labelTitleColourSlider, _colourTitle);
            SetLabelColour(ref labelZeroLineColour, ref labelZeroLineColourSlider, _colourZeroLine);
            SetLabelColour(ref labelAxisTextColour, ref labelAxisTextColourSlider, _colourAxisText);
            SetLabelColour(ref labelBackgroundColour, ref labelBackgroundColourSlider, _colourBackground);
            SetLabelColour(ref labelCursorColour, ref labelCursorColourSlider, _colourCursor);
        }
        #endregion

        /// <summary>
        /// Replaces the drawing series with an empty one and converts the press pixel to axis
        /// values. The point is added twice, so the series holds indices 0 and 1: index 0 stays as
        /// the anchor while MouseMove moves index 1.
        /// </summary>
        private void chart1_MouseDown(object sender, MouseEventArgs e)
        {
            RefreshMarkers();
            double x = Convert.ToDouble(chart1.ChartAreas[0].AxisX.PixelPositionToValue(e.X)); //add the x position of the mouse to the x values of line 
            double y = Convert.ToDouble(chart1.ChartAreas[0].AxisY.PixelPositionToValue(e.Y)); //add the y position of the mouse to the y values of line 

            this.chart1.Series["data"].Points.AddXY(x, y);  // add the mouse to the end of the data series (at the end)
            int index = this.chart1.Series["data"].Points.AddXY(x, y);

            _MouseDown = true;
            }

        /// <summary>
        /// Clearing the flag stops MouseMove updates; the drawn line stays until the next press
        /// replaces the series.
        /// </summary>
        private void chart1_MouseUp(object sender, MouseEventArgs e)
        {
            _MouseDown = false;  // used to let the program know the mouse is up

        }

        /// <summary>
        /// While the button is held, point 1 is replaced with the current position, so the dashed
        /// line runs from the press point to the pointer. This relies on MouseDown having added two
        /// points first.
        /// </summary>
        private void chart1_MouseMove(object sender, MouseEventArgs e)
        {
            if (_MouseDown == true)  // if the mouse is pressed
            {
                double x = Convert.ToDouble(chart1.ChartAreas[0].AxisX.PixelPositionToValue(e.X)); //as above
                double y = Convert.ToDouble(chart1.ChartAreas[0].AxisY.PixelPositionToValue(e.Y));
                chart1.Series["data"].Points[1] = new DataPoint(x, y);  // replace the last point in the line with the new x and y coordinate
            }
        }

        /// <summary>
        /// Removes series index 1 when exactly two series exist, then adds a fresh empty "data"
        /// series drawn as a dashed green 2-pixel line. After initialiseChart only one series
        /// remains, so the removal is skipped and the add alone restores two.
        /// </summary>
        private void RefreshMarkers()
        {
            Series mySeries = new Series();
            if (chart1.Series.Count == 2)
            { chart1.Series.RemoveAt(1); }  // Remove the second line (from last time) 
  
            mySeries = chart1.Series.Add("data");  // Add a new chart line for when the mouse is down
            mySeries.Color = Color.Green;  //choose to make it a color 
            mySeries.ChartType = SeriesChartType.Line;
            mySeries.XValueType = ChartValueType.Int32;

            chart1.Series["data"].BorderWidth = 2;   // color thickness
            chart1.Series["data"].BorderDashStyle = ChartDashStyle.Dash; //color style dash
        }

        /// <summary>
        /// Copies each edit straight into the chart title. Titles[0] exists because initialiseChart
        /// adds it before setting this box's text.
        /// </summary>
        private void textBoxTitle_TextChanged(object sender, EventArgs e)
        {
            chart1.Titles[0].Text = textBoxTitle.Text;
        }
}
}
