namespace Support
{
	// The observation row that stood among PipeReportBuilder's structures; ObservationComparer2
	// orders these rows, and builds with the core classes.
	internal partial class PipeReportBuilder
	{
		public struct ObservationItem
		{
			public string ItemName;
			public string Description;
			public string Notes;
			public string SecondaryText;
			public string PictureFile;
		}
	}
}
