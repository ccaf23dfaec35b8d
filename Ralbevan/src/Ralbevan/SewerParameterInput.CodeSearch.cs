using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

using Ralbevan;
using static Ralbevan.Sewer;
using static Ralbevan.XMLutilities;

namespace Ralbevan {
	public partial class SewerParameterInput : System.Windows.Forms.Form {



		#region Arrange the Combobox order according to the letter clicked by user and if the inserted code is already inserted inserted into combo boxes
		//******************************************************************************************************
		//	This section is to display the comboboxes on which the same code inserted by user is being displayed
		//******************************************************************************************************
		private void SearchCode(System.String sender) {

			Sewer myTempSewerToGetAllCodes;
			int CodeCounter;
			bool bCodeIsFound = false;
			int CodeColumn;
			RDXMLElement myRDXMLElement;

			string[] myTextArray;
			SewerCode myFoundCode;
			string OriginalCodeText, OriginalExtraText, OriginalFileName, OriginalGammaValue, LetterForTBboxes;


			//Initialized the List that holds the complete list of sewer codes
			sewerCodes = new List<SewerCode>();

			//Initialize the Temporary variable of sewer object to refill the list of all sewer codes
			myTempSewerToGetAllCodes = new Sewer(codeSet);
			// The code list is rebuilt from codeSet on every call, before the empty check, so it
			// is refreshed even when the search text is empty.
			sewerCodes = myTempSewerToGetAllCodes.SewerCodes;

			//Get out of this function if there is no code in the Text box
			if(string.IsNullOrEmpty(sender))
				return;

			//Count of the combo boxes on the form
			CodeCounter = -1;

			//Phhysical location of the Code in the Row used
			CodeColumn = FindRowIndex(Support.EmbeddedStrings.ReadPackedString(12453));
			bCodeIsFound = false;


			//Check if the code starts with the alternative prefix
			if (sender[0] == altPrefix[0]) {
				// After either loop, CodeCounter is the matching row only when bCodeIsFound is
				// true; otherwise it ends one past the last row.
				CodeCounter = 0;


				//Searches all the comboboxes on the form to find the code
				for (CodeCounter = 0; CodeCounter <= cellGrid.GetUpperBound(0); CodeCounter++) {

					//Checks the value without the insertion date and cleaning date from the string
					if (cellGrid[CodeCounter, CodeColumn].Value.IndexOf(localizedUnits) == 0) {

						// The first character of the typed code is dropped, and the rest must
						// occur after position 0, so a match right at the start of the cell value
						// is not counted.
						if(cellGrid[CodeCounter, CodeColumn].Value.IndexOf((sender.Substring(1))) > 0) {

							bCodeIsFound = true;
							break;
						}
					}
				}
			}
			else {


				//Searches all the comboboxes on the form to find the code
				for (CodeCounter = 0; CodeCounter <= cellGrid.GetUpperBound(0); CodeCounter++) {

					//Checks the value without the insertion date and cleaning date from the string
					if (cellGrid[CodeCounter, CodeColumn].Value.IndexOf(altPrefix) == 0) {

						// Only rows whose value starts with altPrefix are searched when the typed
						// code lacks that prefix, the reverse of the branch above.
						if(cellGrid[CodeCounter, CodeColumn].Value.IndexOf((sender.Substring(1))) > 0) {

							bCodeIsFound = true;
							break;
						}
					}
				}
			}
			//Get the element of the important information of the comboboxes
			if (bCodeIsFound == true) {

				// This column can differ from CodeColumn; the matched row is read again at this
				// column to get the full comma-separated value.
				int ColumnInComboBoxIndex = FindRowIndex(Support.EmbeddedStrings.ReadPackedString(12781));

				myRDXMLElement = cellGrid[CodeCounter, ColumnInComboBoxIndex];


				//Get the code manipulated from the combination
				currentValue = myRDXMLElement.Value; 
				// For example, the value "ABC,x,y" gives currentCode "ABC". A value without a
				// comma becomes currentCode unchanged.
				myTextArray = myRDXMLElement.Value.Split(',');


				//Get the Code without the insepection and cleaning date
				currentCode = myTextArray[0]; 

				//Now search for the Text from all the codes, this is done
				//by first searching at the global sewer codes defined in the system (sewer code.xml)
				myFoundCode = sewerCodes.Find(delegate(SewerCode c) { return c.Code == currentCode; });
				// Find returns default(SewerCode) when nothing matches, so a null Code marks a
				// code that is not in the loaded list.
				if (myFoundCode.Code != null)
					codeDefinition = myFoundCode.Definition;	//Found in the complete list of sewer codes
				else
					codeDefinition = string.Empty;				//Not found in the complete list of sewer codes


				//Clear the Comboboxes once before the code search is done on the comboboxes
				if (comboBoxes != null)
					comboBoxes.RemoveAll();

				//Keep the text box values and settings before the controls are rebuilt
				OriginalCodeText = codeTextBox.Text;
				// These values are copied before BuildParameterControls runs, because rebuilding
				// the controls can overwrite them.
				OriginalExtraText = extraTextBox.Text;
				OriginalFileName = fileName;
				OriginalGammaValue = gammaValue;
				LetterForTBboxes = deltaValue;


				//Call the function to sort the comboboxes to correspond the values to the right boxes
				BuildParameterControls(currentCode, codeDefinition, CodeCounter);

				//Restore the text boxes and settings
				searchTextBox.Text = sender;		
				// The search box gets the typed code back instead of its old text.
				extraTextBox.Text = OriginalExtraText;	
				codeTextBox.Text = OriginalCodeText;	

				fileName = OriginalFileName;
				gammaValue = OriginalGammaValue;
				deltaValue = LetterForTBboxes;
			}
		}

		/// <summary>
		/// Returns -1 when no element has that name, and that index then goes straight into
		/// cellGrid.
		/// </summary>
		private int FindRowIndex(string elementName) {
			ElementNameFilter filter = new ElementNameFilter();
			filter.elementName = elementName;
			return xmlElements.FindIndex(new Predicate<RDXMLElement>(filter.MatchesElementName));
		}
        #endregion



        #region Save the language setting when Ctrl+Shift+Q is pressed
        //*****************************************************************************
        //This function saves the current language and reapplies it to the form
        //*****************************************************************************
        private void HandleKeyDown(object sender, KeyEventArgs e) {

			// Any exception here is swallowed, so a failed save leaves the key unhandled and gives
			// no error to the user.
			try {
				// The shortcut only works when this per-user language file already exists under
				// the Personal folder.
				string InstalledLanguage = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(1719);
				if (File.Exists(InstalledLanguage)) {

					if (e.KeyCode == System.Windows.Forms.Keys.Q) {

						if ((e.Modifiers == (Keys.Shift | Keys.Control))) {
							Support.DataExporter myPArameterObject = new Support.DataExporter();
							// The file is written first and ApplyLanguage runs after it, so the
							// language that is applied matches the saved setting.
							myPArameterObject.Export(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName, Support.EmbeddedStrings.ReadPackedString(1758), caldeRex.CurrentLanguage.ToString(), Support.EmbeddedStrings.ReadPackedString(17649)); 
							e.Handled = true;
							ApplyLanguage();
						}
					}
				}
			} catch {
			}
		}
      #endregion



        #region Dispose..
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
