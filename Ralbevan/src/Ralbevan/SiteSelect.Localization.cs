/*
 * Refreshes the user-visible text of the SiteSelect form for the current display language. Each
 * caption, tooltip and string field is filled by Translator.Translate, which always gets the same
 * first argument plus two strings read from EmbeddedStrings by integer argument. That first
 * argument is built once from a fixed packed prefix and AppSettings.CurrentLanguage. The work is
 * bracketed by two Translator.WriteLog calls. Some results go straight onto controls; others are
 * kept in fields for the rest of the class to read.
 */
using System.Windows.Forms;
using Support;

namespace Ralbevan
{
    public partial class SiteSelect : Form
    {
        /// <summary>
        /// Sets every value from scratch on each call, so it can be run again after
        /// AppSettings.CurrentLanguage changes. It writes Text on WinForms controls, so it must run
        /// on the thread that created the form and after the designer has built those controls; an
        /// unassigned control field would throw NullReferenceException at its line. If Translate or
        /// ReadPackedString throws partway, the targets already assigned keep their new text and
        /// the rest keep their old text.
        /// </summary>
        public void SetDisplayLanguageText()
        {
            // This log call and the one at the end of the method bracket the whole refresh. The
            // log shows whether the method finished or stopped partway.
            Translator.WriteLog(EmbeddedStrings.ReadPackedString(138312));
            string str = null;
            // The language is read once, here, and reused by all later calls. If CurrentLanguage
            // changes while the method runs, that change is not seen until the next call. The
            // string is the packed prefix followed directly by the enum's ToString() text, with no
            // separator added in this code.
            str = EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString();
            // Every Translate call from here to the end, apart from the empty filter group
            // caption, passes str first. Each call then passes two packed strings, and their roles
            // are defined by Translate. The integer arguments are fixed, so the text each target
            // can get depends only on str and the packed strings.
            sitePathValue = Translator.Translate(str, EmbeddedStrings.ReadPackedString(138333), EmbeddedStrings.ReadPackedString(31508));
            xmlInstructionText = Translator.Translate(str, EmbeddedStrings.ReadPackedString(138398), EmbeddedStrings.ReadPackedString(56551));
            // Status and info labels are assigned directly. The new text shows at once without
            // reopening the form.
            this.statusLabel.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(138465), EmbeddedStrings.ReadPackedString(54442));
            this.infoLabel.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(138512), EmbeddedStrings.ReadPackedString(138565));
            this.optionsGroup.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(138580), EmbeddedStrings.ReadPackedString(138637));
            this.helpButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(138658), EmbeddedStrings.ReadPackedString(38227));
            // Tooltips go through the shared toolTip component, keyed by control. SetToolTip
            // replaces any earlier tooltip for the same control, so repeated calls do not pile up
            // entries.
            this.toolTip.SetToolTip(this.helpButton, Translator.Translate(str, EmbeddedStrings.ReadPackedString(138723), EmbeddedStrings.ReadPackedString(138802)));
            this.addSiteButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(138841), EmbeddedStrings.ReadPackedString(138908));
            this.addReportButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(138931), EmbeddedStrings.ReadPackedString(120808));
            this.toolTip.SetToolTip(this.addReportButton, Translator.Translate(str, EmbeddedStrings.ReadPackedString(138994), EmbeddedStrings.ReadPackedString(122320)));
            this.cancelButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(139071), EmbeddedStrings.ReadPackedString(139142));
            this.toolTip.SetToolTip(this.cancelButton, Translator.Translate(str, EmbeddedStrings.ReadPackedString(139169), EmbeddedStrings.ReadPackedString(139254)));
            this.finishButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(139428), EmbeddedStrings.ReadPackedString(139495));
            this.toolTip.SetToolTip(this.finishButton, Translator.Translate(str, EmbeddedStrings.ReadPackedString(139518), EmbeddedStrings.ReadPackedString(139599)));
            this.saveButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(139731), EmbeddedStrings.ReadPackedString(6255));
            this.newButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(139794), EmbeddedStrings.ReadPackedString(146));
            this.exportButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(139853), EmbeddedStrings.ReadPackedString(69552));
            // From here on, many results are stored in the cachedText fields instead of on a
            // control. Code that reads one of these fields before this method runs, or keeps a
            // copy of an older value, still shows the previous language's text.
            this.cachedText13 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(139916), EmbeddedStrings.ReadPackedString(134725));
            this.cachedText14 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(139981), EmbeddedStrings.ReadPackedString(993));
            this.cachedText15 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140020), EmbeddedStrings.ReadPackedString(134910));
            this.cachedText16 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140071), EmbeddedStrings.ReadPackedString(135090));
            this.cachedText45 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140130), EmbeddedStrings.ReadPackedString(19356));
            this.cachedText17 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140177), EmbeddedStrings.ReadPackedString(140230));
            this.cachedText18 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140257), EmbeddedStrings.ReadPackedString(140304));
            this.cachedText19 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140323), EmbeddedStrings.ReadPackedString(140394));
            this.cachedText20 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140519), EmbeddedStrings.ReadPackedString(140558));
            this.cachedText21 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140569), EmbeddedStrings.ReadPackedString(140624));
            // Reuses the same second argument as cancelButton text (139142), and surveyFileName
            // later does too. The first arguments differ, so the three results can still differ;
            // changing the packed entry at 139142 touches all three calls.
            this.cachedText22 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140683), EmbeddedStrings.ReadPackedString(139142));
            this.cachedText23 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140736), EmbeddedStrings.ReadPackedString(140803));
            this.cachedText24 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140924), EmbeddedStrings.ReadPackedString(139495));
            this.cachedText25 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(140973), EmbeddedStrings.ReadPackedString(36466));
            this.cachedText26 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141012), EmbeddedStrings.ReadPackedString(56770));
            this.cachedText27 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141083), EmbeddedStrings.ReadPackedString(56948));
            this.cachedText28 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141136), EmbeddedStrings.ReadPackedString(133417));
            // The filter group caption is blanked rather than translated, so the group box shows
            // no title in any language. It is the only target in the method not set from
            // Translate.
            this.filterGroup.Text = string.Empty;
            // The filter check box and the two site buttons that follow take their text like the
            // other controls. Only the enclosing group's caption was cleared.
            this.filterCheckBox.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141211), EmbeddedStrings.ReadPackedString(141252));
            this.SiteOneButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141279), EmbeddedStrings.ReadPackedString(141320));
            this.SiteTwoButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141345), EmbeddedStrings.ReadPackedString(141398));
            // The five radio buttons (all, active, archived, custom, recent) are given text
            // independently. Nothing here changes which one is checked, so a retranslation keeps
            // the current filter choice.
            this.allRadio.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141445), EmbeddedStrings.ReadPackedString(49394));
            this.activeRadio.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141494), EmbeddedStrings.ReadPackedString(141543));
            this.archivedRadio.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141562), EmbeddedStrings.ReadPackedString(141611));
            this.customRadio.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141632), EmbeddedStrings.ReadPackedString(141681));
            this.recentRadio.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141700), EmbeddedStrings.ReadPackedString(141749));
            // The end date label is set before the start date label. The order has no effect
            // because each assignment stands alone.
            this.endDateLabel.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141774), EmbeddedStrings.ReadPackedString(109004));
            this.startDateLabel.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141817), EmbeddedStrings.ReadPackedString(109040));
            this.allClientsCheck.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141856), EmbeddedStrings.ReadPackedString(49082));
            this.clientFilterCheck.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141905), EmbeddedStrings.ReadPackedString(36262));
            this.showArchivedCheck.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(141958), EmbeddedStrings.ReadPackedString(86325));
            // The cachedText fields are numbered without a visible pattern. The number in a field
            // name does not match its place in this method, so search by field name, not by
            // position.
            this.cachedText44 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(142007), EmbeddedStrings.ReadPackedString(142070));
            this.cachedText48 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(142117), EmbeddedStrings.ReadPackedString(6255));
            this.cachedText49 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(142192), EmbeddedStrings.ReadPackedString(38976));
            this.cachedText50 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(142249), EmbeddedStrings.ReadPackedString(58638));
            this.cachedText51 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(142304), EmbeddedStrings.ReadPackedString(142373));
            this.cachedText52 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(142418), EmbeddedStrings.ReadPackedString(142505));
            this.cachedText53 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(142582), EmbeddedStrings.ReadPackedString(142665));
            this.cachedText54 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(142740), EmbeddedStrings.ReadPackedString(142791));
            this.cachedText46 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(142820), EmbeddedStrings.ReadPackedString(42049));
            this.cachedText47 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(142855), EmbeddedStrings.ReadPackedString(42087));
            // ToolTipText is a property of a tool strip item, so addButton's tooltip is set on the
            // item itself and not through the toolTip component. Its Text is set much later, at
            // the line assigning addButton.Text.
            this.addButton.ToolTipText = Translator.Translate(str, EmbeddedStrings.ReadPackedString(142888), EmbeddedStrings.ReadPackedString(142981));
            // The path and name fields from here down are plain strings filled by Translate.
            // Whatever reads them gets the value from the most recent call of this method.
            this.exportPath = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143072), EmbeddedStrings.ReadPackedString(37749));
            this.importPath = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143117), EmbeddedStrings.ReadPackedString(37851));
            this.folderName = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143182), EmbeddedStrings.ReadPackedString(37967));
            this.backupPath = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143239), EmbeddedStrings.ReadPackedString(38055));
            this.pendingName = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143276), EmbeddedStrings.ReadPackedString(38135));
            this.draftPath = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143327), EmbeddedStrings.ReadPackedString(73536));
            this.archivePath = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143372), EmbeddedStrings.ReadPackedString(73616));
            // okButtonText and cancelButtonText are kept as strings, separate from the form's
            // cancelButton control set earlier. They are also assigned without the this qualifier
            // used on most other fields.
            okButtonText = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143425), EmbeddedStrings.ReadPackedString(9817));
            cancelButtonText = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143458), EmbeddedStrings.ReadPackedString(1311));
            // cachedText01 to cachedText09 are filled in a row with increasing first integer
            // arguments. Their second arguments are all distinct packed entries within this block.
            this.cachedText01 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143499), EmbeddedStrings.ReadPackedString(143544));
            this.cachedText02 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143569), EmbeddedStrings.ReadPackedString(143630));
            this.cachedText03 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143776), EmbeddedStrings.ReadPackedString(143831));
            this.cachedText04 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(143936), EmbeddedStrings.ReadPackedString(143997));
            this.cachedText05 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(144038), EmbeddedStrings.ReadPackedString(144109));
            this.cachedText06 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(144190), EmbeddedStrings.ReadPackedString(144255));
            this.cachedText07 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(144302), EmbeddedStrings.ReadPackedString(144371));
            this.cachedText08 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(144424), EmbeddedStrings.ReadPackedString(144485));
            this.cachedText09 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(144530), EmbeddedStrings.ReadPackedString(144585));
            // sourcePath, targetPath and workPath are translated values like the labels. Their
            // content is whatever Translate returns for the current language.
            this.sourcePath = Translator.Translate(str, EmbeddedStrings.ReadPackedString(144622), EmbeddedStrings.ReadPackedString(38796));
            this.targetPath = Translator.Translate(str, EmbeddedStrings.ReadPackedString(144663), EmbeddedStrings.ReadPackedString(144716));
            this.workPath = Translator.Translate(str, EmbeddedStrings.ReadPackedString(144741), EmbeddedStrings.ReadPackedString(144802));
            this.cachedText10 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(144845), EmbeddedStrings.ReadPackedString(116312));
            // The browse description is stored in a field here. It affects only what is later
            // built from that field, not any dialog already shown.
            this.browseDescription = Translator.Translate(str, EmbeddedStrings.ReadPackedString(144906), EmbeddedStrings.ReadPackedString(144971));
            this.cachedText11 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145088), EmbeddedStrings.ReadPackedString(145155));
            this.cachedText12 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145206), EmbeddedStrings.ReadPackedString(145253));
            // cachedText30 to cachedText43 continue the stored strings. cachedText33 is not
            // assigned anywhere in this method.
            this.cachedText30 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145280), EmbeddedStrings.ReadPackedString(133639));
            this.cachedText31 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145337), EmbeddedStrings.ReadPackedString(133751));
            this.cachedText32 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145412), EmbeddedStrings.ReadPackedString(133859));
            // Shares its second argument (69552) with exportButton text, set near the top.
            this.cachedText34 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145451), EmbeddedStrings.ReadPackedString(69552));
            this.cachedText35 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145492), EmbeddedStrings.ReadPackedString(10629));
            this.cachedText36 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145539), EmbeddedStrings.ReadPackedString(133911));
            this.cachedText37 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145574), EmbeddedStrings.ReadPackedString(133991));
            this.cachedText38 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145635), EmbeddedStrings.ReadPackedString(134097));
            this.cachedText39 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145700), EmbeddedStrings.ReadPackedString(134205));
            this.cachedText40 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145761), EmbeddedStrings.ReadPackedString(134301));
            this.cachedText41 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145814), EmbeddedStrings.ReadPackedString(134415));
            this.cachedText42 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145895), EmbeddedStrings.ReadPackedString(134527));
            this.cachedText43 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(145942), EmbeddedStrings.ReadPackedString(134617));
            // xmlRootText shares its second argument (54442) with statusLabel, and rootNodeName
            // shares 36262 with clientFilterCheck. Editing either packed entry touches both calls
            // in its pair.
            xmlRootText = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146005), EmbeddedStrings.ReadPackedString(54442));
            rootNodeName = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146060), EmbeddedStrings.ReadPackedString(36262));
            currentSurveyName = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146115), EmbeddedStrings.ReadPackedString(36198));
            // EditSchemaName and exportFileName share second argument 59104.
            EditSchemaName = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146166), EmbeddedStrings.ReadPackedString(59104));
            this.cachedText55 = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146215), EmbeddedStrings.ReadPackedString(58808));
            // The tool buttons and addButton.Text are set after all the cached strings. Until this
            // point in a first call, they still show their designer text.
            this.editButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146284), EmbeddedStrings.ReadPackedString(146));
            this.deleteToolButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146325), EmbeddedStrings.ReadPackedString(6255));
            this.contextActionButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146370), EmbeddedStrings.ReadPackedString(22591));
            // Together with the ToolTipText assignment earlier, this completes addButton's visible
            // strings.
            this.addButton.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146411), EmbeddedStrings.ReadPackedString(36503));
            // Fields from here to pendingSurveyName reuse second arguments seen earlier for
            // buttons and tooltips: 138908, 139142, 139254, 120808, 122320, 139495, 139599 and
            // 56948. Each is paired with its own first argument.
            this.clientFileName = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146456), EmbeddedStrings.ReadPackedString(138908));
            this.rootEditToolTip = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146511), EmbeddedStrings.ReadPackedString(146588));
            this.surveyFileName = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146659), EmbeddedStrings.ReadPackedString(139142));
            this.clientNodeText = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146718), EmbeddedStrings.ReadPackedString(139254));
            this.siteNodeText = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146785), EmbeddedStrings.ReadPackedString(120808));
            this.siteEditToolTip = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146836), EmbeddedStrings.ReadPackedString(122320));
            this.jobFolderPath = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146895), EmbeddedStrings.ReadPackedString(139495));
            this.selectedClientKey = Translator.Translate(str, EmbeddedStrings.ReadPackedString(146950), EmbeddedStrings.ReadPackedString(139599));
            this.exportFileName = Translator.Translate(str, EmbeddedStrings.ReadPackedString(147013), EmbeddedStrings.ReadPackedString(59104));
            this.reportEditToolTip = Translator.Translate(str, EmbeddedStrings.ReadPackedString(147068), EmbeddedStrings.ReadPackedString(147131));
            this.selectedSiteKey = Translator.Translate(str, EmbeddedStrings.ReadPackedString(147202), EmbeddedStrings.ReadPackedString(56948));
            this.reportDeleteToolTip = Translator.Translate(str, EmbeddedStrings.ReadPackedString(147261), EmbeddedStrings.ReadPackedString(147328));
            // observationText and the two search texts are stored values. A search box already
            // showing an old value is not updated by this method.
            this.observationText = Translator.Translate(str, EmbeddedStrings.ReadPackedString(147435), EmbeddedStrings.ReadPackedString(147490));
            this.clientSearchText = Translator.Translate(str, EmbeddedStrings.ReadPackedString(147513), EmbeddedStrings.ReadPackedString(147576));
            this.siteSearchText = Translator.Translate(str, EmbeddedStrings.ReadPackedString(147671), EmbeddedStrings.ReadPackedString(147722));
            this.siteImportToolTip = Translator.Translate(str, EmbeddedStrings.ReadPackedString(147741), EmbeddedStrings.ReadPackedString(147800));
            // pendingSiteName and pendingSurveyName share second argument 148211, with different
            // first arguments.
            this.pendingClientName = Translator.Translate(str, EmbeddedStrings.ReadPackedString(147940), EmbeddedStrings.ReadPackedString(148019));
            this.pendingSiteName = Translator.Translate(str, EmbeddedStrings.ReadPackedString(148136), EmbeddedStrings.ReadPackedString(148211));
            this.pendingSurveyName = Translator.Translate(str, EmbeddedStrings.ReadPackedString(148296), EmbeddedStrings.ReadPackedString(148211));
            // The context menu items reuse two second arguments. Copy, properties and open use
            // 146, which newButton and editButton also use. Rename and print use 6255, which
            // saveButton, deleteToolButton and cachedText48 also use. The export menu item shares
            // 22591 with contextActionButton.
            this.copyMenuItem.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(148375), EmbeddedStrings.ReadPackedString(146));
            this.renameMenuItem.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(148424), EmbeddedStrings.ReadPackedString(6255));
            this.propertiesMenuItem.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(148477), EmbeddedStrings.ReadPackedString(146));
            this.openMenuItem.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(148540), EmbeddedStrings.ReadPackedString(146));
            this.printMenuItem.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(148591), EmbeddedStrings.ReadPackedString(6255));
            this.exportMenuItem.Text = Translator.Translate(str, EmbeddedStrings.ReadPackedString(148646), EmbeddedStrings.ReadPackedString(22591));
            // tempFolderValue is the last value assigned before the closing log entry. It is set
            // without the this qualifier, like sitePathValue at the top of the method.
            tempFolderValue = Translator.Translate(str, EmbeddedStrings.ReadPackedString(148697), EmbeddedStrings.ReadPackedString(148758));
            // Reached only if every earlier assignment finished without an exception.
            Translator.WriteLog(EmbeddedStrings.ReadPackedString(148777));
        }
    }
}
