using System;
using System.Windows.Forms;
using System.IO;

namespace Ralbevan
  {
  // The form's handlers that stood in CreateStructure.Structures.cs beside the structures; the
  // structures build with the core classes, these with the rest of the form.
  public partial class CreateStructure
    {
    private void OnGridCellClick2(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
      {
      // Clicks on the column header row report a negative row index and must be ignored.
      if (e.RowIndex < 0)
        {
        return;
        }
      // Row indexes below zero come from header clicks; the row header's value is read as text, so
      // a row without header text would throw here.
      UpdateCreateButton(dataGrid.Rows[e.RowIndex].HeaderCell.Value.ToString());
      }

    private void ConfirmAndResetData(object sender, EventArgs e)
      {
      string message = string.Format(Support.EmbeddedStrings.ReadPackedString(11462), CompanyName, ItemName);
      // The dialog defaults to No, so pressing Enter never deletes the files; anything but Yes
      // leaves the data untouched.
      if (MessageBox.Show(message, DialogTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
        {
        return;
        }

      xmlUtilities = new XMLutilities();
      int[] fileKeys = { 31037, 2515, 77368, 31207, 31255, 31292, 103747, 77329 };
      foreach (int fileKey in fileKeys)
        {
        string filePath = DataFolder + Support.EmbeddedStrings.ReadPackedString(fileKey);
        // Each structure file is deleted only if present, so a partial set on disk is reset
        // without error.
        if (File.Exists(filePath))
          {
          File.Delete(filePath);
          }
        }

      // The lists and controls are reset before the company data is rebuilt, so no stale rows or
      // options remain visible.
      InitializeTemplateLists();
      OptionsGroupBox.Visible = false;
      RefreshButton.Enabled = false;
      ImportButton.Enabled = false;
      RemoveButton.Enabled = false;
      StructureComboBox.ResetText();
      dataGrid.Rows.Clear();
      UpdateCompanyData(DataFolder + Support.EmbeddedStrings.ReadPackedString(31037),
        CaldeRexHost.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(31064));
      }

    private void OnExportKeyDown(object sender, KeyEventArgs e)
      {
      // Any failure while exporting is swallowed, so the key press never shows an error.
      try
        {
        string appFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Support.EmbeddedStrings.ReadPackedString(27) + Application.ProductName;
        // The export runs only when the marker file exists in the application folder and the key
        // pressed is Ctrl+Shift+Q.
        if (File.Exists(appFolder + Support.EmbeddedStrings.ReadPackedString(1719)) && e.KeyCode == Keys.Q)
          {
          if (e.Modifiers == (Keys.Shift | Keys.Control))
            {
            Support.DataExporter exporter = new Support.DataExporter();
            exporter.Export(appFolder, Support.EmbeddedStrings.ReadPackedString(1758), CaldeRexHost.CurrentLanguage.ToString(), Support.EmbeddedStrings.ReadPackedString(77178));
            e.Handled = true;
            ApplyLocalization();
            }
          }
        }
      catch
        {
        }
      }
    }
  }
