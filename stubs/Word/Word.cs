// Stand-in for Microsoft Word, the host program the reports drive through its automation
// interface (namespaces Word and Microsoft.Office.Core); Word can't be had here. It keeps each
// document's text in memory, opens it from and saves it to a plain text file, and does on that
// text what the callers use: find and replace, typing and inserting text, copy and paste through
// the system clipboard, table rows, bookmarks and pictures. A paragraph is a line, a table row
// is a line whose cells are separated by tabs, a page ends at a form feed, and a picture is kept
// as its file name. A template marks a bookmark as {{name}}text{{/name}}; the marks are taken
// out when it is opened, and a saved document is its plain text. Headers are not apart from the
// body. Shapes are kept with their settings and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Word
{
    public enum WdSaveOptions { wdDoNotSaveChanges = 0, wdSaveChanges = -1 }
    public enum WdSaveFormat { wdFormatDocument = 0 }
    public enum WdUnits { wdCharacter = 1, wdWord = 2, wdParagraph = 4, wdLine = 5, wdStory = 6, wdScreen = 7 }
    public enum WdMovementType { wdMove = 0, wdExtend = 1 }
    public enum WdReplace { wdReplaceNone = 0, wdReplaceOne = 1, wdReplaceAll = 2 }
    public enum WdSeekView { wdSeekMainDocument = 0, wdSeekCurrentPageHeader = 9 }
    public enum WdWindowState { wdWindowStateMinimize = 2 }
    public enum WdRelativeHorizontalPosition { wdRelativeHorizontalPositionMargin = 0 }
    public enum WdRelativeVerticalPosition { wdRelativeVerticalPositionMargin = 0 }
    public enum WdParagraphAlignment { wdAlignParagraphCenter = 1 }
    public enum WdTextOrientation { wdTextOrientationDownward = 3 }

    public class ApplicationClass
    {
        internal readonly List<_Document> documents = new List<_Document>();
        internal _Document active;
        // Word's find settings are one set for all its documents.
        internal readonly Find find = new Find();
        public bool Visible;
        public WdWindowState WindowState;

        public Documents Documents { get { return new Documents(this); } }
        public Document ActiveDocument { get { return (Document)active; } }
        public Window ActiveWindow { get { return active.ActiveWindow; } }
        public Selection Selection { get { return active.ActiveWindow.Selection; } }

        public float CentimetersToPoints(float Centimeters) { return Centimeters * 72f / 2.54f; }

        // wdSaveChanges saves every document that has a file; any other choice saves nothing.
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (_Document.Number(SaveChanges, 0) == (int)WdSaveOptions.wdSaveChanges)
                documents.ForEach(document => document.Save());
            documents.Clear();
            active = null;
        }
    }

    public class Documents
    {
        private readonly ApplicationClass application;
        internal Documents(ApplicationClass application) { this.application = application; }

        public Document Add(ref object Template, ref object NewTemplate) { return Load(Template as string, null); }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format)
        {
            return Load((string)FileName, (string)FileName);
        }

        private Document Load(string file, string path)
        {
            Document document = new Document(application, file) { path = path };
            application.documents.Add(document);
            document.Activate();
            return document;
        }
    }

    public class _Document
    {
        internal readonly ApplicationClass application;
        internal string text = "";
        internal string path;
        internal readonly Dictionary<string, int[]> marks = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Window window;
        public readonly PageSetup PageSetup = new PageSetup();
        public readonly Shapes Shapes;
        public readonly Bookmarks Bookmarks;

        internal _Document(ApplicationClass application, string file)
        {
            this.application = application;
            window = new Window(this);
            Shapes = new Shapes(this);
            Bookmarks = new Bookmarks(this);
            if (file == null)
                return;
            string source = Lines(File.ReadAllText(file));
            Dictionary<string, int> opened = new Dictionary<string, int>();
            StringBuilder plain = new StringBuilder();
            int from = 0;
            foreach (Match mark in Regex.Matches(source, @"\{\{(/?)([^{}]+)\}\}"))
            {
                plain.Append(source, from, mark.Index - from);
                from = mark.Index + mark.Length;
                string name = mark.Groups[2].Value;
                if (mark.Groups[1].Length == 0)
                    opened[name] = plain.Length;
                else if (opened.ContainsKey(name))
                    marks[name] = new[] { opened[name], plain.Length };
            }
            text = plain.Append(source, from, source.Length - from).ToString();
        }

        public ApplicationClass Application { get { return application; } }
        public Window ActiveWindow { get { return window; } }

        public void Activate() { application.active = this; }

        public Range Range(ref object Start, ref object End) { return new Range(this, Number(Start, 0), Number(End, text.Length)); }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter)
        {
            path = (string)FileName;
            Save();
        }

        public void Save()
        {
            if (path != null)
                File.WriteAllText(path, text.Replace("\r", Environment.NewLine));
        }

        // Replaces the text from start to end; bookmarks and the selection keep to their text,
        // and a bookmark whose text is all taken away goes with it. Returns the inserted length.
        internal int Edit(int start, int end, string insert)
        {
            insert = Lines(insert ?? "");
            text = text.Substring(0, start) + insert + text.Substring(end);
            Func<int, int> map = p => p >= end ? p + insert.Length - (end - start) : p > start ? start + insert.Length : p;
            foreach (string name in new List<string>(marks.Keys))
            {
                int[] mark = marks[name];
                if (end > start && mark[0] >= start && mark[1] <= end)
                    marks.Remove(name);
                else
                    marks[name] = new[] { map(mark[0]), map(mark[1]) };
            }
            Selection selection = window.Selection;
            if (selection.document == this)
                selection.Set(this, map(selection.start), map(selection.end));
            return insert.Length;
        }

        internal int LineStart(int position) { return position == 0 ? 0 : text.LastIndexOf('\r', position - 1) + 1; }

        internal int Next(char mark, int position)
        {
            int found = text.IndexOf(mark, position);
            return found < 0 ? text.Length : found;
        }

        // Word's paragraph mark is a carriage return.
        private static string Lines(string value) { return value.Replace("\r\n", "\r").Replace('\n', '\r'); }

        internal static int Number(object value, int missing) { return value == null || value is Missing ? missing : Convert.ToInt32(value); }
    }

    public class Document : _Document
    {
        internal Document(ApplicationClass application, string file) : base(application, file) { }
    }

    public class Window
    {
        public readonly Selection Selection;
        public readonly Pane ActivePane = new Pane();
        internal Window(_Document document) { Selection = new Selection(document); }
    }

    public class Pane { public readonly View View = new View(); }

    public class View { public WdSeekView SeekView; }

    public class PageSetup { public float PageWidth = 21f * 72f / 2.54f; }

    public class Font { public float Size = 12f; }

    public class _ParagraphFormat { public WdParagraphAlignment Alignment; }

    public class Range
    {
        internal readonly _Document document;
        internal readonly int start, end;
        internal Range(_Document document, int start, int end) { this.document = document; this.start = start; this.end = end; }

        // Word gives no text for an empty range.
        public string Text { get { return end > start ? document.text.Substring(start, end - start) : null; } }

        public void Select() { document.application.Selection.Set(document, start, end); }

        public void Copy() { Clip.Text = Text; }

        public int Delete(ref object Unit, ref object Count) { document.Edit(start, end, ""); return 1; }
    }

    public class Selection
    {
        internal _Document document;
        internal int start, end;
        // Set when whole rows are selected: a paste then puts the copied rows above them.
        private bool rows;
        public readonly Font Font = new Font();
        public readonly _ParagraphFormat ParagraphFormat = new _ParagraphFormat();
        public WdTextOrientation Orientation;
        public Shape ShapeRange;

        internal Selection(_Document document) { this.document = document; }

        internal void Set(_Document document, int start, int end)
        {
            this.document = document;
            this.start = start;
            this.end = end;
            rows = false;
        }

        public int Start { get { return start; } }
        public int End { get { return end; } }
        public Range Range { get { return new Range(document, start, end); } }
        public InlineShapes InlineShapes { get { return new InlineShapes(this); } }

        public Find Find
        {
            get
            {
                Find find = document.application.find;
                find.selection = this;
                return find;
            }
        }

        public int HomeKey(ref object Unit, ref object Extend)
        {
            return Move(_Document.Number(Unit, (int)WdUnits.wdLine) == (int)WdUnits.wdStory ? 0 : document.LineStart(start), Extend, true);
        }

        public int EndKey(ref object Unit, ref object Extend)
        {
            return Move(_Document.Number(Unit, (int)WdUnits.wdLine) == (int)WdUnits.wdStory ? document.text.Length : document.Next('\r', end), Extend, false);
        }

        // A line or paragraph down goes to the start of the next line, a screen down to the
        // start of the next page.
        public int MoveDown(ref object Unit, ref object Count, ref object Extend)
        {
            char mark = _Document.Number(Unit, (int)WdUnits.wdLine) == (int)WdUnits.wdScreen ? '\f' : '\r';
            int position = end;
            for (int i = 0; i < _Document.Number(Count, 1) && position < document.text.Length; i++)
                position = Math.Min(document.Next(mark, position) + 1, document.text.Length);
            return Move(position, Extend, false);
        }

        private int Move(int position, object extend, bool home)
        {
            int moved = Math.Abs(position - (home ? start : end));
            if (_Document.Number(extend, 0) == (int)WdMovementType.wdExtend)
                Set(document, home ? position : start, home ? end : position);
            else
                Set(document, position, position);
            return moved;
        }

        // A selection is deleted as one unit; an insertion point deletes count characters or
        // words (a word with the spaces after it) forward.
        public int Delete(ref object Unit, ref object Count)
        {
            int to = end, count = start == end ? _Document.Number(Count, 1) : 1;
            string text = document.text;
            for (int i = 0; start == end && i < count && to < text.Length; i++)
            {
                int from = to;
                if (_Document.Number(Unit, (int)WdUnits.wdCharacter) == (int)WdUnits.wdWord)
                    while (to < text.Length && char.IsLetterOrDigit(text[to])) to++;
                if (to == from) to++;
                if (_Document.Number(Unit, (int)WdUnits.wdCharacter) == (int)WdUnits.wdWord)
                    while (to < text.Length && text[to] == ' ') to++;
            }
            int at = start;
            document.Edit(at, to, "");
            Set(document, at, at);
            return count;
        }

        public void Copy() { Clip.Text = document.text.Substring(start, end - start); }

        public void Cut()
        {
            Copy();
            TypeText("");
        }

        public void Paste()
        {
            if (!rows)
            {
                TypeText(Clip.Text);
                return;
            }
            int from = start, to = end, length = document.Edit(from, from, Clip.Text);
            Set(document, from + length, to + length);
            rows = true;
        }

        public void WholeStory() { Set(document, 0, document.text.Length); }

        public void SelectRow()
        {
            Set(document, document.LineStart(start), Math.Min(document.Next('\r', end) + 1, document.text.Length));
            rows = true;
        }

        public void InsertRows(ref object NumRows)
        {
            int at = document.LineStart(start);
            document.Edit(at, at, new string('\r', _Document.Number(NumRows, 1)));
            Set(document, at, at);
        }

        public void TypeText(string Text)
        {
            int at = start, length = document.Edit(start, end, Text);
            Set(document, at + length, at + length);
        }

        public void TypeParagraph() { TypeText("\r"); }

        public void InsertAfter(string Text)
        {
            int from = start, to = end;
            Set(document, from, to + document.Edit(to, to, Text));
        }

        public void Collapse(ref object Direction)
        {
            if (_Document.Number(Direction, 1) == 1)
                end = start;
            else
                start = end;
        }
    }

    public class Find
    {
        internal Selection selection;
        public string Text = "";
        public bool MatchWholeWord;
        public readonly Replacement Replacement = new Replacement();

        // Plain text has no formatting to clear.
        public void ClearFormatting() { }

        // Searches forward from the selection. Missing arguments take the settings above; a found
        // text is selected, or replaced (once or to the end) and the last replacement selected.
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards,
            ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format,
            ref object ReplaceWith, ref object Replace)
        {
            string find = FindText as string ?? Text;
            bool whole = MatchWholeWord is bool ? (bool)MatchWholeWord : this.MatchWholeWord;
            StringComparison comparison = MatchCase is bool && (bool)MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            string with = ReplaceWith as string ?? Replacement.Text;
            int mode = _Document.Number(Replace, (int)WdReplace.wdReplaceNone);
            _Document document = selection.document;
            bool found = false;
            for (int at = selection.start; find.Length > 0 && (at = document.text.IndexOf(find, at, comparison)) >= 0; )
            {
                string text = document.text;
                if (whole && (at > 0 && IsWordCharacter(text[at - 1]) || at + find.Length < text.Length && IsWordCharacter(text[at + find.Length])))
                {
                    at++;
                    continue;
                }
                found = true;
                int length = mode == (int)WdReplace.wdReplaceNone ? find.Length : document.Edit(at, at + find.Length, with);
                selection.Set(document, at, at + length);
                if (mode != (int)WdReplace.wdReplaceAll)
                    break;
                at += length;
            }
            return found;
        }

        private static bool IsWordCharacter(char c) { return char.IsLetterOrDigit(c) || c == '_'; }
    }

    public class Replacement
    {
        public string Text = "";
        public void ClearFormatting() { }
    }

    public class Bookmarks
    {
        private readonly _Document document;
        internal Bookmarks(_Document document) { this.document = document; }

        // Throws when the document has no bookmark of that name, as Word does.
        public Bookmark Item(ref object Index)
        {
            int[] mark = document.marks[(string)Index];
            return new Bookmark(new Range(document, mark[0], mark[1]));
        }
    }

    public class Bookmark
    {
        public readonly Range Range;
        internal Bookmark(Range range) { Range = range; }
        public void Select() { Range.Select(); }
    }

    public class InlineShapes
    {
        private readonly Selection selection;
        internal InlineShapes(Selection selection) { this.selection = selection; }

        // The picture takes the selection's place, kept as its file name; the selection then
        // stands after it. A missing file fails, as in Word.
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            if (!File.Exists(FileName))
                throw new FileNotFoundException(FileName);
            selection.TypeText(FileName);
            return new InlineShape();
        }
    }

    public class InlineShape { }

    public class Shapes
    {
        private readonly _Document document;
        internal readonly List<Shape> items = new List<Shape>();
        internal Shapes(_Document document) { this.document = document; }

        public Shape AddLine(float BeginX, float BeginY, float EndX, float EndY, ref object Anchor)
        {
            return Add(new Shape(document, false) { Left = BeginX, Top = BeginY, Width = EndX - BeginX, Height = EndY - BeginY });
        }

        public Shape AddShape(int Type, float Left, float Top, float Width, float Height, ref object Anchor)
        {
            return Add(new Shape(document, false) { Left = Left, Top = Top, Width = Width, Height = Height });
        }

        public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height, ref object Anchor)
        {
            return Add(new Shape(document, true) { Left = Left, Top = Top, Width = Width, Height = Height });
        }

        public FreeformBuilder BuildFreeform(MsoEditingType EditingType, float X1, float Y1)
        {
            return new FreeformBuilder(this, new Shape(document, false) { Left = X1, Top = Y1 });
        }

        internal Shape Add(Shape shape)
        {
            items.Add(shape);
            return shape;
        }
    }

    public class FreeformBuilder
    {
        private readonly Shapes shapes;
        private readonly Shape shape;
        internal FreeformBuilder(Shapes shapes, Shape shape) { this.shapes = shapes; this.shape = shape; }

        // The curve's nodes are not drawn, so only the shape's box is kept.
        public void AddNodes(MsoSegmentType SegmentType, MsoEditingType EditingType, float X1, float Y1, float X2, float Y2, float X3, float Y3)
        {
            shape.Width = Math.Max(shape.Width, X1 - shape.Left);
            shape.Height = Math.Max(shape.Height, Y1 - shape.Top);
        }

        public Shape ConvertToShape(ref object Anchor) { return shapes.Add(shape); }
    }

    public class Shape
    {
        private readonly _Document document;
        public MsoTriState LockAspectRatio;
        public float Height, Width, Left, Top, Rotation;
        public WdRelativeHorizontalPosition RelativeHorizontalPosition;
        public WdRelativeVerticalPosition RelativeVerticalPosition;
        public readonly LineFormat Line = new LineFormat();
        // Only a text box holds text.
        public readonly TextFrame TextFrame;

        internal Shape(_Document document, bool textBox)
        {
            this.document = document;
            if (textBox)
                TextFrame = new TextFrame(new Document(document.application, null));
        }

        // Selecting a text box puts the insertion point at the end of its text.
        public void Select(ref object Replace)
        {
            Selection selection = document.application.Selection;
            if (TextFrame != null)
                selection.Set(TextFrame.story, TextFrame.story.text.Length, TextFrame.story.text.Length);
            selection.ShapeRange = this;
        }
    }

    public class LineFormat { public MsoTriState Visible = MsoTriState.msoTrue; }

    public class TextFrame
    {
        internal readonly _Document story;
        public float MarginLeft, MarginRight, MarginTop, MarginBottom;
        internal TextFrame(_Document story) { this.story = story; }
        public Range TextRange { get { return new Range(story, 0, story.text.Length); } }
    }

    // Word copies and pastes through the system clipboard. Windows Forms reaches it safely only
    // on the thread that runs the forms, so a call from another thread is handed to that one.
    internal static class Clip
    {
        internal static string Text
        {
            get { return OnFormsThread(() => Clipboard.GetText()); }
            set { OnFormsThread(() => { Clipboard.SetText(value); return value; }); }
        }

        private static T OnFormsThread<T>(Func<T> call)
        {
            FormCollection forms = System.Windows.Forms.Application.OpenForms;
            Form form = forms.Count > 0 ? forms[0] : null;
            return form != null && form.InvokeRequired ? (T)form.Invoke(call) : call();
        }
    }
}

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0 }
    public enum MsoTextOrientation { msoTextOrientationHorizontal = 1 }
    public enum MsoEditingType { msoEditingAuto = 0 }
    public enum MsoSegmentType { msoSegmentCurve = 1 }
    public enum MsoAutoShapeType { msoShapeOval = 9 }
}
