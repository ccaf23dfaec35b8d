/*
 * Sets the form's visible text for the current language in one pass. The path is built once from a
 * packed string plus AppSettings.CurrentLanguage, then passed with two further packed strings to
 * Translator.GetText for each text set. Results land in three places: control Text and tooltip
 * properties, grid column headers and tips found by column name, and string members of the form
 * that this method sets but does not display. Two Translator.Log calls bracket the work, and
 * ApplyLocalizedTexts receives the same path last. The language is read at call time, so calling
 * the method again after it changes rewrites every text touched here.
 */
using System.Windows.Forms;
using Support;

namespace Ralbevan
{
	public partial class SiteViewer : System.Windows.Forms.Form
	{
        /// <summary>
        /// This must run after the controls, tab pages and grid columns it names exist, because
        /// each assignment dereferences them directly. Nothing is cached between calls: each run
        /// rebuilds the path and repeats every lookup, so the last run decides every property set
        /// here.
        /// </summary>
        private void ApplyLocalizedText()
        {
            // This is logged before any lookup. If a step below throws, the log holds this entry
            // without the closing one at the end.
            Translator.Log(EmbeddedStrings.ReadPackedString(56058));
            // Concatenation calls ToString on CurrentLanguage, so the path is the packed prefix
            // followed by the language value's text. Every lookup below except one reuses this
            // local.
            string filePath = EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString();
            // Each GetText call takes the same path followed by two packed strings. The returned
            // string is assigned as is, with no null or empty check, so whatever the translator
            // returns becomes the property value.
            RedoButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(56079), EmbeddedStrings.ReadPackedString(56128));
            // Unlike the other entries, a packed suffix is appended after the translated text, so
            // baseTitle always ends with that suffix whatever the translation is.
            baseTitle = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(56139), EmbeddedStrings.ReadPackedString(56170)) + EmbeddedStrings.ReadPackedString(53717);
            MoreMenuButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(56207), EmbeddedStrings.ReadPackedString(56256));
            // The last argument repeats the one used for MoreMenuButton, but the middle argument
            // differs, so these are two separate lookups.
            ExportMenuItem.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(56265), EmbeddedStrings.ReadPackedString(56256));
            PrintMenuItem.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(56320), EmbeddedStrings.ReadPackedString(56385));
            CloseMenuItem.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(56396), EmbeddedStrings.ReadPackedString(56467));
            // From here on, some results go into string members of the form rather than onto
            // controls. This method only sets them, so any display of these values happens
            // wherever they are read.
            DefectCode = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(31756), EmbeddedStrings.ReadPackedString(31508));
            GradeCode = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(56484), EmbeddedStrings.ReadPackedString(56551));
            SubHeading = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(56699), EmbeddedStrings.ReadPackedString(56770));
            FilePath = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(56895), EmbeddedStrings.ReadPackedString(56948));
            DataFile = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(56975), EmbeddedStrings.ReadPackedString(19356));

            // ToolTip.SetToolTip replaces any tip already bound to the control, so repeated runs
            // swap the texts instead of adding more.
            TipProvider.SetToolTip(RefreshButton, Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57022), EmbeddedStrings.ReadPackedString(57083)));
            TipProvider.SetToolTip(SaveButton, Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57092), EmbeddedStrings.ReadPackedString(55467)));
            TipProvider.SetToolTip(ZoomInButton, Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57155), EmbeddedStrings.ReadPackedString(57216)));
            TipProvider.SetToolTip(ImportButton, Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57225), EmbeddedStrings.ReadPackedString(20069)));
            TipProvider.SetToolTip(PrintButton, Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57288), EmbeddedStrings.ReadPackedString(57349)));
            TipProvider.SetToolTip(CloseButton, Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57358), EmbeddedStrings.ReadPackedString(57419)));
            TipProvider.SetToolTip(ExportButton, Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57428), EmbeddedStrings.ReadPackedString(57487)));
            TipProvider.SetToolTip(ZoomOutButton, Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57494), EmbeddedStrings.ReadPackedString(57559)));

            // Six more members follow, each filled from its own middle argument. None of them is
            // tied to a control in this method.
            ManholeCode = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57572), EmbeddedStrings.ReadPackedString(57613));
            ObservationNote = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57634), EmbeddedStrings.ReadPackedString(57689));
            ReviewerName = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57728), EmbeddedStrings.ReadPackedString(57769));
            ApprovalDate = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57790), EmbeddedStrings.ReadPackedString(57851));
            ReportDate = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57896), EmbeddedStrings.ReadPackedString(57937));
            SiteCode = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(57958), EmbeddedStrings.ReadPackedString(58031));

            // TabPages is indexed by position, so DetailTabs needs at least three pages. The
            // assignments run in the order 0, 2, 1, with the PipeCode member set between them.
            DetailTabs.TabPages[0].Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(58080), EmbeddedStrings.ReadPackedString(58155));
            PipeCode = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(58178), EmbeddedStrings.ReadPackedString(58253));
            DetailTabs.TabPages[2].Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(58278), EmbeddedStrings.ReadPackedString(58353));
            // This lookup builds its path inline instead of using filePath. The concatenation
            // gives the same value as long as CurrentLanguage has not changed since the start. Its
            // middle argument is the same packed string used for PipeCode two lines up, paired
            // with a different last argument.
            DetailTabs.TabPages[1].Text = Translator.GetText(EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage, EmbeddedStrings.ReadPackedString(58178), EmbeddedStrings.ReadPackedString(36466));

            // These positional lookups need mainTabs to have at least two pages.
            mainTabs.TabPages[0].Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(58394), EmbeddedStrings.ReadPackedString(12690));
            mainTabs.TabPages[1].Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(58469), EmbeddedStrings.ReadPackedString(58544));

            // Fifteen members are set in a row, each assigned the raw GetText result. Their order
            // does not matter here, since none of them reads another.
            DomainName = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(58583), EmbeddedStrings.ReadPackedString(58638));
            ServerName = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(58667), EmbeddedStrings.ReadPackedString(58716));
            QueryText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(58739), EmbeddedStrings.ReadPackedString(58808));
            LoginName = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(58853), EmbeddedStrings.ReadPackedString(58932));
            DatabaseName = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(58987), EmbeddedStrings.ReadPackedString(42049));
            TableName = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(59022), EmbeddedStrings.ReadPackedString(42087));
            ImageFile = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(59055), EmbeddedStrings.ReadPackedString(59104));
            ReportFile = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(59127), EmbeddedStrings.ReadPackedString(59192));
            BackupPath = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(59241), EmbeddedStrings.ReadPackedString(59316));
            ThemeName = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(59371), EmbeddedStrings.ReadPackedString(59456));
            FontName = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(59523), EmbeddedStrings.ReadPackedString(59632));
            LanguageCode = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(59731), EmbeddedStrings.ReadPackedString(59794));
            ProjectCode = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(59833), EmbeddedStrings.ReadPackedString(59906));
            ClientCode = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(59981), EmbeddedStrings.ReadPackedString(60072));
            SegmentCode = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(60143), EmbeddedStrings.ReadPackedString(60216));

            // Text and ToolTipText on these buttons come from separate lookups with different
            // middle arguments, so each pair is set independently.
            NewButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(60265), EmbeddedStrings.ReadPackedString(60328));
            NewButton.ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(60341), EmbeddedStrings.ReadPackedString(60428));
            OpenButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(60465), EmbeddedStrings.ReadPackedString(146));
            OpenButton.ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(60524), EmbeddedStrings.ReadPackedString(60607));
            PrintToolButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(60640), EmbeddedStrings.ReadPackedString(6255));
            PrintToolButton.ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(60703), EmbeddedStrings.ReadPackedString(60790));
            // The two labels get Text only, and the two combos get ToolTipText only.
            FilterLabel.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(60827), EmbeddedStrings.ReadPackedString(60896));
            SortLabel.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(60929), EmbeddedStrings.ReadPackedString(60996));
            FilterCombo.ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(61027), EmbeddedStrings.ReadPackedString(61118));
            SortCombo.ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(61177), EmbeddedStrings.ReadPackedString(61272));
            UndoButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(61335), EmbeddedStrings.ReadPackedString(61380));
            UndoButton.ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(61399), EmbeddedStrings.ReadPackedString(61468));
            PasteButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(51227), EmbeddedStrings.ReadPackedString(51280));
            PasteButton.ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(51307), EmbeddedStrings.ReadPackedString(51384));
            DeleteButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(61519), EmbeddedStrings.ReadPackedString(61568));
            DeleteButton.ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(61601), EmbeddedStrings.ReadPackedString(61674));
            // The last argument here matches the one used for the FilePath member above, while the
            // middle argument differs.
            editButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(61729), EmbeddedStrings.ReadPackedString(56948));
            editButton.ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(61782), EmbeddedStrings.ReadPackedString(61859));
            // Copy and cut get only tooltip text; their Text is not set by this method.
            CopyButton.ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(61912), EmbeddedStrings.ReadPackedString(61975));
            CutButton.ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(62030), EmbeddedStrings.ReadPackedString(62097));

            // Grid columns are looked up by name through a packed string, so observationGrid must
            // contain a column for each name used. If a name is missing, there is no column to
            // assign to and the assignment fails.
            observationGrid.Columns[EmbeddedStrings.ReadPackedString(17050)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(62156), EmbeddedStrings.ReadPackedString(62259));
            observationGrid.Columns[EmbeddedStrings.ReadPackedString(6494)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(62300), EmbeddedStrings.ReadPackedString(62395));
            // The header is a packed prefix placed in front of the translated text, while the tip
            // on the line before is the translation alone.
            observationGrid.Columns[EmbeddedStrings.ReadPackedString(6494)].HeaderText = EmbeddedStrings.ReadPackedString(62424) + Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(62427), EmbeddedStrings.ReadPackedString(62520));
            observationGrid.Columns[EmbeddedStrings.ReadPackedString(62525)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(62530), EmbeddedStrings.ReadPackedString(17312));
            // The column name is also passed as the last argument. surveyGrid uses the same
            // pattern for its headers below.
            observationGrid.Columns[EmbeddedStrings.ReadPackedString(62525)].HeaderText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(62649), EmbeddedStrings.ReadPackedString(62525));
            observationGrid.Columns[EmbeddedStrings.ReadPackedString(62766)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(62795), EmbeddedStrings.ReadPackedString(62904));
            observationGrid.Columns[EmbeddedStrings.ReadPackedString(62957)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(62974), EmbeddedStrings.ReadPackedString(53094));
            observationGrid.Columns[EmbeddedStrings.ReadPackedString(63071)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(63088), EmbeddedStrings.ReadPackedString(63185));
            observationGrid.Columns[EmbeddedStrings.ReadPackedString(16)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(63202), EmbeddedStrings.ReadPackedString(63299));
            observationGrid.Columns[EmbeddedStrings.ReadPackedString(63328)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(63349), EmbeddedStrings.ReadPackedString(50957));

            // These five are members again, set between the grid tips and the toolbar texts. None
            // depends on the control assignments around them.
            ObservationCode = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(63450), EmbeddedStrings.ReadPackedString(63501));
            ObservationText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(63526), EmbeddedStrings.ReadPackedString(63591));
            Summary = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(63634), EmbeddedStrings.ReadPackedString(63699));
            ApplicationFolder = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(54387), EmbeddedStrings.ReadPackedString(54442));
            InfoText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(63742), EmbeddedStrings.ReadPackedString(63797));

            // These three texts reuse the last arguments given earlier to NewButton's tip,
            // OpenButton's text and PrintToolButton's text, each paired with its own middle
            // argument.
            FirstToolButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(63961), EmbeddedStrings.ReadPackedString(60428));
            SecondToolButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(64036), EmbeddedStrings.ReadPackedString(146));
            ThirdToolButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(64101), EmbeddedStrings.ReadPackedString(6255));
            ExportToolButton.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(64170), EmbeddedStrings.ReadPackedString(64235));
            InfoLabel.Text = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(64270), EmbeddedStrings.ReadPackedString(64337));

            // Four more members are set here without touching any control.
            ImportNote = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(64458), EmbeddedStrings.ReadPackedString(64531));
            ExportNote = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(64640), EmbeddedStrings.ReadPackedString(64725));
            ImportLog = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(64832), EmbeddedStrings.ReadPackedString(64901));
            ExportLog = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(64982), EmbeddedStrings.ReadPackedString(65053));

            // Each surveyGrid header lookup passes the column's own name as its last argument.
            // Only these three columns get both a header and a tip.
            surveyGrid.Columns[EmbeddedStrings.ReadPackedString(36024)].HeaderText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(49522), EmbeddedStrings.ReadPackedString(36024));
            surveyGrid.Columns[EmbeddedStrings.ReadPackedString(36024)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(49611), EmbeddedStrings.ReadPackedString(49702));
            surveyGrid.Columns[EmbeddedStrings.ReadPackedString(36983)].HeaderText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(49740), EmbeddedStrings.ReadPackedString(36983));
            surveyGrid.Columns[EmbeddedStrings.ReadPackedString(36983)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(49825), EmbeddedStrings.ReadPackedString(49912));
            surveyGrid.Columns[EmbeddedStrings.ReadPackedString(36992)].HeaderText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(49950), EmbeddedStrings.ReadPackedString(36992));
            surveyGrid.Columns[EmbeddedStrings.ReadPackedString(36992)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(50035), EmbeddedStrings.ReadPackedString(50122));
            // The remaining five columns get tips only and keep whatever header they already had.
            surveyGrid.Columns[EmbeddedStrings.ReadPackedString(53200)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(50162), EmbeddedStrings.ReadPackedString(50247));
            surveyGrid.Columns[EmbeddedStrings.ReadPackedString(65130)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(50329), EmbeddedStrings.ReadPackedString(50414));
            surveyGrid.Columns[EmbeddedStrings.ReadPackedString(65145)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(50504), EmbeddedStrings.ReadPackedString(50589));
            surveyGrid.Columns[EmbeddedStrings.ReadPackedString(47536)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(50683), EmbeddedStrings.ReadPackedString(50768));
            surveyGrid.Columns[EmbeddedStrings.ReadPackedString(52966)].ToolTipText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(50864), EmbeddedStrings.ReadPackedString(50957));

            // ErrorText is the last member set before the hand-off below.
            ErrorText = Translator.GetText(filePath, EmbeddedStrings.ReadPackedString(65168), EmbeddedStrings.ReadPackedString(65221));
            // This runs after every assignment above and receives the path already built, instead
            // of rebuilding it from CurrentLanguage.
            ApplyLocalizedTexts(filePath);
            // This is reached only if every step above completed without throwing, so together
            // with the opening entry it marks a complete run.
            Translator.Log(EmbeddedStrings.ReadPackedString(65248));
        }
	}
}
