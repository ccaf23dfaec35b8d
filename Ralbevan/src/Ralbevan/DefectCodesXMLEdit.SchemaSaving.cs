/*
 * Saves the current schema as an XML file and supplies the helpers that build that file. Saving
 * starts at OnSaveClicked, which reloads the existing schemas from the user's my schemas folder
 * and asks for a name when the name box is empty. It checks that name against the loaded schemas,
 * then calls SaveSchemaXml. SaveSchemaXml rebuilds the codeXmlDocument field from scratch and
 * fills each section through the Append helpers, which all create their nodes from that field, so
 * it must be set before they run. A separate routine writes the first two grid columns to a
 * delimited text file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using static Ralbevan.Sewer;
using Support;

namespace Ralbevan
{
	public partial class DefectCodesXMLEdit : Form
	{
		/// <summary>
		/// Rebuilds the schemas list from every file with an .xml extension in the my schemas
		/// folder under the user's documents folder, each parsed by ReadSchema on a Sewer built
		/// from DefectCodeTemplate. The extension is compared in lower case, so .XML also counts.
		/// The list is replaced rather than appended to, so each call reflects the files on disk at
		/// that moment. DirectoryInfo.GetFiles throws if the folder does not exist.
		/// </summary>
		private void LoadSchemas()
		{
			Sewer sewer = new Sewer(this.caldeRex.DefectCodeTemplate);
			DirectoryInfo directoryInfo = new DirectoryInfo(this.caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\my schemas");
			FileInfo[] files = directoryInfo.GetFiles();
			this.schemas = new List<SewerSchema>();
			foreach (FileInfo fileInfo in files)
			{
				if (Path.GetExtension(fileInfo.Name).ToLower() == ".xml")
				{
					this.schemas.Add(sewer.ReadSchema(this.caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\my schemas\\" + fileInfo.Name));
				}
			}
		}

		/// <summary>
		/// Saves the schema and, on success, closes the form with DialogResult.OK. The existing
		/// schemas are reloaded first so the duplicate check below sees the current files. If
		/// nameTextBox already holds a name, the schema is saved straight away under
		/// currentSchema.name; otherwise the user is prompted in a loop.
		/// </summary>
		private void OnSaveClicked(object sender, EventArgs e)
		{
			PromptDialogs promptDialogs = new PromptDialogs();
			string schemaName = string.Empty;
			bool flag = false;
			this.LoadSchemas();
			if (this.nameTextBox.Text == string.Empty)
			{
				// flag becomes true only when the user cancels the prompt or the save succeeds. An
				// empty name, a refused page prefix, a duplicate name or a failed save all lead to
				// another prompt.
				while (!flag)
				{
					// schemaName is passed by ref, so the value from the previous attempt, after
					// trimming and any added prefix, goes back into the next dialog call.
					if (promptDialogs.ShowTextInputDialog(this.promptTitle, this.promptText, ref schemaName) == DialogResult.OK)
					{
						schemaName = schemaName.Trim();
						string text = schemaName.ToLower();
						if (string.IsNullOrEmpty(schemaName))
						{
							DialogResult dialogResult = MessageBox.Show(this.emptyNameMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							flag = false;
						}
						else
						{
							// A name may start with page, in any case, only when codePrefix
							// contains page; with any other prefix such a name is refused.
							if (this.codePrefix.IndexOf("page") == -1 && text.IndexOf("page") == 0)
							{
								MessageBox.Show(this.codeThirteenText);
								flag = false;
							}
							else
							{
								// When codePrefix starts with page, the prefix is added here. For
								// example, a typed "  Drains " is trimmed to "Drains" and becomes
								// "pageDrains".
								if (this.codePrefix.IndexOf("page") == 0)
								{
									schemaName = "page" + schemaName;
								}
								// This is an exact, case-sensitive match of the final name, prefix
								// included, against the schemas loaded from my schemas, while the
								// file itself is saved to SewerTemplateFolder.
								if (this.schemas.FindIndex((SewerSchema x) => x.name == schemaName) == -1)
								{
									// The name is set before saving because SaveSchemaXml writes
									// it into the info section and builds the file name from it.
									this.currentSchema.name = schemaName;
									if (this.SaveSchemaXml(this.caldeRex.SewerTemplateFolder))
									{
										base.DialogResult = DialogResult.OK;
										// Dispose closes the form, and setting flag then ends the
										// loop.
										base.Dispose();
										flag = true;
									}
								}
								else
								{
									string text2 = string.Format("This file name ({0}) already exists in the {1} folder, please try again.", schemaName, this.duplicateSchemaName);
									DialogResult dialogResult2 = MessageBox.Show(text2, this.errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								}
							}
						}
					}
					else
					{
						flag = true;
					}
				}
				// This return keeps the prompt path, including a cancel, from falling through to
				// the direct save below.
				return;
			}
			if (this.SaveSchemaXml(this.caldeRex.SewerTemplateFolder))
			{
				base.DialogResult = DialogResult.OK;
				base.Dispose();
			}
		}

		private void ExportGridToFile(DataTable table, string path)
		{
			StreamWriter streamWriter = new StreamWriter(path);
			for (int i = 0; i < this.defectGrid.Rows.Count - 1; i++)
			{
				string text = this.defectGrid.Rows[i].Cells[0].Value.ToString();
				string text2 = this.defectGrid.Rows[i].Cells[1].Value.ToString();
				string text3 = text + "\u0002" + text2;
				streamWriter.WriteLine(text3);
			}
			streamWriter.Close();
		}

		/// <summary>
		/// Builds a fresh XmlDocument into codeXmlDocument: an XML 1.0 UTF-8 declaration, a dcs
		/// root, an info section, then thirteen sections in a fixed order. Each section is filled
		/// from the list passed beside it, so an element name is paired with its list only by this
		/// code. Only the codes section gets full entries with rules; the others get Code and
		/// Definition pairs. Returns false after showing the exception message if the save fails,
		/// and true otherwise.
		/// </summary>
		private bool SaveSchemaXml(string folder)
		{
			this.codeXmlDocument = new XmlDocument();
			XmlDeclaration xmlDeclaration = this.codeXmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
			XmlElement xmlElement = this.codeXmlDocument.CreateElement("dcs");
			// The document is still empty here and DocumentElement is null, so the declaration
			// becomes the first node, ahead of the root appended next.
			XmlNode newChild = this.codeXmlDocument.InsertBefore(xmlDeclaration, this.codeXmlDocument.DocumentElement);
			XmlNode xmlNode = this.codeXmlDocument.AppendChild(xmlElement);
			XmlElement xmlElement2 = this.codeXmlDocument.CreateElement("info");
			this.codeXmlDocument.DocumentElement.AppendChild(xmlElement2);
			this.AppendSchemaInfo(this.codeXmlDocument, this.currentSchema, xmlElement2);
			XmlElement xmlElement3 = this.codeXmlDocument.CreateElement("methods");
			this.codeXmlDocument.DocumentElement.AppendChild(xmlElement3);
			this.AppendDefinitionElements(this.codeXmlDocument, this.errorDefinitions, xmlElement3);
			XmlElement xmlElement4 = this.codeXmlDocument.CreateElement("install");
			this.codeXmlDocument.DocumentElement.AppendChild(xmlElement4);
			this.AppendDefinitionElements(this.codeXmlDocument, this.fieldDefinitions, xmlElement4);
			XmlElement xmlElement5 = this.codeXmlDocument.CreateElement("joint");
			XmlNode xmlNode2 = this.codeXmlDocument.DocumentElement.AppendChild(xmlElement5);
			this.AppendDefinitionElements(this.codeXmlDocument, this.joints, xmlElement5);
			XmlElement xmlElement6 = this.codeXmlDocument.CreateElement("clock");
			this.codeXmlDocument.DocumentElement.AppendChild(xmlElement6);
			this.AppendDefinitionElements(this.codeXmlDocument, this.clocks, xmlElement6);
			XmlElement xmlElement7 = this.codeXmlDocument.CreateElement("other");
			XmlNode xmlNode3 = this.codeXmlDocument.DocumentElement.AppendChild(xmlElement7);
			this.AppendDefinitionElements(this.codeXmlDocument, this.grades, xmlElement7);
			XmlElement xmlElement8 = this.codeXmlDocument.CreateElement("codes");
			XmlNode xmlNode4 = this.codeXmlDocument.DocumentElement.AppendChild(xmlElement8);
			this.AppendCodeElementsCData(this.codeXmlDocument, this.sewerCodes, xmlElement8);
			XmlElement xmlElement9 = this.codeXmlDocument.CreateElement("connection_codes");
			this.codeXmlDocument.DocumentElement.AppendChild(xmlElement9);
			this.AppendDefinitionElements(this.codeXmlDocument, this.bands, xmlElement9);
			XmlElement xmlElement10 = this.codeXmlDocument.CreateElement("cracking");
			this.codeXmlDocument.DocumentElement.AppendChild(xmlElement10);
			this.AppendDefinitionElements(this.codeXmlDocument, this.flowDirections, xmlElement10);
			XmlElement xmlElement11 = this.codeXmlDocument.CreateElement("deformation");
			XmlNode xmlNode5 = this.codeXmlDocument.DocumentElement.AppendChild(xmlElement11);
			this.AppendDefinitionElements(this.codeXmlDocument, this.infoDefinitions, xmlElement11);
			XmlElement xmlElement12 = this.codeXmlDocument.CreateElement("fracture");
			XmlNode xmlNode6 = this.codeXmlDocument.DocumentElement.AppendChild(xmlElement12);
			this.AppendDefinitionElements(this.codeXmlDocument, this.levelDefinitions, xmlElement12);
			XmlElement xmlElement13 = this.codeXmlDocument.CreateElement("hole");
			this.codeXmlDocument.DocumentElement.AppendChild(xmlElement13);
			this.AppendDefinitionElements(this.codeXmlDocument, this.denaryDefinitions, xmlElement13);
			XmlElement xmlElement14 = this.codeXmlDocument.CreateElement("surface_damage");
			XmlNode xmlNode7 = this.codeXmlDocument.DocumentElement.AppendChild(xmlElement14);
			this.AppendDefinitionElements(this.codeXmlDocument, this.elevenDefinitions, xmlElement14);
			XmlElement xmlElement15 = this.codeXmlDocument.CreateElement("water_ingress");
			XmlNode xmlNode8 = this.codeXmlDocument.DocumentElement.AppendChild(xmlElement15);
			this.AppendDefinitionElements(this.codeXmlDocument, this.classDefinitions, xmlElement15);
			try
			{
				// The file name is the schema name, the current language and .xml. For example,
				// pageDrains in language en becomes pageDrains.en.xml inside folder, although the
				// error message below names only pageDrains.xml.
				this.codeXmlDocument.Save(folder + "\\" + this.currentSchema.name + "." + this.caldeRex.CurrentLanguage + ".xml");
			}
			catch (Exception ex)
			{
				DialogResult dialogResult = MessageBox.Show(ex.Message + "\nWhile attempting to save " + this.currentSchema.name + ".xml" + ", an error has happened, please try again.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Adds one code element per SewerCode, with Code, Definition, Rule1, Rule2 and Rule3
		/// children in that order. Each value is held in a CDATA section, so markup characters in
		/// it are written unescaped. Nodes are created by codeXmlDocument, so parent must belong to
		/// that document or AppendChild throws.
		/// </summary>
		private void AppendCodeElementsCData(XmlDocument document, List<SewerCode> codes, XmlElement parent)
		{
			using (List<SewerCode>.Enumerator enumerator = codes.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SewerCode sewerCode = enumerator.Current;
					XmlElement xmlElement = this.codeXmlDocument.CreateElement("code");
					XmlElement xmlElement2 = this.codeXmlDocument.CreateElement("Code");
					XmlNode newChild = xmlElement2.AppendChild(this.codeXmlDocument.CreateCDataSection(sewerCode.Code));
					xmlElement.AppendChild(xmlElement2);
					XmlNode xmlNode = parent.AppendChild(xmlElement);
					XmlElement xmlElement3 = this.codeXmlDocument.CreateElement("Definition");
					xmlElement3.AppendChild(this.codeXmlDocument.CreateCDataSection(sewerCode.Definition));
					XmlNode xmlNode2 = xmlElement.AppendChild(xmlElement3);
					// Appending an element that is already the last child of parent moves it to
					// the same place, so these repeated calls still leave one code element per
					// entry.
					XmlNode xmlNode3 = parent.AppendChild(xmlElement);
					XmlElement xmlElement4 = this.codeXmlDocument.CreateElement("Rule1");
					XmlNode xmlNode4 = xmlElement4.AppendChild(this.codeXmlDocument.CreateCDataSection(sewerCode.Rule1));
					XmlNode xmlNode5 = xmlElement.AppendChild(xmlElement4);
					XmlNode xmlNode6 = parent.AppendChild(xmlElement);
					XmlElement xmlElement5 = this.codeXmlDocument.CreateElement("Rule2");
					XmlNode xmlNode7 = xmlElement5.AppendChild(this.codeXmlDocument.CreateCDataSection(sewerCode.Rule2));
					XmlNode xmlNode8 = xmlElement.AppendChild(xmlElement5);
					XmlNode xmlNode9 = parent.AppendChild(xmlElement);
					XmlElement xmlElement6 = this.codeXmlDocument.CreateElement("Rule3");
					XmlNode xmlNode10 = xmlElement6.AppendChild(this.codeXmlDocument.CreateCDataSection(sewerCode.Rule3));
					XmlNode xmlNode11 = xmlElement.AppendChild(xmlElement6);
					XmlNode xmlNode12 = parent.AppendChild(xmlElement);
				}
			}
		}

		/// <summary>
		/// Writes the same five-child code layout as the CDATA version, but with plain text nodes
		/// that are escaped on save; for example, &amp; is stored as &amp;amp;. Elements are
		/// attached to the tree first and filled with text afterwards, which gives the same result.
		/// </summary>
		private void AppendCodeElementsText(XmlDocument document, List<SewerCode> codes, XmlElement parent)
		{
			using (List<SewerCode>.Enumerator enumerator = codes.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SewerCode sewerCode = enumerator.Current;
					XmlElement xmlElement = this.codeXmlDocument.CreateElement("code");
					XmlElement newChild = this.codeXmlDocument.CreateElement("Code");
					XmlElement newChild2 = this.codeXmlDocument.CreateElement("Definition");
					XmlElement newChild3 = this.codeXmlDocument.CreateElement("Rule1");
					XmlElement newChild4 = this.codeXmlDocument.CreateElement("Rule2");
					XmlElement newChild5 = this.codeXmlDocument.CreateElement("Rule3");
					XmlText newChild6 = this.codeXmlDocument.CreateTextNode(sewerCode.Code);
					XmlText newChild7 = this.codeXmlDocument.CreateTextNode(sewerCode.Definition);
					XmlText newChild8 = this.codeXmlDocument.CreateTextNode(sewerCode.Rule1);
					XmlText newChild9 = this.codeXmlDocument.CreateTextNode(sewerCode.Rule2);
					XmlText newChild10 = this.codeXmlDocument.CreateTextNode(sewerCode.Rule3);
					XmlNode newChild11 = parent.AppendChild(xmlElement);
					XmlNode xmlNode = xmlElement.AppendChild(newChild);
					XmlNode xmlNode2 = xmlElement.AppendChild(newChild2);
					XmlNode xmlNode3 = xmlElement.AppendChild(newChild3);
					xmlElement.AppendChild(newChild4);
					XmlNode xmlNode4 = xmlElement.AppendChild(newChild5);
					XmlNode xmlNode5 = newChild.AppendChild(newChild6);
					XmlNode xmlNode6 = newChild2.AppendChild(newChild7);
					XmlNode xmlNode7 = newChild3.AppendChild(newChild8);
					XmlNode xmlNode8 = newChild4.AppendChild(newChild9);
					XmlNode xmlNode9 = newChild5.AppendChild(newChild10);
				}
			}
		}

		/// <summary>
		/// Writes name, ID and lang from the schema, each as CDATA, plus a public element that is
		/// always True whatever the schema holds.
		/// </summary>
		private void AppendSchemaInfo(XmlDocument document, SewerSchema schema, XmlElement parent)
		{
			XmlNode xmlNode = this.codeXmlDocument.CreateElement("name");
			xmlNode.AppendChild(this.codeXmlDocument.CreateCDataSection(schema.name));
			XmlNode xmlNode2 = parent.AppendChild(xmlNode);
			XmlNode xmlNode3 = this.codeXmlDocument.CreateElement("ID");
			xmlNode3.AppendChild(this.codeXmlDocument.CreateCDataSection(schema.ID));
			XmlNode xmlNode4 = parent.AppendChild(xmlNode3);
			XmlNode xmlNode5 = this.codeXmlDocument.CreateElement("lang");
			XmlNode xmlNode6 = xmlNode5.AppendChild(this.codeXmlDocument.CreateCDataSection(schema.Lang));
			XmlNode xmlNode7 = parent.AppendChild(xmlNode5);
			XmlNode xmlNode8 = this.codeXmlDocument.CreateElement("public");
			XmlNode xmlNode9 = xmlNode8.AppendChild(this.codeXmlDocument.CreateCDataSection(bool.TrueString));
			XmlNode xmlNode10 = parent.AppendChild(xmlNode8);
		}

		/// <summary>
		/// Adds one code element per SewerDefinition, with a Code child followed by a Definition
		/// child, both as CDATA. An empty list leaves parent with no children.
		/// </summary>
		private void AppendDefinitionElements(XmlDocument document, List<SewerDefinition> definitions, XmlElement parent)
		{
			using (List<SewerDefinition>.Enumerator enumerator = definitions.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SewerDefinition sewerDefinition = enumerator.Current;
					XmlElement xmlElement = this.codeXmlDocument.CreateElement("code");
					XmlElement xmlElement2 = this.codeXmlDocument.CreateElement("Code");
					xmlElement2.AppendChild(this.codeXmlDocument.CreateCDataSection(sewerDefinition.Code));
					xmlElement.AppendChild(xmlElement2);
					XmlNode xmlNode = parent.AppendChild(xmlElement);
					XmlElement xmlElement3 = this.codeXmlDocument.CreateElement("Definition");
					xmlElement3.AppendChild(this.codeXmlDocument.CreateCDataSection(sewerDefinition.Definition));
					XmlNode xmlNode2 = xmlElement.AppendChild(xmlElement3);
					XmlNode xmlNode3 = parent.AppendChild(xmlElement);
				}
			}
		}

		/// <summary>
		/// Text-node counterpart of AppendDefinitionElements: it gives the same Code and Definition
		/// layout, with escaped text in place of CDATA.
		/// </summary>
		private void AppendDefinitionTextElements(XmlDocument document, List<SewerDefinition> definitions, XmlElement parent)
		{
			using (List<SewerDefinition>.Enumerator enumerator = definitions.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SewerDefinition sewerDefinition = enumerator.Current;
					XmlElement xmlElement = this.codeXmlDocument.CreateElement("code");
					XmlElement newChild = this.codeXmlDocument.CreateElement("Code");
					XmlElement newChild2 = this.codeXmlDocument.CreateElement("Definition");
					XmlText newChild3 = this.codeXmlDocument.CreateTextNode(sewerDefinition.Code);
					XmlText newChild4 = this.codeXmlDocument.CreateTextNode(sewerDefinition.Definition);
					parent.AppendChild(xmlElement);
					xmlElement.AppendChild(newChild);
					XmlNode xmlNode = xmlElement.AppendChild(newChild2);
					XmlNode xmlNode2 = newChild.AppendChild(newChild3);
					XmlNode xmlNode3 = newChild2.AppendChild(newChild4);
				}
			}
		}
	}
}
