/*
 * Builds a fixed-width text report from three XML documents and an observation file. ExportReport
 * loads the three documents and creates the output file under the survey path. It then writes six
 * header records through WriteSection, one record per selected observation through
 * WriteObservations, and a final line. Each record is a 62-character line that begins with a
 * record-type string and receives field values at the positions given by the FieldSpec tables
 * built in the constructor. WriteSection picks the source document from each FieldSpec's Section,
 * while WriteObservations matches observation element names against the SourceName values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Support
{
	internal class ReportExporter
	{
		/// <summary>
		/// Describes one field of a record: which node or element supplies it, where to read it
		/// (Section), how many characters it may occupy (Length) and where it starts in the record
		/// (Offset).
		/// </summary>
		public struct FieldSpec
		{
			public string SourceName;

			/// <summary>
			/// WriteSection reads 1 from the first document, 2 from the second and 3 from the
			/// survey document; the observation table uses 4, which WriteObservations never
			/// inspects.
			/// </summary>
			public int Section;

			public int Length;

			public int Offset;
		}

		/// <summary>
		/// Width of every written record; unused positions stay as spaces. Each table entry's
		/// Offset plus Length is at most 62, e.g. the last observation field spans 32 to 61.
		/// </summary>
		private const int RecordLength = 62;

		/// <summary>
		/// One table per header record, passed in ExportReport's order; entries are copied in list
		/// order, so where two fields overlap the later one overwrites the earlier.
		/// </summary>
		private List<FieldSpec> record1Fields;

		private List<FieldSpec> record2Fields;

		private List<FieldSpec> record3Fields;

		private List<FieldSpec> record4Fields;

		private List<FieldSpec> record5Fields;

		private List<FieldSpec> record6Fields;

		private List<FieldSpec> observationFields;

		/// <summary>
		/// Fills the field tables once; the argument order is source name, section, length, offset.
		/// Several entries share a source name, so the same node's text is placed at more than one
		/// offset.
		/// </summary>
		public ReportExporter()
		{
			record1Fields = new List<FieldSpec>();
			record2Fields = new List<FieldSpec>();
			record3Fields = new List<FieldSpec>();
			record4Fields = new List<FieldSpec>();
			record5Fields = new List<FieldSpec>();
			record6Fields = new List<FieldSpec>();
			observationFields = new List<FieldSpec>();
			record1Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(5528), 3, 12, 3));
			record1Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(78361), 1, 8, 15));
			record1Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(78780), 3, 10, 23));
			record1Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 10, 33));
			record1Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 2, 1, 43));
			record1Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(78593), 2, 3, 44));
			record1Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 2, 10, 47));
			record2Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(2610), 3, 6, 3));
			record2Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(2639), 3, 4, 9));
			record2Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(5422), 2, 30, 13));
			record2Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(78560), 2, 14, 43));
			record3Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(5455), 3, 10, 3));
			record3Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(78882), 3, 4, 13));
			record3Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 5, 17));
			record3Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 5, 22));
			record3Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(5474), 3, 10, 27));
			record3Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(78911), 3, 4, 37));
			record3Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 5, 41));
			record3Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 5, 46));
			record4Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(2863), 3, 1, 3));
			record4Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(2784), 3, 1, 4));
			record4Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(78842), 3, 4, 5));
			record4Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(78863), 3, 4, 9));
			record4Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(2765), 3, 1, 13));
			record4Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(2740), 3, 3, 14));
			record4Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(2878), 3, 4, 17));
			record4Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 2, 21));
			record4Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(5495), 3, 4, 23));
			record4Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 4, 27));
			record5Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 5, 3));
			record5Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79053), 3, 50, 8));
			record6Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(2899), 3, 3, 3));
			record6Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 44, 4));
			record6Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 1, 5));
			record6Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(2922), 3, 1, 6));
			record6Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 1, 7));
			record6Fields.Add(CreateField(EmbeddedStrings.ReadPackedString(79336), 3, 48, 8));
			// Unlike the header tables, these entries are matched by element name as observations
			// are read, not walked in list order; list order only decides which entry Find returns
			// first.
			observationFields.Add(CreateField(EmbeddedStrings.ReadPackedString(2704), 4, 4, 3));
			observationFields.Add(CreateField(EmbeddedStrings.ReadPackedString(2668), 4, 3, 7));
			observationFields.Add(CreateField(EmbeddedStrings.ReadPackedString(12293), 4, 5, 10));
			observationFields.Add(CreateField(EmbeddedStrings.ReadPackedString(12453), 4, 2, 15));
			observationFields.Add(CreateField(EmbeddedStrings.ReadPackedString(12781), 4, 4, 17));
			observationFields.Add(CreateField(EmbeddedStrings.ReadPackedString(77811), 4, 3, 21));
			observationFields.Add(CreateField(EmbeddedStrings.ReadPackedString(77886), 4, 2, 24));
			observationFields.Add(CreateField(EmbeddedStrings.ReadPackedString(77913), 4, 2, 26));
			observationFields.Add(CreateField(EmbeddedStrings.ReadPackedString(77857), 4, 4, 28));
			observationFields.Add(CreateField(EmbeddedStrings.ReadPackedString(12324), 4, 30, 32));
			observationFields.Add(CreateField(EmbeddedStrings.ReadPackedString(77834), 4, 2, 30));
		}

		private FieldSpec CreateField(string sourceName, int section, int length, int offset)
		{
			return new FieldSpec
			{
				SourceName = sourceName,
				Section = section,
				Length = length,
				Offset = offset
			};
		}

		/// <summary>
		/// Returns true only if every step completes; any exception, including a missing file or a
		/// failed conversion in the writers, is swallowed and yields false.
		/// </summary>
		public bool ExportReport(string firstPath, string secondPath, string surveyPath)
		{
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, Load does not fetch external entities or DTDs that the
				// documents refer to.
				xmlDocument.XmlResolver = null;
				// Each path is joined to its suffix by plain concatenation, so no separator is
				// added here.
				xmlDocument.Load(firstPath + EmbeddedStrings.ReadPackedString(31144));
				XmlDocument xmlDocument2 = new XmlDocument();
				xmlDocument2.XmlResolver = null;
				xmlDocument2.Load(secondPath + EmbeddedStrings.ReadPackedString(31188));
				XmlDocument xmlDocument3 = new XmlDocument();
				xmlDocument3.XmlResolver = null;
				xmlDocument3.Load(surveyPath + EmbeddedStrings.ReadPackedString(31232));
				FileInfo fileInfo = new FileInfo(surveyPath + EmbeddedStrings.ReadPackedString(66320));
				// CreateText overwrites any existing output file at this path.
				StreamWriter streamWriter = fileInfo.CreateText();
				// The six header records are written in a fixed order before the observation
				// records and the closing line.
				WriteSection(streamWriter, xmlDocument, xmlDocument2, xmlDocument3, EmbeddedStrings.ReadPackedString(152536), record1Fields);
				WriteSection(streamWriter, xmlDocument, xmlDocument2, xmlDocument3, EmbeddedStrings.ReadPackedString(152543), record2Fields);
				WriteSection(streamWriter, xmlDocument, xmlDocument2, xmlDocument3, EmbeddedStrings.ReadPackedString(152550), record3Fields);
				WriteSection(streamWriter, xmlDocument, xmlDocument2, xmlDocument3, EmbeddedStrings.ReadPackedString(152557), record4Fields);
				WriteSection(streamWriter, xmlDocument, xmlDocument2, xmlDocument3, EmbeddedStrings.ReadPackedString(152564), record5Fields);
				WriteSection(streamWriter, xmlDocument, xmlDocument2, xmlDocument3, EmbeddedStrings.ReadPackedString(152571), record6Fields);
				WriteObservations(streamWriter, surveyPath, EmbeddedStrings.ReadPackedString(152578), observationFields);
				streamWriter.WriteLine(EmbeddedStrings.ReadPackedString(152585));
				streamWriter.Close();
			}
			catch
			{
				// The writer is closed only on the success path above.
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds one record: a 62-space line with recordType at position 0, then each field's
		/// value copied to its Offset. A value shorter than Length leaves the remaining positions
		/// as spaces, and an empty value leaves the field blank.
		/// </summary>
		private void WriteSection(StreamWriter writer, XmlDocument firstDocument, XmlDocument secondDocument, XmlDocument surveyDocument, string recordType, List<FieldSpec> fields)
		{
			string result = string.Empty;
			char[] value;
			char[] padded;
			char[] record = CreateFilled(RecordLength);
			value = recordType.ToCharArray();
			value.CopyTo(record, 0);
			// The same root path is selected in all three documents; if a document lacks it, the
			// lookup below throws and ExportReport returns false.
			XmlNode firstRoot = firstDocument.SelectSingleNode(EmbeddedStrings.ReadPackedString(419));
			XmlNode surveyRoot = surveyDocument.SelectSingleNode(EmbeddedStrings.ReadPackedString(419));
			XmlNode secondRoot = secondDocument.SelectSingleNode(EmbeddedStrings.ReadPackedString(419));
			foreach (FieldSpec item in fields)
			{
				XmlNode node;
				// Default value for a Section that none of the branches below handles, which
				// leaves the field blank.
				value = CreateFilled(item.Length);
				if (item.Section == 1)
				{
					node = firstRoot.SelectSingleNode(item.SourceName);
					if (node == null)
					{
						value = CreateFilled(item.Length);
					}
					else if (node.InnerText == null)
					{
						value = CreateFilled(item.Length);
					}
					else if (node.InnerText.Length > item.Length)
					{
						value = TakeText(node, item.Length);
					}
					else
					{
						value = node.InnerText.ToCharArray();
					}
				}
				if (item.Section == 3)
				{
					node = surveyRoot.SelectSingleNode(item.SourceName);
					if (node == null)
					{
						value = CreateFilled(item.Length);
					}
					else if (node.InnerText == null)
					{
						value = CreateFilled(item.Length);
					}
					else if (EmbeddedStrings.ReadPackedString(2610) == item.SourceName)
					{
						string[] parts = node.InnerText.Trim().Split('-');
						parts[0] = parts[0].Substring(2);
						value = CreateFilled(item.Length);
						char[] part = parts[2].ToCharArray();
						part.CopyTo(value, 0);
						part = parts[1].ToCharArray();
						part.CopyTo(value, 2);
						part = parts[0].ToCharArray();
						part.CopyTo(value, 4);
					}
					else if (EmbeddedStrings.ReadPackedString(2639) == item.SourceName)
					{
						// Removes the first colon only, so "12:34" becomes "1234"; text without a
						// colon makes Remove throw, which ends the export with false.
						value = node.InnerText.Remove(node.InnerText.IndexOf(':'), 1).ToCharArray();
					}
					else if (EmbeddedStrings.ReadPackedString(78882) == item.SourceName || EmbeddedStrings.ReadPackedString(78911) == item.SourceName)
					{
						value = TakeText(node, item.Length);
						if (value.Length < item.Length && value.Length > 0)
						{
							padded = CreateFilled(item.Length, '0');
							int target = padded.Length - 1;
							// Copies from the end backwards so the value ends at the last position
							// of the padded array.
							for (int source = value.Length - 1; source >= 0; source--)
							{
								padded[target] = value[source];
								target--;
							}
							value = padded;
						}
					}
					else if (node.InnerText.Length > item.Length)
					{
						value = TakeText(node, item.Length);
					}
					else
					{
						value = node.InnerText.ToCharArray();
					}
				}
				if (item.Section == 2)
				{
					node = secondRoot.SelectSingleNode(item.SourceName);
					if (node == null)
					{
						value = CreateFilled(item.Length);
					}
					else if (node.InnerText == null)
					{
						value = CreateFilled(item.Length);
					}
					else if (node.InnerText.Length > item.Length)
					{
						value = TakeText(node, item.Length);
					}
					else
					{
						value = node.InnerText.ToCharArray();
					}
				}
				// CopyTo throws if the value would run past position 61, which also ends the
				// export with false.
				value.CopyTo(record, item.Offset);
				result = new string(record);
			}
			// Only the record as it stood after the last field is written.
			writer.WriteLine(result);
		}

		/// <summary>
		/// Returns at most maxLength leading characters of the node's text, or an empty array when
		/// the text is empty.
		/// </summary>
		private char[] TakeText(XmlNode node, int maxLength)
		{
			char[] array = new char[0];
			if (node.InnerText.Length > 0)
			{
				if (maxLength >= node.InnerText.Length)
				{
					array = node.InnerText.ToCharArray();
				}
				else
				{
					array = node.InnerText.Substring(0, maxLength).ToCharArray();
				}
			}
			return array;
		}

		/// <summary>
		/// Blank buffer used both for whole records and as the empty value of a missing field.
		/// </summary>
		private char[] CreateFilled(int length)
		{
			char[] array = new char[length];
			for (int i = 0; i < length; i++)
			{
				array[i] = ' ';
			}
			return array;
		}

		/// <summary>
		/// Same as the one-argument overload but with a chosen fill character, used for zero
		/// padding.
		/// </summary>
		private char[] CreateFilled(int length, char fill)
		{
			char[] array = new char[length];
			for (int i = 0; i < length; i++)
			{
				array[i] = fill;
			}
			return array;
		}

		/// <summary>
		/// Reads the observation file next to the survey path and writes one record per observation
		/// row that carries the inclusion marker. Each recognised element is reformatted and copied
		/// to the Offset of the matching field.
		/// </summary>
		private void WriteObservations(StreamWriter writer, string surveyPath, string recordType, List<FieldSpec> fields)
		{
			string result = string.Empty;
			char[] value;
			char[] record;
			List<Ralbevan.XMLutilities.RDXMLElement> formatElements = new List<Ralbevan.XMLutilities.RDXMLElement>();
			List<Ralbevan.XMLutilities.RDXMLElement> dataElements = new List<Ralbevan.XMLutilities.RDXMLElement>();
			string observationFile = surveyPath + EmbeddedStrings.ReadPackedString(12498);
			bool include = false;
			Ralbevan.XMLutilities xMLutilities = new Ralbevan.XMLutilities();
			// Starts as the first entry and is replaced by Find in each branch before any copy.
			FieldSpec field = fields[0];
			xMLutilities.GetFileUserFormatInfo(observationFile, ref formatElements);
			// One row per observation and one column per format element; the loops below read it
			// in that shape.
			Ralbevan.XMLutilities.RDXMLElement[,] observations = new Ralbevan.XMLutilities.RDXMLElement[xMLutilities.GetObservationCount(observationFile), formatElements.Count];
			xMLutilities.GetFileObservationData(observationFile, formatElements, ref observations, false);
			xMLutilities.GetFileDataInfo(observationFile, ref dataElements);
			bool found = false;
			string text = string.Empty;
			for (int i = 0; i <= observations.GetUpperBound(0); i++)
			{
				// Each row starts from a fresh blank record so no value carries over from the
				// previous observation.
				record = CreateFilled(RecordLength);
				value = recordType.ToCharArray();
				value.CopyTo(record, 0);
				// Reset per row; a row is written only if one of its elements sets this.
				include = false;
				for (int j = 0; j < formatElements.Count; j++)
				{
					found = false;
					Ralbevan.XMLutilities.RDXMLElement element = observations[i, j];
					// Keeps the last three characters of the file name without its extension after
					// a prefix string, so "run042.xml" contributes "042".
					if (element.Name == EmbeddedStrings.ReadPackedString(2704))
					{
						if (element.Value != null && element.Value.Length > 0)
						{
							text = Path.GetFileNameWithoutExtension(element.Value);
							text = EmbeddedStrings.ReadPackedString(52038) + text.Substring(text.Length - 3);
							value = text.ToCharArray();
							field = fields.Find(spec => spec.SourceName == EmbeddedStrings.ReadPackedString(2704));
							found = true;
						}
					}
					else if (element.Name == EmbeddedStrings.ReadPackedString(2668))
					{
						// Keeps only the last three characters of the file name without its
						// extension, with no prefix.
						if (element.Value != null && element.Value.Length > 0)
						{
							text = Path.GetFileNameWithoutExtension(element.Value);
							text = text.Substring(text.Length - 3);
							value = text.ToCharArray();
							field = fields.Find(spec => spec.SourceName == EmbeddedStrings.ReadPackedString(2668));
							found = true;
						}
					}
					else if (element.Name == EmbeddedStrings.ReadPackedString(12293))
					{
						// The value is uppercased and searched for two marker strings. The number
						// before the first marker is reformatted as is; the number before the
						// second is multiplied by 0.3048 and reformatted. A marker at index 0, or
						// no marker, leaves the uppercased text unchanged.
						if (element.Value != null && element.Value.Length > 0)
						{
							int num = 0;
							text = element.Value.ToUpper();
							num = text.IndexOf(EmbeddedStrings.ReadPackedString(54030));
							if (num > 0)
							{
								text = text.Substring(0, num);
								double num2 = Convert.ToDouble(text, CultureInfo.InvariantCulture);
								text = num2.ToString(EmbeddedStrings.ReadPackedString(152592), CultureInfo.InvariantCulture);
							}
							else
							{
								num = text.IndexOf(EmbeddedStrings.ReadPackedString(54033));
								if (num > 0)
								{
									text = text.Substring(0, num);
									double num2 = Convert.ToDouble(text, CultureInfo.InvariantCulture);
									num2 *= 0.3048;
									text = num2.ToString(EmbeddedStrings.ReadPackedString(152592), CultureInfo.InvariantCulture);
								}
							}
							value = text.ToCharArray();
							field = fields.Find(spec => spec.SourceName == EmbeddedStrings.ReadPackedString(12293));
							found = true;
						}
					}
					else if (element.Name == EmbeddedStrings.ReadPackedString(2576))
					{
						// This element supplies no field; it only marks the row for output when
						// its value equals the expected string.
						if (element.Value != null && element.Value.Length > 0 && element.Value == EmbeddedStrings.ReadPackedString(2557))
						{
							include = true;
						}
					}
					else if (element.Name == EmbeddedStrings.ReadPackedString(77886))
					{
						if (element.Value != null && element.Value.Length > 0)
						{
							int num = Convert.ToInt32(element.Value);
							// Integer values are reformatted with a shared format string; text
							// that is not an integer makes Convert throw and ends the export.
							text = num.ToString(EmbeddedStrings.ReadPackedString(19946));
							value = text.ToCharArray();
							field = fields.Find(spec => spec.SourceName == EmbeddedStrings.ReadPackedString(77886));
							found = true;
						}
					}
					else if (element.Name == EmbeddedStrings.ReadPackedString(77913))
					{
						if (element.Value != null && element.Value.Length > 0)
						{
							int num = Convert.ToInt32(element.Value);
							text = num.ToString(EmbeddedStrings.ReadPackedString(19946));
							value = text.ToCharArray();
							field = fields.Find(spec => spec.SourceName == EmbeddedStrings.ReadPackedString(77913));
							found = true;
						}
					}
					else if (element.Name == EmbeddedStrings.ReadPackedString(77857))
					{
						if (element.Value != null && element.Value.Length > 0)
						{
							int num = Convert.ToInt32(element.Value);
							text = num.ToString(EmbeddedStrings.ReadPackedString(19946));
							value = text.ToCharArray();
							field = fields.Find(spec => spec.SourceName == EmbeddedStrings.ReadPackedString(77857));
							found = true;
						}
					}
					else if (element.Name == EmbeddedStrings.ReadPackedString(77811))
					{
						if (element.Value != null && element.Value.Length > 0)
						{
							// If the value is not an integer, the format string itself is used as
							// the field text instead of failing.
							try
							{
								int num = Convert.ToInt32(element.Value);
								text = num.ToString(EmbeddedStrings.ReadPackedString(152603));
							}
							catch
							{
								text = EmbeddedStrings.ReadPackedString(152603);
							}
							value = text.ToCharArray();
							field = fields.Find(spec => spec.SourceName == EmbeddedStrings.ReadPackedString(77811));
							found = true;
						}
					}
					else if (element.Name == EmbeddedStrings.ReadPackedString(77834))
					{
						if (element.Value != null && element.Value.Length > 0)
						{
							try
							{
								int num = Convert.ToInt32(element.Value);
								text = num.ToString(EmbeddedStrings.ReadPackedString(19946));
							}
							catch
							{
								text = EmbeddedStrings.ReadPackedString(19946);
							}
							// Cut to two characters to fit this field's Length of 2.
							if (text.Length > 2)
							{
								text = text.Substring(0, 2);
							}
							value = text.ToCharArray();
							field = fields.Find(spec => spec.SourceName == EmbeddedStrings.ReadPackedString(77834));
							found = true;
						}
					}
					else if (element.Name == EmbeddedStrings.ReadPackedString(12453))
					{
						if (element.Value != null && element.Value.Length > 0)
						{
							// Keeps the first and last characters: "ABC" gives "AC" and a single
							// "A" gives "AA".
							text = element.Value.Substring(0, 1) + element.Value.Substring(element.Value.Length - 1, 1);
							value = text.ToCharArray();
							field = fields.Find(spec => spec.SourceName == EmbeddedStrings.ReadPackedString(12453));
							found = true;
						}
					}
					else
					{
						// Any other element is placed by name; Find returns a default FieldSpec
						// with a null SourceName when no entry matches, so unknown elements are
						// skipped. Longer values are cut to the field's Length.
						field = fields.Find(spec => spec.SourceName == element.Name);
						if (field.SourceName != null)
						{
							if (element.Value.Length > field.Length)
							{
								value = element.Value.Substring(0, field.Length).ToCharArray();
							}
							else
							{
								value = element.Value.ToCharArray();
							}
							found = true;
						}
					}
					// Branches that found an empty value leave found false, so that field stays
					// blank.
					if (found)
					{
						value.CopyTo(record, field.Offset);
					}
				}
				// Rows without the inclusion marker are built but never written.
				if (include)
				{
					result = new string(record);
					writer.WriteLine(result);
				}
			}
		}
	}
}
