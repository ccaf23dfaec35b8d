using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Support;

namespace Ralbevan
{
	public partial class EditXML : Form
	{
		private int PlaceCheckBoxOnRow(string storedName, CheckBox checkBox)
		{
			ElementMatcher matcher = new ElementMatcher();
			matcher.storedName = storedName;
			int index = formatElements.FindIndex(matcher.MatchesStoredName6);
			if (index != -1)
			{
				dataGrid.Rows[index].Selected = true;
				Rectangle cellRect = dataGrid.GetCellDisplayRectangle(0, index, false);
				checkBox.Width = dataGrid.Columns[0].Width;
				checkBox.Height = dataGrid.RowTemplate.Height;
				checkBox.Location = cellRect.Location;
				checkBox.AutoSize = false;
				dataGrid.Controls.Add(checkBox);
				if (dataGrid.Rows[index].Cells[0].Value.ToString() == EmbeddedStrings.ReadPackedString(2557))
				{
					checkBox.Checked = true;
				}
				checkBox.Visible = true;
				dataGrid.Rows[index].Selected = false;
				dataGrid.Rows[index].ReadOnly = true;
			}
			return index;
		}
		
		private void ShowFileListForRow(int rowIndex)
		{
			overlayComboBox.Items.Clear();
			DirectoryInfo directory = new DirectoryInfo(Path.GetDirectoryName(currentFilename));
			FileInfo[] files = directory.GetFiles(EmbeddedStrings.ReadPackedString(2729));
			if (files.Length > 0)
			{
				Rectangle cellRect = dataGrid.GetCellDisplayRectangle(0, rowIndex, false);
				overlayComboBox.Width = dataGrid.Columns[0].Width;
				overlayComboBox.Height = dataGrid.RowTemplate.Height;
				overlayComboBox.Location = cellRect.Location;
				dataGrid.Controls.Add(overlayComboBox);
				foreach (FileInfo file in files)
				{
					overlayComboBox.Items.Add(file.Name);
				}
				overlayComboBox.Visible = true;
				return;
			}
			overlayComboBox.Visible = false;
		}
		
		private void ShowAltFileListForRow(int rowIndex)
		{
			cellComboBox.Items.Clear();
			DirectoryInfo directory = new DirectoryInfo(Path.GetDirectoryName(currentFilename));
			FileInfo[] files = directory.GetFiles(EmbeddedStrings.ReadPackedString(2693));
			if (files.Length > 0)
			{
				Rectangle cellRect = dataGrid.GetCellDisplayRectangle(0, rowIndex, false);
				cellComboBox.Width = dataGrid.Columns[0].Width;
				cellComboBox.Height = dataGrid.RowTemplate.Height;
				cellComboBox.Location = cellRect.Location;
				dataGrid.Controls.Add(cellComboBox);
				foreach (FileInfo file in files)
				{
					cellComboBox.Items.Add(file.Name);
				}
				cellComboBox.Visible = true;
				return;
			}
			cellComboBox.Visible = false;
		}
		
		private void FormatDateIntoCell(object sender, CancelEventArgs e)
		{
			DateTime date = cellDatePicker.Value;
			string separator = EmbeddedStrings.ReadPackedString(2501);
			dataGrid.Rows[DateRowIndex].Cells[0].Value = date.Year.ToString() + separator + date.Month.ToString() + separator + date.Day.ToString();
		}
		
		private void UpdateCheckedCellValue(object sender, EventArgs e)
		{
			int index = formatElements.FindIndex(ElementNameIs25);
			if (cellCheckBox.Checked)
			{
				dataGrid.Rows[index].Cells[0].Value = EmbeddedStrings.ReadPackedString(2557);
				return;
			}
			dataGrid.Rows[index].Cells[0].Value = EmbeddedStrings.ReadPackedString(2560);
		}
		
