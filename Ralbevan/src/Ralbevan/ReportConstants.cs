using Support;

namespace Ralbevan
{
    /// <summary>
    /// The file, tag, element and unit names the survey report reads (ReportProcess.ReportData.cs).
    /// Where the code reads the same thing elsewhere through a packed string, that string is used:
    /// the survey file (SiteViewer.SurveyFiles.cs, ReportProcess.Generation.cs), its section tag
    /// (there and EditXML), its start, finish and date elements (SiteViewer.SurveyFiles.cs), the
    /// blank (ReportProcess.Generation.cs and .Observations.cs), the feet and metre suffixes
    /// (ReportProcess.CodeTextAndImages.cs, SewerParameterInput.Pictures.cs). The others are read
    /// nowhere else, so their values are unknown and left empty.
    /// </summary>
    internal static class Polaris
    {
        internal static readonly string RDK_XmlFileExtnsion = EmbeddedStrings.ReadPackedString(31232);
        internal static readonly string RDK_ReportTag = EmbeddedStrings.ReadPackedString(2300);
        internal static readonly string RDK_SEWERTag = EmbeddedStrings.ReadPackedString(2300);
        internal static readonly string RDK_DistanceFrom = EmbeddedStrings.ReadPackedString(5455);
        internal static readonly string RDK_DistanceUpTo = EmbeddedStrings.ReadPackedString(5474);
        internal static readonly string RDK_Date = EmbeddedStrings.ReadPackedString(2610);
        internal static readonly string RDK_Blank = EmbeddedStrings.ReadPackedString(416);
        internal static readonly string RDK_Feet = EmbeddedStrings.ReadPackedString(5341);
        internal static readonly string RDK_Meter = EmbeddedStrings.ReadPackedString(5349);
        internal static readonly string RDK_0Value = string.Empty;
        internal static readonly string RDK_Direction = string.Empty;
        internal static readonly string RDK_PipeMaterial = string.Empty;
        internal static readonly string RDK_PipeSize = string.Empty;
        internal static readonly string RDK_PipeShape = string.Empty;
        internal static readonly string RDK_PipeUse = string.Empty;
        internal static readonly string RDK_PipeDiameter = string.Empty;
        internal static readonly string RDK_Condition = string.Empty;
        internal static readonly string RDK_Face = string.Empty;
        internal static readonly string RDK_SeverityGrade = string.Empty;
        internal static readonly string RDK_Survey_side = string.Empty;
        internal static readonly string RDK_SurveyedLength = string.Empty;
        internal static readonly string RDK_WaterLevel = string.Empty;
    }
}

namespace Common
{
    /// <summary>
    /// The placeholders of the detail rows page and of the descriptive report
    /// (ReportProcess.ReportCodes.cs). The observation table's position and code placeholders are
    /// packed strings in ReportProcess.Observations.cs; the others are used nowhere else, so their
    /// values are unknown and left empty.
    /// </summary>
    internal static class ParameterText
    {
        internal static class Observation
        {
            internal static readonly string Position = EmbeddedStrings.ReadPackedString(153171);
            internal static readonly string GradeCode = EmbeddedStrings.ReadPackedString(12781);
            internal static readonly string GradeFull = string.Empty, JointType = string.Empty, JointDescByCode = string.Empty,
                Material = string.Empty, Type = string.Empty, Band = string.Empty, BandDesc = string.Empty,
                Dim1WHss = string.Empty, Dim1WHssDesc = string.Empty, Dim2WHss = string.Empty, Dim2WHssDesc = string.Empty,
                Percent = string.Empty, DirectionDesc = string.Empty, Clock1 = string.Empty, Clock1Desc = string.Empty,
                Clock2 = string.Empty, Clock2Desc = string.Empty, DescriptionDesc = string.Empty, ContinuousDesc = string.Empty,
                VideoPathName = string.Empty, VideoPathNameDesc = string.Empty, NotesDesc = string.Empty;
        }

        internal static class EditReport
        {
            internal static readonly string Header = string.Empty, Content = string.Empty;
        }
    }

    internal static class FileExtensions
    {
        internal static readonly string DescriptiveReport = string.Empty;
    }

    /// <summary>The section tag the report's XML files are read under (Polaris.RDK_ReportTag).</summary>
    internal static class XMLwriter
    {
        internal static readonly string ReportTag = EmbeddedStrings.ReadPackedString(2300);
    }

    /// <summary>The report unit that ReportProcess.ReportData.cs sets for metres.</summary>
    internal static class Units
    {
        internal static readonly string MetersAndCentimeters = EmbeddedStrings.ReadPackedString(5349);
    }
}
