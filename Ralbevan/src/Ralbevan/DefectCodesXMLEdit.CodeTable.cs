/*
 * Builds the DataTable behind defectGrid, fills it from the form's code lists and handles the
 * grid's selection, search and delete events. LoadSewerData points every list field at the
 * matching list of a new Sewer built from codePrefix and prepares currentSchema. FillCodes copies
 * the full code records into all five columns, while FillDefinitions copies a plain definition
 * list into the first two. The selectedRow field is shared state: mouse clicks, prefix and exact
 * searches, and deletes all set it, and FillCodes resets it to -1. OnDeleteClick removes the
 * selected entry from both the list chosen by codeKind and the grid, which keeps the two in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Ralbevan
{
  public partial class DefectCodesXMLEdit : Form
  {
    /// <summary>
    /// Each of the five columns gets its DataType from a type name read from the string table, and
    /// each ColumnName read here is the key that FillCodes, FillDefinitions and OnDeleteClick later
    /// use to reach cells, so changing a name id means changing it in every one of those places.
    /// </summary>
    private System.Data.DataTable CreateTable()
    {
      // Create a new DataTable.
      DataTable table = new DataTable(ResourceStrings.StringTable.ReadPackedString(6454));

      // Declare a DataColumn variable.
      DataColumn column;

      // Create new DataColumn, set DataType, ColumnName
      // and add to DataTable.    
      column = new DataColumn();
      column.DataType = Type.GetType(ResourceStrings.StringTable.ReadPackedString(6467));
      column.ColumnName = ResourceStrings.StringTable.ReadPackedString(6494);
      column.AutoIncrement = false;
      column.Caption = ResourceStrings.StringTable.ReadPackedString(6494);
      column.ReadOnly = false;
      // Only this first column is Unique, so adding a row that repeats an existing value in it
      // throws a ConstraintException, while the other four columns allow repeats.
      column.Unique = true;
      // Add the Column to the DataColumnCollection.
      table.Columns.Add(column);

      // Create second column.
      column = new DataColumn();
      column.DataType = Type.GetType(ResourceStrings.StringTable.ReadPackedString(6467));
      column.ColumnName = ResourceStrings.StringTable.ReadPackedString(721);
      column.AutoIncrement = false;
      // Unlike the other columns, this Caption is read from a different string-table id than its
      // ColumnName; the rest of the code reaches the cell through the ColumnName.
      column.Caption = ResourceStrings.StringTable.ReadPackedString(6503);
      column.ReadOnly = false;
      column.Unique = false;
      // Add the column to the table.
      table.Columns.Add(column);

      // Create third column.
      column = new DataColumn();
      column.DataType = Type.GetType(ResourceStrings.StringTable.ReadPackedString(6467));
      column.ColumnName = ResourceStrings.StringTable.ReadPackedString(6540);
      column.AutoIncrement = false;
      column.Caption = ResourceStrings.StringTable.ReadPackedString(6540);
      column.ReadOnly = false;
      column.Unique = false;
      // Add the column to the table.
      table.Columns.Add(column);

      // Create fourth column.
      column = new DataColumn();
      column.DataType = Type.GetType(ResourceStrings.StringTable.ReadPackedString(6467));
      column.ColumnName = ResourceStrings.StringTable.ReadPackedString(6551);
      column.AutoIncrement = false;
      column.Caption = ResourceStrings.StringTable.ReadPackedString(6551);
      column.ReadOnly = false;
      column.Unique = false;
      // Add the column to the table.
      table.Columns.Add(column);

      // Create fifth column.
      column = new DataColumn();
      column.DataType = Type.GetType(ResourceStrings.StringTable.ReadPackedString(6467));
      column.ColumnName = ResourceStrings.StringTable.ReadPackedString(6562);
      column.AutoIncrement = false;
      column.Caption = ResourceStrings.StringTable.ReadPackedString(6562);
      column.ReadOnly = false;
      column.Unique = false;
      // Add the column to the table.
      table.Columns.Add(column);

      // The table is returned with no rows; FillCodes or FillDefinitions adds them.
      return table;
    }

    /// <summary>
    /// Replaces all rows with one row per entry of sewerCodes, in list order, so an empty list
    /// leaves an empty table. Because of the Unique first column, two entries with the same Code
    /// make the second Rows.Add throw.
    /// </summary>
    private void FillCodes(ref DataTable table)
    {
      // Selection is cleared both before the rows are removed and after the new rows are added, so
      // the grid ends with no row selected, which matches the -1 stored in selectedRow.
      defectGrid.ClearSelection();
      table.Rows.Clear();
      DataRow newRow;
      Sewer.SewerCode w;
      // The using block disposes the enumerator just as a foreach loop would.
      using (List<Sewer.SewerCode>.Enumerator e = sewerCodes.GetEnumerator()) 
      {    
        while( e.MoveNext() ) 
        {
          w = e.Current;

          // Create a new row.
          newRow = table.NewRow();
          newRow[ResourceStrings.StringTable.ReadPackedString(6494)] = w.Code;
          newRow[ResourceStrings.StringTable.ReadPackedString(721)] = w.Definition;
          newRow[ResourceStrings.StringTable.ReadPackedString(6540)] = w.Rule1;
          newRow[ResourceStrings.StringTable.ReadPackedString(6551)] = w.Rule2;
          newRow[ResourceStrings.StringTable.ReadPackedString(6562)] = w.Rule3;

          // Add the row to the DataTable.
          table.Rows.Add(newRow);
        }  
      }

      defectGrid.ClearSelection();
      // OnDeleteClick does not rely on this -1, because it reads the current selection from the
      // grid again.
      selectedRow = -1;
    }

    /// <summary>
    /// Works like FillCodes, but the list comes in as an argument and only the first two columns
    /// are filled; the three rule columns of each row stay DBNull. selectedRow is left unchanged
    /// here.
    /// </summary>
    private void FillDefinitions(ref DataTable table, List<Sewer.SewerDefinition> definitions)
    {
      defectGrid.ClearSelection();

      if (table.Rows.Count > 0) 
      {     
       table.Rows.Clear();     
      }
      DataRow newRow;
      Sewer.SewerDefinition w;
      using (List<Sewer.SewerDefinition>.Enumerator e = definitions.GetEnumerator()) 
      {  

        while(e.MoveNext()) 
        {
          w = e.Current;

          // Create a new row.
          newRow = table.NewRow();
          newRow[ResourceStrings.StringTable.ReadPackedString(6494)] = w.Code;
          newRow[ResourceStrings.StringTable.ReadPackedString(721)] = w.Definition;

          // Add the row to the DataTable.
          table.Rows.Add(newRow);
        }  
      }

      defectGrid.ClearSelection();
    }

    /// <summary>
    /// Each data error raised by the grid shows the form's errorMessage and errorTitle in a modal
    /// box; with a handler attached, the grid shows this box in place of its own default error
    /// dialog.
    /// </summary>
    private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
    {
      DialogResult result
      = MessageBox.Show(errorMessage, errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    private void OnCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
      // A click on the column header arrives with RowIndex -1 and is ignored.
      if (e.RowIndex < 0)
      {
        return;
      }
      defectGrid.Rows[e.RowIndex].Selected = true;
      selectedRow = e.RowIndex;
    }

    /// <summary>
    /// Copies the first selected row's cells into a SewerCode when codeKind is Level5, or into a
    /// SewerDefinition in every other mode, then removes the first list entry with the same Code
    /// and finally the grid row itself. Matching is on Code alone, so the other fields read here do
    /// not affect which entry goes.
    /// </summary>
    private void OnDeleteClick(object sender, EventArgs e)
    {
      int index;

      Sewer.SewerDefinition definition = default(Sewer.SewerDefinition);
      Sewer.SewerCode code = default(Sewer.SewerCode);
      if (defectGrid.SelectedRows.Count > 0) 
      { 
        if (defectGrid.Rows.Count <= 0) 
        { 
          return; 
        }
        // selectedRow is taken again from the grid's own selection, so a value left over from a
        // click or a search has no effect.
        selectedRow = defectGrid.SelectedRows[0].Index;
  
        // Level5 is the only mode backed by SewerCode records with rule fields; every other mode
        // only needs Code and Definition.
        if (codeKind == EditMode2.Level5) 
        {
          code.Code 
          = defectGrid.Rows[selectedRow].Cells[ResourceStrings.StringTable.ReadPackedString(6494)].Value.ToString();
          code.Definition 
          = defectGrid.Rows[selectedRow].Cells[ResourceStrings.StringTable.ReadPackedString(721)].Value.ToString();
          code.Rule1 
          = defectGrid.Rows[selectedRow].Cells[ResourceStrings.StringTable.ReadPackedString(6540)].Value.ToString();
          code.Rule2 
          = defectGrid.Rows[selectedRow].Cells[ResourceStrings.StringTable.ReadPackedString(6551)].Value.ToString();
          code.Rule3 
          = defectGrid.Rows[selectedRow].Cells[ResourceStrings.StringTable.ReadPackedString(6562)].Value.ToString();
        } 
        else
        {
          definition.Code 
          = defectGrid.Rows[selectedRow].Cells[ResourceStrings.StringTable.ReadPackedString(6494)].Value.ToString(); 
          definition.Definition 
          = defectGrid.Rows[selectedRow].Cells[ResourceStrings.StringTable.ReadPackedString(721)].Value.ToString(); 
        }

        // Removal happens only when exactly one row is selected; with several selected, the cells
        // are read above but nothing is removed.
        if (defectGrid.SelectedRows.Count == 1) { 
          // For a codeKind with no case here, no list changes, yet the grid row below is still
          // removed.
          switch (codeKind) 
          {
            case EditMode2.Level6: 
              index 
              = bands
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              bands.RemoveAt(index);
              break;
            case EditMode2.Level3: 
              index 
              = clocks
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              clocks.RemoveAt(index);
              break;
            case EditMode2.Level5: 
              index 
              = sewerCodes
                .FindIndex(
                delegate(Sewer.SewerCode c) { 
                  return c.Code == code.Code; 
                });
              sewerCodes.RemoveAt(index);
              break;
            case EditMode2.Level7: 
              index 
              = flowDirections
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              flowDirections.RemoveAt(index);
              break;
            case EditMode2.Level4: 
              index 
              = grades
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              grades.RemoveAt(index);
              break;
            case EditMode2.Level2: 
              index 
              = joints
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              joints.RemoveAt(index);
              break;
            case EditMode2.Level0: 
              index 
              = errorDefinitions
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              errorDefinitions.RemoveAt(index);
              break;
            case EditMode2.Level1: 
              index 
              = fieldDefinitions
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              fieldDefinitions.RemoveAt(index);
              break;
            case EditMode2.Level8: 
              index 
              = infoDefinitions
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              infoDefinitions.RemoveAt(index);
              break;
            case EditMode2.Level9: 
              index 
              = levelDefinitions
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              levelDefinitions.RemoveAt(index);
              break;
            case EditMode2.Level10: 
              index 
              = denaryDefinitions
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              denaryDefinitions.RemoveAt(index);
              break;
            case EditMode2.Level11: 
              index 
              = elevenDefinitions
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              elevenDefinitions.RemoveAt(index);
              break;
            case EditMode2.Level12: 
              index 
              = classDefinitions
                .FindIndex(
                delegate(Sewer.SewerDefinition d) { 
                  return d.Code == definition.Code; 
                });
              classDefinitions.RemoveAt(index);
              break;
          }

          // After the removal, the selection moves to the new last row only when the deleted row
          // was not the first and its index is now at or past the end. Example: with 5 rows,
          // deleting index 4 leaves 4 rows; 4 >= 3, so row 3 is selected. Deleting index 2 leaves
          // selectedRow at 2 with no row selected explicitly.
          defectGrid.Rows.RemoveAt(selectedRow);
          if (selectedRow > 0) { 
            if (selectedRow >= defectGrid.Rows.Count - 1) {
              selectedRow = defectGrid.Rows.Count - 1;
              defectGrid.Rows[selectedRow].Selected = true;
            }
          }
        } 
      }
    }

    private void OnCancelClick(object sender, EventArgs e)
    {
      // Hide keeps the form instance and its lists alive instead of disposing them, so the caller
      // can read DialogResult and show the form again.
      DialogResult = DialogResult.Cancel;
      Hide();
    }

    private void OnFormLoad(object sender, EventArgs e)
    {
      codeSetHelper = new ResourceStrings.CodeSetHelper();
      // Checking the radio button can raise its CheckedChanged handler during load.
      codeRadioButton.Checked = true;
      defectGrid.ClearSelection();
      searchBox.Focus();
      // Shows whatever name currentSchema holds when the form loads, for example the one set by
      // LoadSewerData.
      nameTextBox.Text = currentSchema.name;
      // With KeyPreview on, the form receives key events before the focused control does.
      KeyPreview = true;
    }

    /// <summary>
    /// Upper-cases the search text and selects the first row whose first cell starts with it.
    /// Example: "ab" becomes "AB" and matches "ABX" but not "abx", because the cell value is not
    /// upper-cased. With an empty box the loop only clears the selection, and when nothing matches,
    /// the existing selection and selectedRow stay as they were.
    /// </summary>
    private void FindByPrefix(object sender, EventArgs e)
    {      
      int i = 0;

      while (i < defectGrid.RowCount) { 
        // Cells[0] is the code column, because CreateTable adds that column first.
        string val = defectGrid.Rows[i].Cells[0].Value.ToString();
        if (searchBox.Text != string.Empty) { 
          string s1 = searchBox.Text.ToUpper();
          if (val.IndexOf(s1) == 0) { 
            defectGrid.ClearSelection();
            defectGrid.CurrentCell = defectGrid.Rows[i].Cells[0];
            defectGrid.Rows[i].Selected = true;
            selectedRow = i;
            return;
          }
        } else { 
          defectGrid.ClearSelection();
        }
        i++; 
      }  
    }

    /// <summary>
    /// This needs an exact match on the upper-cased code. An empty code leaves the selection
    /// unchanged.
    /// </summary>
    private void SelectCode(string code)
    {
      if (code != string.Empty) { 
        int i = 0;
        while (i < defectGrid.RowCount) {
          string val = defectGrid.Rows[i].Cells[0].Value.ToString();
          string s1 = code.ToUpper();
          if (val.Equals(s1)) {
            defectGrid.ClearSelection();
            defectGrid.CurrentCell = defectGrid.Rows[i].Cells[0];
            defectGrid.Rows[i].Selected = true;
            selectedRow = i;
            return;
          }
          // Each non-matching row clears the selection, so a code that is not found in a non-empty
          // grid leaves no row selected, while selectedRow keeps its old value.
          defectGrid.ClearSelection();
          i++;
        }
      }
    }

    /// <summary>
    /// Creates the lists first and then rebinds each field to a property of a new Sewer built from
    /// codePrefix. The field names differ from the property names (infoDefinitions takes Shapes,
    /// errorDefinitions takes SewerMaterials, and so on), and OnDeleteClick relies on this mapping
    /// through codeKind.
    /// </summary>
    private void LoadSewerData()
    {
      currentSchema = default(Sewer.SewerSchema); 
      sewerCodes = new List<Sewer.SewerCode>(); 
      sewerCodeTemplates = new List<Sewer.SewerCodeTemplate>(); 
      errorDefinitions = new List<Sewer.SewerDefinition>(); 
      bands = new List<Sewer.SewerDefinition>(); 
      fieldDefinitions = new List<Sewer.SewerDefinition>(); 
      infoDefinitions = new List<Sewer.SewerDefinition>(); 
      joints = new List<Sewer.SewerDefinition>(); 
      clocks = new List<Sewer.SewerDefinition>(); 
      grades = new List<Sewer.SewerDefinition>(); 
      levelDefinitions = new List<Sewer.SewerDefinition>(); 
      denaryDefinitions = new List<Sewer.SewerDefinition>(); 
      elevenDefinitions = new List<Sewer.SewerDefinition>(); 
      classDefinitions = new List<Sewer.SewerDefinition>();

      sewer = new Sewer(codePrefix);
      infoDefinitions = sewer.Shapes;
      errorDefinitions = sewer.SewerMaterials;
      sewerCodes = sewer.SewerCodes;
      sewerCodeTemplates = sewer.SewerTemplateCodes;
      fieldDefinitions = sewer.Percent;
      bands = sewer.SewerBands;
      flowDirections = sewer.FlowDirection;
      joints = sewer.Joint;
      clocks = sewer.Clock;
      grades = sewer.Grade;
      levelDefinitions = sewer.Use;
      denaryDefinitions = sewer.Lining;
      elevenDefinitions = sewer.Purpose;
      classDefinitions = sewer.Weather;

      currentSchema = sewer.Schema;

      // When the schema has no name or forceReset is set, it is reset: the name becomes empty,
      // Lang takes caldeRex.CurrentLanguage, Edit becomes "True" and ID comes from the string
      // table.
      if (currentSchema.name == null || forceReset ) {
        currentSchema.name = string.Empty;
        currentSchema.Lang = caldeRex.CurrentLanguage.ToString();
        currentSchema.Edit = bool.TrueString;
        currentSchema.ID = ResourceStrings.StringTable.ReadPackedString(6573);
      }

      // schemaName is copied after any reset, so in the reset case it is an empty string rather
      // than null.
      schemaName = currentSchema.name;
    }
  }
}
