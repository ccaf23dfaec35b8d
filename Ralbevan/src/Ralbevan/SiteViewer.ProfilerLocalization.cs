/*
 * Sets the visible text of the SiteViewer form's menu items, buttons, group boxes, radio buttons,
 * check box, label and grid columns, and fills a set of string fields, all from one INI path. Each
 * value comes from Translator.Translate, given that path plus two strings read by
 * EmbeddedStrings.ReadPackedString from integer arguments. The method is one straight sequence
 * with no branches, loops or try blocks, so the assignments run in the order written and an
 * exception from any call stops all the ones after it. Calling it again repeats every lookup and
 * overwrites the earlier values.
 */
using Support;

namespace Ralbevan
{
    public partial class SiteViewer : System.Windows.Forms.Form
    {
        /// <summary>
        /// IniFilePath is passed unchanged to every Translator.Translate call; this method does not
        /// open, check or trim it, so whatever Translate does with that path decides the result for
        /// every control and field at once.
        /// </summary>
        private void ApplyLocalizedTexts(string IniFilePath)
        {
            // The first packed-string index differs on every line, while the second is sometimes
            // shared: 44086, for example, serves both SortRadioAsc and CustomerName.
            this.chart.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(42938), EmbeddedStrings.ReadPackedString(42910));
            this.EditMenuItem.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(43011), EmbeddedStrings.ReadPackedString(146));
            this.RenameMenuItem.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(43114), EmbeddedStrings.ReadPackedString(6255));
            this.DuplicateMenuItem.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(43221), EmbeddedStrings.ReadPackedString(43336));
            this.RemoveMenuItem.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(43359), EmbeddedStrings.ReadPackedString(43478));
            this.ShowMenuItem.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(43505), EmbeddedStrings.ReadPackedString(43618));
            this.HelpMenuItem.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(43639), EmbeddedStrings.ReadPackedString(43766));
            this.ApplyButton.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(43801), EmbeddedStrings.ReadPackedString(43886));
            this.SortGroup.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(43907), EmbeddedStrings.ReadPackedString(43980));
            // Assigning Text to these radio buttons changes only their caption; which button in
            // each group is checked is left as it was.
            this.SortRadioAsc.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(44001), EmbeddedStrings.ReadPackedString(44086));
            this.SortRadioDesc.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(44101), EmbeddedStrings.ReadPackedString(1));
            this.ViewGroup.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(44186), EmbeddedStrings.ReadPackedString(44261));
            this.ViewRadioOne.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(44276), EmbeddedStrings.ReadPackedString(44357));
            this.ViewRadioTwo.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(44368), EmbeddedStrings.ReadPackedString(44457));
            this.ScaleGroup.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(44476), EmbeddedStrings.ReadPackedString(44555));
            this.ScaleRadioOne.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(44566), EmbeddedStrings.ReadPackedString(44653));
            this.ScaleRadioTwo.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(44670), EmbeddedStrings.ReadPackedString(44753));
            this.ContentButtonOne.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(44766), EmbeddedStrings.ReadPackedString(44853));
            this.ContentButtonThree.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(44872), EmbeddedStrings.ReadPackedString(44963));
            this.ContentButtonTwo.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(44986), EmbeddedStrings.ReadPackedString(45077));

            // From here the results go into string fields instead of control properties; this
            // method only stores them and displays none of them, so they reach the screen only
            // where other code reads the fields.
            this.SelectedSiteName = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(45100), EmbeddedStrings.ReadPackedString(45173));
            this.StreetName = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(45194), EmbeddedStrings.ReadPackedString(45285));
            this.CustomerName = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(45326), EmbeddedStrings.ReadPackedString(44086));
            this.AddressLine = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(45409), EmbeddedStrings.ReadPackedString(45494));
            this.PostCode = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(45511), EmbeddedStrings.ReadPackedString(44457));
            this.PhoneNumber = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(45598), EmbeddedStrings.ReadPackedString(45701));
            this.EmailAddress = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(45740), EmbeddedStrings.ReadPackedString(45847));
            this.Notes = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(45888), EmbeddedStrings.ReadPackedString(45985));
            this.Status = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(46016), EmbeddedStrings.ReadPackedString(46117));
            this.Location = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(46148), EmbeddedStrings.ReadPackedString(46245));
            this.Description = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(46286), EmbeddedStrings.ReadPackedString(46383));
            this.EmptyProfilesMessage = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(46424), EmbeddedStrings.ReadPackedString(46519));
            this.Owner = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(46564), EmbeddedStrings.ReadPackedString(46667));
            this.Category = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(46720), EmbeddedStrings.ReadPackedString(46805));
            this.Region = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(46838), EmbeddedStrings.ReadPackedString(46937));
            this.Zone = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(47004), EmbeddedStrings.ReadPackedString(10629));
            this.Street = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(47113), EmbeddedStrings.ReadPackedString(47190));
            this.Town = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(47213), EmbeddedStrings.ReadPackedString(47312));
            this.warningTitle = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(47361), EmbeddedStrings.ReadPackedString(47444));
            this.County = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(47465), EmbeddedStrings.ReadPackedString(47536));
            this.Country = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(47551), EmbeddedStrings.ReadPackedString(47646));
            // ContactName and JobNumber pass the same first packed string (47677), so the only
            // input that differs between these two calls is the second string.
            this.ContactName = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(47677), EmbeddedStrings.ReadPackedString(47778));
            this.JobNumber = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(47677), EmbeddedStrings.ReadPackedString(47815));
            this.SurveyCode = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(47854), EmbeddedStrings.ReadPackedString(47959));
            this.ExportPath = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(48028), EmbeddedStrings.ReadPackedString(48121));
            // BottomButton is a control set among the field assignments; none of these lines reads
            // a value that another line sets, so their order here carries no dependency.
            this.BottomButton.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(48162), EmbeddedStrings.ReadPackedString(24976));
            this.InspectionNote = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(48265), EmbeddedStrings.ReadPackedString(48352));

            // Grid columns are looked up by a name that is also read from EmbeddedStrings, so that
            // name must match a column already in DetailGrid; the string indexer of
            // DataGridViewColumnCollection yields null for an unknown name, and the HeaderText
            // assignment would then throw.
            this.DetailGrid.Columns[EmbeddedStrings.ReadPackedString(48365)].HeaderText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(48382), EmbeddedStrings.ReadPackedString(48524));
            this.DetailGrid.Columns[EmbeddedStrings.ReadPackedString(48543)].HeaderText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(48560), EmbeddedStrings.ReadPackedString(48702));

            this.AnnotateModeBox.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(48711), EmbeddedStrings.ReadPackedString(48812));
            // OptionOneCheck reuses second string 44261, the same one ViewGroup uses, and differs
            // from that call only in its first string.
            this.OptionOneCheck.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(48827), EmbeddedStrings.ReadPackedString(44261));
            // The four filter radios are set in the order Pending, Closed, All, Open; as with the
            // other radio groups, only their captions change, not their Checked state.
            this.FilterGroup.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(48916), EmbeddedStrings.ReadPackedString(12690));
            this.FilterRadioPending.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(48997), EmbeddedStrings.ReadPackedString(49082));
            this.FilterRadioClosed.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(49091), EmbeddedStrings.ReadPackedString(49184));
            this.FilterRadioAll.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(49201), EmbeddedStrings.ReadPackedString(49294));
            this.FilterRadioOpen.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(49311), EmbeddedStrings.ReadPackedString(49394));
            this.OptionsGroup.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(49401), EmbeddedStrings.ReadPackedString(49492));

            // The first three ResultGrid columns each get both a header and a tooltip, and each is
            // looked up twice by the same name: the column name string is read again for the
            // second lookup instead of being kept.
            this.ResultGrid.Columns[EmbeddedStrings.ReadPackedString(49503)].HeaderText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(49522), EmbeddedStrings.ReadPackedString(36024));
            // A column's ToolTipText is the hover text for its header and is set independently of
            // HeaderText, so a header can keep one language's text while its tooltip is
            // translated.
            this.ResultGrid.Columns[EmbeddedStrings.ReadPackedString(49503)].ToolTipText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(49611), EmbeddedStrings.ReadPackedString(49702));
            this.ResultGrid.Columns[EmbeddedStrings.ReadPackedString(49725)].HeaderText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(49740), EmbeddedStrings.ReadPackedString(36983));
            this.ResultGrid.Columns[EmbeddedStrings.ReadPackedString(49725)].ToolTipText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(49825), EmbeddedStrings.ReadPackedString(49912));
            this.ResultGrid.Columns[EmbeddedStrings.ReadPackedString(49935)].HeaderText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(49950), EmbeddedStrings.ReadPackedString(36992));
            this.ResultGrid.Columns[EmbeddedStrings.ReadPackedString(49935)].ToolTipText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(50035), EmbeddedStrings.ReadPackedString(50122));
            // The remaining five columns get only a ToolTipText here; their HeaderText keeps
            // whatever value it had before this method ran.
            this.ResultGrid.Columns[EmbeddedStrings.ReadPackedString(50145)].ToolTipText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(50162), EmbeddedStrings.ReadPackedString(50247));
            this.ResultGrid.Columns[EmbeddedStrings.ReadPackedString(50308)].ToolTipText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(50329), EmbeddedStrings.ReadPackedString(50414));
            this.ResultGrid.Columns[EmbeddedStrings.ReadPackedString(50475)].ToolTipText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(50504), EmbeddedStrings.ReadPackedString(50589));
            this.ResultGrid.Columns[EmbeddedStrings.ReadPackedString(50662)].ToolTipText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(50683), EmbeddedStrings.ReadPackedString(50768));
            this.ResultGrid.Columns[EmbeddedStrings.ReadPackedString(50843)].ToolTipText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(50864), EmbeddedStrings.ReadPackedString(50957));

            // FilterText shares its second string (45494) with AddressLine, while HeaderText and
            // FooterText each use their own.
            this.FilterText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(51002), EmbeddedStrings.ReadPackedString(45494));
            this.HeaderText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(51083), EmbeddedStrings.ReadPackedString(5027));
            this.FooterText = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(51150), EmbeddedStrings.ReadPackedString(5135));
            this.ResultButton.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(51227), EmbeddedStrings.ReadPackedString(51280));
            // ResultButton gets two translations: its Text above and a hover tip registered with
            // the TipProvider ToolTip component, which holds one tip per control and replaces
            // ResultButton's earlier tip when this method runs again.
            this.TipProvider.SetToolTip(this.ResultButton, Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(51307), EmbeddedStrings.ReadPackedString(51384)));
            this.ProgressLabel.Text = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(51465), EmbeddedStrings.ReadPackedString(17050));
            this.SeriesName = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(51548), EmbeddedStrings.ReadPackedString(51637));
            // SearchTerm shares second string 44457 with ViewRadioTwo and PostCode, so these three
            // calls differ only in their first string.
            this.SearchTerm = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(51654), EmbeddedStrings.ReadPackedString(44457));
            this.TemplateName = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(51745), EmbeddedStrings.ReadPackedString(51822));
            // OutputFolder is the last assignment; the method returns nothing, so its whole effect
            // is the assigned control texts, column headers and tooltips, and string fields.
            this.OutputFolder = Translator.Translate(IniFilePath, EmbeddedStrings.ReadPackedString(51845), EmbeddedStrings.ReadPackedString(51944));
        }
    }
}
