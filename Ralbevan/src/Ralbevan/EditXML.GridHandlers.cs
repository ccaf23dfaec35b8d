/*
 * Handles events for the form's data grid. Four combo-box handlers copy the chosen sewer
 * definition into column 0 of a fixed grid row. Several grid and button events rerun validation
 * over every data element and then clear the grid selection. A cell click checks that cell's text
 * or resets its colours. An import handler copies a chosen .insight file into the application's
 * documents folder and reloads the templates. A key handler runs a data export on Ctrl+Shift+Q
 * when a marker file exists. The file ends with static predicates that match elements by exact
 * name or type.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using System.IO;

using static Ralbevan.XMLutilities;

namespace Ralbevan
{
  public partial class EditXML : System.Windows.Forms.Form
  {
  /// <summary>
  /// Wraps a list of RDXMLElement entries; the list is null until something assigns it.
  /// </summary>
  public struct Elements
  {
  public List<RDXMLElement> data;
  }

  /// <summary>
  /// SelectedIndex is -1 when the combo has no selection, so the guard skips that case; otherwise
  /// the index must line up with firstDefinitions, and the result goes to row firstRowIndex.
  /// </summary>
  private void FirstSewerSelected(object sender, System.EventArgs e)
  {
    if (firstSewerBox.SelectedIndex >= 0)
    {
      dataGrid.Rows[firstRowIndex].Cells[0].Value = firstDefinitions[firstSewerBox.SelectedIndex].Code;

      // Code wins when it is non-empty, and Definition is the fallback; for example, Code "" with
      // Definition "Brick" puts "Brick" into the cell.
      if (string.IsNullOrEmpty(firstDefinitions[firstSewerBox.SelectedIndex].Code))
        dataGrid.Rows[firstRowIndex].Cells[0].Value = firstDefinitions[firstSewerBox.SelectedIndex].Definition;
      else
        dataGrid.Rows[firstRowIndex].Cells[0].Value = firstDefinitions[firstSewerBox.SelectedIndex].Code;
    }
  }
  /// <summary>
  /// Same rule as the first handler, reading optionCombo09 and secondDefinitions and writing to row
  /// secondRowIndex.
  /// </summary>
  private void SecondSewerSelected(object sender, System.EventArgs e)
  {
    if (optionCombo09.SelectedIndex >= 0)
    {
      Sewer.SewerDefinition dummy = secondDefinitions[optionCombo09.SelectedIndex];

      if (string.IsNullOrEmpty(secondDefinitions[optionCombo09.SelectedIndex].Code))
        dataGrid.Rows[secondRowIndex].Cells[0].Value = secondDefinitions[optionCombo09.SelectedIndex].Definition;
      else
        dataGrid.Rows[secondRowIndex].Cells[0].Value = secondDefinitions[optionCombo09.SelectedIndex].Code;
    }
  }
  /// <summary>
  /// Same rule, reading optionCombo10 and thirdDefinitions and writing to row skipIndex6.
  /// </summary>
  private void ThirdSewerSelected(object sender, System.EventArgs e)
  {
    if (optionCombo10.SelectedIndex >= 0)
    {
      if (string.IsNullOrEmpty(thirdDefinitions[optionCombo10.SelectedIndex].Code))
        dataGrid.Rows[skipIndex6].Cells[0].Value = thirdDefinitions[optionCombo10.SelectedIndex].Definition;
      else
        dataGrid.Rows[skipIndex6].Cells[0].Value = thirdDefinitions[optionCombo10.SelectedIndex].Code;
    }

  }
  /// <summary>
  /// Same rule, reading fourthSewerBox and fourthDefinitions and writing to row fourthRowIndex.
  /// </summary>
  private void FourthSewerSelected(object sender, System.EventArgs e)
  {
    if (fourthSewerBox.SelectedIndex >= 0)
    {
      Sewer.SewerDefinition dummy = fourthDefinitions[fourthSewerBox.SelectedIndex];

      if (string.IsNullOrEmpty(fourthDefinitions[fourthSewerBox.SelectedIndex].Code))
        dataGrid.Rows[fourthRowIndex].Cells[0].Value = fourthDefinitions[fourthSewerBox.SelectedIndex].Definition;
      else
        dataGrid.Rows[fourthRowIndex].Cells[0].Value = fourthDefinitions[fourthSewerBox.SelectedIndex].Code;
    }
  }

  /// <summary>
  /// Validates every cell and then clears the selection, so no highlighted cell hides the colours
  /// that validation sets.
  /// </summary>
  private void OnValidateAndClearClick(object sender, System.EventArgs e)
  {
    ValidateAllCells();
    dataGrid.ClearSelection();
  }
  private void OnRowsValidated(object sender, System.EventArgs e)
  {
    bool isSaved = ValidateAllCells();
    dataGrid.ClearSelection();
  }
  private void OnRowsEntered(object sender, System.EventArgs e)
  {
    bool isSaved = ValidateAllCells();
    dataGrid.ClearSelection();
  }


  void OnRowsLeft(object sender, System.EventArgs e)
  {
    bool isSaved = ValidateAllCells();
    dataGrid.ClearSelection();
  }

  private void OnRowsRefreshed(object sender, System.EventArgs e)
  {
    ValidateAllCells();
    dataGrid.ClearSelection();
  }


  /// <summary>
  /// Calls ValidateCell2 for each index of dataElements and keeps going after a failure, so every
  /// cell gets checked; returns false if any cell fails, and true for an empty list.
  /// </summary>
  bool ValidateAllCells()
  {
    bool ret = true;

    for (int c = 0; c < dataElements.Count; c++)
    {
      if (!ValidateCell2(c))
        ret = false;
    }

    return ret;
  }

  /// <summary>
  /// Same loop as ValidateAllCells but calls ValidateCell, and likewise does not stop at the first
  /// failure.
  /// </summary>
  bool ValidateAllDefinitions()
  {
    bool ret = true;

    for (int c = 0; c < dataElements.Count; c++)
    {
      if (!ValidateCell(c))
        ret = false;
    }

    return ret;
  }

  /// <summary>
  /// Acts only while cellEditingEnabled is set; a non-null value goes to ValidateEntry as text, and
  /// an empty cell gets a fresh white-on-black style that replaces any earlier highlight.
  /// </summary>
  private void OnGridCellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
  {
    if (cellEditingEnabled)
    {
      if (dataGrid.Rows[e.RowIndex].Cells[0].Value != null)
        ValidateEntry(e.RowIndex, dataGrid.Rows[e.RowIndex].Cells[0].Value.ToString());
      else
      {
        DataGridViewCellStyle thebak = new DataGridViewCellStyle();

        thebak.BackColor = Color.White;
        thebak.ForeColor = Color.Black;

        dataGrid.Rows[e.RowIndex].Cells[0].Style = thebak;
      }
    }
  }

  /// <summary>
  /// Returns true when the name contains a directory separator, any of / : * ? ", or any character
  /// from Path.GetInvalidPathChars; for example "a:b" is caught by the second check, while
  /// "report.xml" passes all three and gives false.
  /// </summary>
  bool IsInvalidFileName(string thename)
  {
    string badstring = thename;
    int index = thename.LastIndexOf(Path.DirectorySeparatorChar);
    if (index >= 0)
    {
      return true;
    }
    else
    {
      int badranski;
      badranski = badstring.IndexOfAny(new char[] { '/', ':', '*', '?', '"' });
      if (badranski >= 0)
      {
        return true;
      }

      char[] chars = Path.GetInvalidPathChars();
      badranski = badstring.IndexOfAny(Path.GetInvalidPathChars());

      if (badranski >= 0)
      {
        return true;
      }

      return false;
    }
  }

  private void OnValidateCellsQuiet(object sender, System.EventArgs e)
  {
    bool isSaved = ValidateAllCells();
  }

  /// <summary>
  /// Shows the dialog again until the user picks a file with the .insight extension (compared
  /// lower-cased) or cancels; the filter alone does not stop a typed name with another extension.
  /// </summary>
  private void OnImportFileClick(object sender, System.EventArgs e)
  {
    OpenFileDialog thedd = new OpenFileDialog();

    thedd.Filter = "insight file (*.insight)|*.insight";

    bool isscaled = false;
    while (!isscaled)
    {
      if (thedd.ShowDialog() == DialogResult.OK)
      {
        string extension = Path.GetExtension(thedd.FileName).ToLower();

        if (extension == ".insight")
        {
          String source_file1 = thedd.FileName;
          System.IO.File.Copy(source_file1, appSettings.MyDocumentsFolder + "/" + System.Windows.Forms.Application.ProductName + "/insightmessage/" + Path.GetFileName(thedd.FileName), true);
          PopulateTemplateFiles();
          fileNameBox.Text = Path.GetFileName(thedd.FileName);
          isscaled = true;
        }
        else
        {
          MessageBox.Show("Insight file (*.insight) should be selected!");
        }
      }
      else
      {
        isscaled = true;
      }
    }
  }


  /// <summary>
  /// Acts only when CheckBox.Regline exists under the product folder in the Personal special
  /// folder; any exception from the check or from the export is swallowed without a message.
  /// </summary>
  private void OnEditorKeyDown(object sender, KeyEventArgs e)
  {

    try
    {
      if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/" + Application.ProductName + "/CheckBox.Regline"))
      {




        if (e.KeyCode == Keys.Q)
        {
          // Modifiers must equal Ctrl+Shift exactly, so Ctrl+Shift+Alt+Q does not match; after the
          // export, ApplyLocalizedText reapplies the interface text.
          if (e.Modifiers == (Keys.Control | Keys.Shift))
          {
            Support.DataExporter exporter = new Support.DataExporter();
            exporter.Export(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/" + Application.ProductName, "RegLine.Regline", appSettings.CurrentLanguage.ToString(), "RegLine.dat");
            e.Handled = true;

            ApplyLocalizedText();
          }


        }
      }
    }

    catch
    {
      // No need tp display anything here
    }
  }

  /// <summary>
  /// Each predicate uses C# string ==, which is an ordinal, case-sensitive comparison, so
  /// "sewerunits" would not match "SewerUnits".
  /// </summary>
  static bool ElementTypeDiffers1(RDXMLElement x) { return x.Type != "TableDataSet"; }
  static bool ElementTypeDiffers2(RDXMLElement x) { return x.Type != "TableDataSet"; }
  static bool ElementNameIs1(RDXMLElement x) { return x.Name == "SewerUnits"; }
  static bool ElementNameIs2(RDXMLElement x) { return x.Name == "SewerType"; }
  static bool ElementNameIs3(RDXMLElement x) { return x.Name == "OCRVeripewer"; }
  static bool ElementNameIs4(RDXMLElement x) { return x.Name == "Crime"; }
  static bool ElementNameIs5(RDXMLElement x) { return x.Name == "Place"; }
  static bool ElementNameIs6(RDXMLElement x) { return x.Name == "SewerUnits"; }
  static bool ElementNameIs7(RDXMLElement x) { return x.Name == "SewerType"; }
  static bool ElementNameIs8(RDXMLElement x) { return x.Name == "OCRVeripewer"; }
  static bool ElementNameIs9(RDXMLElement x) { return x.Name == "Crime"; }
  static bool ElementNameIs10(RDXMLElement x) { return x.Name == "Place"; }
  static bool ElementNameIs11(RDXMLElement x) { return x.Name == "SewerUnits"; }
  static bool ElementNameIs12(RDXMLElement x) { return x.Name == "SewerType"; }
  static bool ElementNameIs13(RDXMLElement x) { return x.Name == "OCRVeripewer"; }
  static bool ElementNameIs14(RDXMLElement x) { return x.Name == "Crime"; }
  static bool ElementNameIs15(RDXMLElement x) { return x.Name == "Place"; }
  static bool ElementTypeDiffers3(RDXMLElement x) { return x.Type != "TableDataSet"; }
  static bool ElementTypeDiffers4(RDXMLElement x) { return x.Type != "TableDataSet"; }
  static bool ElementNameIs16(RDXMLElement x) { return x.Name == "OCRVeripewer"; }
  static bool ElementNameIs17(RDXMLElement x) { return x.Name == "Crime"; }
  /// <summary>
  /// These names come from ResourceStrings.StringTable on every call rather than being cached.
  /// </summary>
  static bool ElementNameIs18(RDXMLElement x) { return x.Name == ResourceStrings.StringTable.ReadPackedString(2610); }
  static bool ElementNameIs19(RDXMLElement x) { return x.Name == ResourceStrings.StringTable.ReadPackedString(2639); }
  static bool ElementNameIs20(RDXMLElement x) { return x.Name == "Place"; }
  static bool ElementNameIs21(RDXMLElement x) { return x.Name == ResourceStrings.StringTable.ReadPackedString(5528); }
  static bool ElementNameIs22(RDXMLElement x) { return x.Name == ResourceStrings.StringTable.ReadPackedString(2840); }
  static bool ElementNameIs23(RDXMLElement x) { return x.Name == ResourceStrings.StringTable.ReadPackedString(2610); }
  static bool ElementNameIs24(RDXMLElement x) { return x.Name == ResourceStrings.StringTable.ReadPackedString(2576); }
  static bool ElementNameIs25(RDXMLElement x) { return x.Name == ResourceStrings.StringTable.ReadPackedString(2576); }

  /// <summary>
  /// Matches a definition only when its Definition text equals optionCombo01's current text
  /// exactly.
  /// </summary>
  bool DefinitionMatchesSearch(Sewer.SewerDefinition r) { return r.Definition == optionCombo01.Text; }
  }

}