		private void ApplyLocalizedText()
		{
			Translator.Trace(EmbeddedStrings.ReadPackedString(2263));
			string section = EmbeddedStrings.ReadPackedString(137) + appSettings.CurrentLanguage.ToString();
			OkButton.Text = Translator.Translate(section, EmbeddedStrings.ReadPackedString(2986), EmbeddedStrings.ReadPackedString(1843));
			toolTip.SetToolTip(OkButton, Translator.Translate(section, EmbeddedStrings.ReadPackedString(3027), EmbeddedStrings.ReadPackedString(3082)));
			CancelButton.Text = Translator.Translate(section, EmbeddedStrings.ReadPackedString(3127), EmbeddedStrings.ReadPackedString(1867));
			toolTip.SetToolTip(CancelButton, Translator.Translate(section, EmbeddedStrings.ReadPackedString(3168), EmbeddedStrings.ReadPackedString(3223)));
			message01 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(3276), EmbeddedStrings.ReadPackedString(3337));
			message02 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(3414), EmbeddedStrings.ReadPackedString(3473));
			message03 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(3526), EmbeddedStrings.ReadPackedString(3561));
			message04 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(3584), EmbeddedStrings.ReadPackedString(3631));
			message05 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(3666), EmbeddedStrings.ReadPackedString(3733));
			message06 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(3788), EmbeddedStrings.ReadPackedString(3865));
			fieldLabel = Translator.Translate(section, EmbeddedStrings.ReadPackedString(3938), EmbeddedStrings.ReadPackedString(3981));
			message07 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4012), EmbeddedStrings.ReadPackedString(4087));
			message08 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4241), EmbeddedStrings.ReadPackedString(4274));
			message09 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4293), EmbeddedStrings.ReadPackedString(4326));
			requiredMessage = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4345), EmbeddedStrings.ReadPackedString(4400));
			message10 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4447), EmbeddedStrings.ReadPackedString(4484));
			message11 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4499), EmbeddedStrings.ReadPackedString(4552));
			message12 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4587), EmbeddedStrings.ReadPackedString(4640));
			caption = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4673), EmbeddedStrings.ReadPackedString(4726));
			valueHeader = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4759), EmbeddedStrings.ReadPackedString(4804));
			maxlenHeader = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4829), EmbeddedStrings.ReadPackedString(4880));
			descriptionHeader = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4913), EmbeddedStrings.ReadPackedString(721));
			invalidCharMessage = Translator.Translate(section, EmbeddedStrings.ReadPackedString(4966), EmbeddedStrings.ReadPackedString(5027));
			placeholderMessage = Translator.Translate(section, EmbeddedStrings.ReadPackedString(5064), EmbeddedStrings.ReadPackedString(5135));
			message13 = Translator.Translate(section, EmbeddedStrings.ReadPackedString(5210), EmbeddedStrings.ReadPackedString(5255));
			Translator.Trace(EmbeddedStrings.ReadPackedString(5318));
		}
		
		private void SyncSewerCodeToCell(object sender, EventArgs e)
		{
			if (optionCombo01.SelectedIndex >= 0)
			{
				int index = FlowDirections.FindIndex(DefinitionMatchesSearch);
				if (index >= 0)
				{
					dataGrid.Rows[flowRowIndex].Cells[0].Value = FlowDirections[index].Code;
					return;
				}
				dataGrid.Rows[flowRowIndex].Cells[0].Value = string.Empty;
			}
		}
		
		private void ShowSewerCodeOrDefinition(object sender, EventArgs e)
		{
			if (optionCombo02.SelectedIndex >= 0)
			{
				Sewer.SewerDefinition selected = Materials[optionCombo02.SelectedIndex];
				if (string.IsNullOrEmpty(selected.Code))
				{
					dataGrid.Rows[skipIndex1].Cells[0].Value = selected.Definition;
					return;
				}
				dataGrid.Rows[skipIndex1].Cells[0].Value = selected.Code;
			}
		}
		
		private void SetCellFromSelectedItem(object sender, EventArgs e)
		{
			if (optionCombo03.SelectedIndex >= 0)
			{
				dataGrid.Rows[skipIndex3].Cells[0].Value = Percents[optionCombo03.SelectedIndex];
			}
		}
		
		private void ChooseSewerCellValue(object sender, EventArgs e)
		{
			if (optionCombo04.SelectedIndex >= 0)
			{
				Sewer.SewerDefinition selected = Bands[optionCombo04.SelectedIndex];
				if (string.IsNullOrEmpty(selected.Code))
				{
					dataGrid.Rows[skipIndex4].Cells[0].Value = selected.Definition;
					return;
				}
				dataGrid.Rows[skipIndex4].Cells[0].Value = selected.Code;
			}
		}
		
		private void ApplySewerSelectionToCell(object sender, EventArgs e)
		{
			if (optionCombo05.SelectedIndex >= 0)
			{
				Sewer.SewerDefinition selected = Shapes[optionCombo05.SelectedIndex];
				if (string.IsNullOrEmpty(selected.Code))
				{
					dataGrid.Rows[skipIndex2].Cells[0].Value = selected.Definition;
					return;
				}
				dataGrid.Rows[skipIndex2].Cells[0].Value = selected.Code;
			}
		}
		
		private void SetCellDefinitionFromSelection(object sender, EventArgs e)
		{
			if (optionCombo06.SelectedIndex >= 0)
			{
				dataGrid.Rows[skipIndex3].Cells[0].Value = Percents[optionCombo06.SelectedIndex].Definition;
			}
		}
		
		private void RefreshAndClearSelection(object sender, EventArgs e)
		{
			ValidateAllCells();
			dataGrid.ClearSelection();
		}
		
		private void ReloadAndClearSelection(object sender, EventArgs e)
		{
			ValidateAllCells();
			dataGrid.ClearSelection();
		}
		
		private void RefreshAndClearSelectionChecked(object sender, EventArgs e)
		{
			ValidateAllCells();
			dataGrid.ClearSelection();
		}
		
		private void SyncAndClearSelection(object sender, EventArgs e)
		{
			ValidateAllCells();
			dataGrid.ClearSelection();
		}
		
		private void SyncAndClearSelectionChecked(object sender, EventArgs e)
		{
			ValidateAllCells();
			dataGrid.ClearSelection();
		}
		
		private void ResetSelectionOnEvent(object sender, EventArgs e)
		{
			ValidateAllCells();
			dataGrid.ClearSelection();
		}
		
		private void ResetAndSelectRowOnMouseDown(object sender, MouseEventArgs e)
		{
			ValidateAllCells();
			dataGrid.ClearSelection();
			dataGrid.Rows[DateRowIndex].Selected = true;
		}

		private void ResetSelectionOnMouseDown(object sender, MouseEventArgs e)
		{
			ValidateAllCells();
			dataGrid.ClearSelection();
		}
		
		private bool IsNumericPrefixValid(string text)
		{
			if (text == string.Empty)
			{
				return true;
			}
			string prefix;
			if (text.IndexOf(EmbeddedStrings.ReadPackedString(5341)) != -1)
			{
				prefix = text.Substring(0, text.IndexOf(EmbeddedStrings.ReadPackedString(5346)));
				return appSettings.IsNumeric(prefix);
			}
			if (text.IndexOf(EmbeddedStrings.ReadPackedString(5349)) != -1)
			{
				prefix = text.Substring(0, text.IndexOf(EmbeddedStrings.ReadPackedString(5349)));
				return appSettings.IsNumeric(prefix);
			}
			return false;
		}
		
		private void ResetAndSelectRow(object sender, EventArgs e)
		{
			ValidateAllCells();
			dataGrid.ClearSelection();
			dataGrid.Rows[DateRowIndex].Selected = true;
		}
		
		private void CopyTextIntoCell(object sender, EventArgs e)
		{
			dataGrid.Rows[templateRowIndex].Cells[0].Value = fileNameBox.Text;
		}
	}
}
