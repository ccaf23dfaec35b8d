using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ComponentModel;

using Support;

namespace Automation
{
	/// <summary>
	/// Word automation class.
	/// </summary>
	public class WordAutomation
	{
		#region members

		public enum MsoEditingType
		{
			msoEditingAuto,					//Performs an automatic adjust that depends on the points, but generally results in non-Bezier sides and round cusps.
			msoEditingCorner,				//Produces an angular corner with lines coming into the vertex at independent, arbitrary angles.
			msoEditingSmooth,				//Produces a smooth corner with all the lines coming into the vertex at 180 degrees to each other.
			msoEditingSymmetric				//Produces a smooth corner with all the lines coming into the vertex at 180 degrees to each other and with the same length on both sides.
		}

		public enum MsoSegmentType
		{
			MsoSegmentLine,					//Line segment
			MsoSegmentCurve					//Bezier
		}

		public enum MsoTextOrientation 
		{
			msoTextOrientationMixed = -2
			, msoTextOrientationHorizontal = 1
			, msoTextOrientationUpward = 2
			, msoTextOrientationDownward = 3
			, msoTextOrientationVerticalFarEast = 4
			, msoTextOrientationVertical = 5
			, msoTextOrientationHorizontalRotatedFarEast = 6
		}

		public enum MsoTriState
		{
			msoTriStateToggle = unchecked((int)0xFFFFFFFD)
			, msoTriStateMixed = unchecked((int)0xFFFFFFFE)
			, msoTrue = unchecked((int)0xFFFFFFFF)
			, msoFalse = 0
			, msoCTrue = 1
		}

		public struct StdColour
		{
			public int BGR;
			public int Index;
		}

		List<StdColour>		_stdColours;
		Type				_wordType;
		#endregion members

		#region Constructor
		/// <summary>
		/// Consturctor for Word Automation class
		/// </summary>
		public WordAutomation()
		{
			#region Standard colours
			// Each entry pairs a BGR value with a colour index. FindWords and DrawTextBox look up
			// a BGR match here first and set the index, and fall back to a direct colour only when
			// there is no match.
			StdColour col; col = new StdColour();

			_stdColours = new List<StdColour>();
			// GetBGR is applied to every entry so the table holds the same byte order that
			// incoming ARGB values are converted to before comparison.
			col.BGR = GetBGR(0);	col.Index = 1;		_stdColours.Add(col);
			col.BGR = GetBGR(0x808080); col.Index = 15; _stdColours.Add(col);
			col.BGR = GetBGR(0x8B0000); col.Index = 13; _stdColours.Add(col);
			col.BGR = GetBGR(0x808000); col.Index = 14; _stdColours.Add(col);
			col.BGR = GetBGR(0x008000); col.Index = 11; _stdColours.Add(col);
			col.BGR = GetBGR(0x008080); col.Index = 10; _stdColours.Add(col);
			// This value has no high byte, so GetBGR turns 0x00008B into 0x8B0000 and it will not
			// match an input of 0x8B0000.
			col.BGR = GetBGR(0x008B); col.Index = 9; _stdColours.Add(col);
			col.BGR = GetBGR(0x800080); col.Index = 12; _stdColours.Add(col);
			// White and black both give a BGR equal to their input, because their red and blue
			// bytes are the same.
			col.BGR = GetBGR(0x00FFFFFF); col.Index = 8; _stdColours.Add(col);
			col.BGR = GetBGR(0x00C0C0C0); col.Index = 16; _stdColours.Add(col);
			col.BGR = GetBGR(0x00FF0000); col.Index = 6; _stdColours.Add(col);
			col.BGR = GetBGR(0x00FFFF00); col.Index = 7; _stdColours.Add(col);
			col.BGR = GetBGR(0x0000FF00); col.Index = 4; _stdColours.Add(col);
			col.BGR = GetBGR(0x0000FFFF); col.Index = 3; _stdColours.Add(col);
			col.BGR = GetBGR(0x000000FF); col.Index = 2; _stdColours.Add(col);
			col.BGR = GetBGR(0x00FF00FF); col.Index = 5; _stdColours.Add(col);
			#endregion standard colours
		}
		#endregion Constructor

		#region public members
		/// <summary>
		/// Creates new Word document object 
		/// </summary>
		/// <param name="fileName">Full path of the document</param>
		/// <param name="wordApplication">Word application</param>
		/// <param name="isReadonly">Readonly</param>
		/// <returns>Word document object</returns>
		public object CreateWordDoc(object fileName, object wordApplication, bool isReadonly)
		{
			object retVal = null;

			// A missing file returns null instead of throwing. A null fileName throws before this
			// check.
			if (File.Exists(fileName.ToString()))
			{
				if (wordApplication != null)
				{
					object readWrite = true;
					object missing = Type.Missing;
					// Arguments follow the Documents.Open order in the comment below. Visible is
					// passed in the twelfth slot.
					object word_Doc = GetProperty(EmbeddedStrings.ReadPackedString(21509), wordApplication);
					//Documents.Open(&FileName, &ConfirmConversions, &ReadOnly, &AddToRecentFiles,
					//&PasswordDocument, &PasswordTemplate, &Revert, &WritePasswordDocument, 
					//&WritePasswordTemplate, &Format, &Encoding, &Visible)

                    retVal = InvokeMethod(EmbeddedStrings.ReadPackedString(21528), word_Doc, new object[] { fileName, missing, isReadonly, missing,
						missing, missing, missing, missing, missing, missing, missing, readWrite });
				}
			}

			return retVal;
		}

		/// <summary>
		/// Adds Word template
		/// </summary>
		/// <param name="templateName">Full path of the documents</param>
		/// <param name="wordApplication">Word application</param>
		/// <returns>Word document object</returns>
		public object AddTemplate(object templateName, object wordApplication)
		{
			object retVal = null;
			
			// A missing template file or a null application returns null.
			if(File.Exists(templateName.ToString()) && wordApplication != null)
			{
				object missing = Type.Missing;

                object word_Doc = GetProperty(EmbeddedStrings.ReadPackedString(21509), wordApplication);
                object fileName = templateName;
                object isTemplate = false;
                retVal = InvokeMethod(EmbeddedStrings.ReadPackedString(21537), word_Doc, new object[] { fileName,
					isTemplate });			
			}

			return retVal;
		}
		
		/// <summary>
		/// Save Word document
		/// </summary>
		/// <param name="fileName">New filename</param>
		/// <param name="wordApplication">Word application</param>
		public void SaveAs(object fileName, object wordApplication)
		{
			object missing = Type.Missing;

            object word_Doc = GetProperty(EmbeddedStrings.ReadPackedString(21544), wordApplication);
            // Format 0 is passed to the save call.
            object format = 0, lockComments = false, password = "";
            object addToRecentFiles = true, writePassword = "", readOnlyRecommended = false,
				embedTrueTypeFonts = false, saveNativePictureFormat = false, saveFormsData = false,
				saveAsAOCELetter = false;

            InvokeMethod(EmbeddedStrings.ReadPackedString(21573), word_Doc, new object[] { fileName, format, lockComments,
				password, addToRecentFiles, writePassword, readOnlyRecommended, embedTrueTypeFonts,
				saveNativePictureFormat, saveFormsData, saveAsAOCELetter });
		}
		
		/// <summary>
		/// Save Word Document.
		/// </summary>
		/// <param name="wordApplication">Word Application</param>
		public void Save(object wordApplication)
		{
            object word_Doc = GetProperty(EmbeddedStrings.ReadPackedString(21544), wordApplication);
            object refObj = InvokeMethod(EmbeddedStrings.ReadPackedString(1843), word_Doc, (object[])null);
		}

		/// <summary>
		/// Method which makes Word document visible/not visible.
		/// </summary>
		/// <param name="WordApp">Word Application object</param>
		/// <param name="isVisible">Visible boolean</param>
		public void Visible(object WordApp, bool isVisible)
		{
            object refObj = _wordType.InvokeMember(EmbeddedStrings.ReadPackedString(21586), BindingFlags.SetProperty, 
				null, WordApp, new object[]{isVisible});
		}
		
		/// <summary>
		/// Create a Word Applicaiton object
		/// </summary>
		/// <returns>Word Application object</returns>
		public object CreateWordApplication()
		{
			// The message is read before anything can fail, so both failure paths throw the same
			// text.
			string errorMessage = EmbeddedStrings.ReadPackedString(21601);
			// _wordType is set here. Visible uses it, so CreateWordApplication must run before
			// Visible.
			_wordType = Type.GetTypeFromProgID(EmbeddedStrings.ReadPackedString(21759));
			
			if(_wordType == null)
			{
				throw new Exception(errorMessage);
			}
			
			object comObject = Activator.CreateInstance(_wordType);
			if(comObject == null)
			{
				throw new Exception(errorMessage);
			}
			
			return comObject;
		}
		
		/// <summary>
		/// This method closes and Word document without saving.
		/// </summary>
		/// <param name="wordDocument">The Word document that should be closed.</param>
		/// <param name="canSaveChange">This parameter indicated whether the user should be prompted to save the document if it has changed</param>
		public bool CloseWordDoc(object wordDocument, bool canSaveChange)
		{
			bool retVal = false;
			
			if(wordDocument != null)
			{
				object saveChange = null;

				if (canSaveChange)
				{
					// Word save options: -1 saves changes and 0 discards them.
					saveChange = -1;
				}
				else
				{
					saveChange = 0;
				}
                // Returns true whenever a document object was given, even if Word declined the
                // close.
                object refObj = InvokeMethod(EmbeddedStrings.ReadPackedString(21792), wordDocument, saveChange);
				retVal = true;
			}

			return retVal;
		}
		
		/// <summary>
		/// This method closes Word application
		/// </summary>
		/// <param name="wordApplication">Word application object.</param>
		/// <returns>true if the application object was given; otherwise false.</returns>
		public bool CloseWordApp(object wordApplication)
		{
			bool retVal = false;
			
			if(wordApplication != null)
			{
				// Quitting with -1 saves any changed documents without asking.
				object saveChange = -1;
                object refObj = InvokeMethod(EmbeddedStrings.ReadPackedString(1867), wordApplication, saveChange);
				retVal = true;
			}

			return retVal;
		}

		/// <summary>
		/// Get number of specified word and its count in a word document.
		/// </summary>
		/// <param name="wordDoc">word doc object.</param>
		/// <param name="word">word to search and its count.</param>
		/// <returns>Number of matches found.</returns>
		public int GetWordCount(object wordDoc, string word)
		{
			int wordCount = 0;

			if(wordDoc != null)
			{
				// Whitespace-only input returns zero without touching the document. A null word
				// throws here, because Trim is called before any check.
				if(word.Trim().Length != 0)
				{
                    object ranger = InvokeMethod(EmbeddedStrings.ReadPackedString(21803), wordDoc);
                    object rangeContent = GetProperty(EmbeddedStrings.ReadPackedString(21820), wordDoc);
					wordCount += GetWordCountFromRange(rangeContent, wordDoc, word);
                    object totalTableCount = GetProperty(EmbeddedStrings.ReadPackedString(21835), wordDoc);
					object tableCount = GetProperty(EmbeddedStrings.ReadPackedString(21852), totalTableCount);
					int tableCountInt =(int) tableCount;
					// The break means only the first table is counted, however many tables the
					// document has.
					for(int currentTable = 1; currentTable <= tableCountInt; currentTable++)
					{
                        object currentTableObj = InvokeMethod(EmbeddedStrings.ReadPackedString(21863), totalTableCount, currentTable);
                        object cellRange = GetProperty(EmbeddedStrings.ReadPackedString(21872), currentTableObj);

						wordCount += GetWordCountFromRange(cellRange, wordDoc, word);
						break;
					}

                    // Only headers and footers of the first section are counted. Later sections
                    // with their own headers and footers are skipped.
                    object wordSections = GetProperty(EmbeddedStrings.ReadPackedString(21883), wordDoc);
                    object firstSection = GetProperty(EmbeddedStrings.ReadPackedString(21900), wordSections);
                    object wordHeaders = GetProperty(EmbeddedStrings.ReadPackedString(21909), firstSection);
					tableCountInt = (int)GetProperty(EmbeddedStrings.ReadPackedString(21852), wordHeaders);
					
					for(int headerCount = 1; headerCount <= tableCountInt; headerCount++)
					{
                        object curHeader = InvokeMethod(EmbeddedStrings.ReadPackedString(21863), wordHeaders, headerCount);
                        object curHeaderRange = GetProperty(EmbeddedStrings.ReadPackedString(21872), curHeader);

						wordCount += GetWordCountFromRange(curHeaderRange, wordDoc, word);
					}

                    object wordFooters = GetProperty(EmbeddedStrings.ReadPackedString(21924), firstSection);
					tableCountInt = (int)GetProperty(EmbeddedStrings.ReadPackedString(21852), wordFooters);

					for(int footerCount = 1; footerCount <= tableCountInt; footerCount++)
					{
                        object curFooter = InvokeMethod(EmbeddedStrings.ReadPackedString(21863), wordFooters, footerCount);
                        object curFooterRange = GetProperty(EmbeddedStrings.ReadPackedString(21872), curFooter);

						wordCount += GetWordCountFromRange(curFooterRange, wordDoc, word);
					}

                    object docShapes = GetProperty(EmbeddedStrings.ReadPackedString(5724), wordDoc);
					tableCountInt = (int)GetProperty(EmbeddedStrings.ReadPackedString(21852), docShapes);
					
					for(int shapeCounter = 1; shapeCounter <= tableCountInt; shapeCounter++)
					{
                        object curShape = InvokeMethod(EmbeddedStrings.ReadPackedString(21863), docShapes, shapeCounter);
                        object textFrame = GetProperty(EmbeddedStrings.ReadPackedString(21939), curShape);
						// The text frame flag is compared below zero because Office true is -1, as
						// in MsoTriState.msoTrue.
						int hasText = (int)GetProperty(EmbeddedStrings.ReadPackedString(21958), textFrame);

						if(hasText < 0)
						{
                            object frameText = GetProperty(EmbeddedStrings.ReadPackedString(21973), textFrame);

							wordCount += GetWordCountFromRange(frameText, wordDoc, word);
						}
					}
				}
			}

			return wordCount;
		}

		/// <summary>
		/// Counts matches by repeating Execute on the same find object until Found turns false. The
		/// count therefore depends on the find moving past each hit; a find that stays on one hit
		/// would never end.
		/// </summary>
		private int GetWordCountFromRange(object range, object wordDoc, string toMatch)
		{
			int retVals = 0;
			object missing = Type.Missing;
			object start = 1;
			object finish = 1;

            // This result is never read, so the call only matters for any side effect it has in
            // the document.
            object countTemp = InvokeMethod(EmbeddedStrings.ReadPackedString(21992), wordDoc, new object[] { start, finish });
            object rangeFindRep = GetProperty(EmbeddedStrings.ReadPackedString(22001), range);

            // Formatting is cleared before each search so settings left by an earlier find or
            // replace do not narrow this count.
            InvokeMethod(EmbeddedStrings.ReadPackedString(22010), rangeFindRep);
            SetProperty(EmbeddedStrings.ReadPackedString(22041), rangeFindRep, true);
            SetProperty(EmbeddedStrings.ReadPackedString(22056), rangeFindRep, toMatch);
            SetProperty(EmbeddedStrings.ReadPackedString(22065), rangeFindRep, true);

            InvokeMethod(EmbeddedStrings.ReadPackedString(22094), rangeFindRep);
            bool val = (bool)GetProperty(EmbeddedStrings.ReadPackedString(22109), rangeFindRep);

			// An empty range gives zero, because the first Execute sets Found to false.
			while(val)
			{
				retVals++;
                InvokeMethod(EmbeddedStrings.ReadPackedString(22094), rangeFindRep);
                val = (bool)GetProperty(EmbeddedStrings.ReadPackedString(22109), rangeFindRep);
			}

			return retVals;
		}

		private string GetSafeMatch(string toMatch)
		{
			if(toMatch == null) { return string.Empty; }

			// The replacement text has one token swapped for another before it is passed to the
			// replace call, since some characters have a special meaning in Word replacement text.
			toMatch = toMatch.Replace(EmbeddedStrings.ReadPackedString(22120), EmbeddedStrings.ReadPackedString(22123));
            return toMatch;
		}

		/// <summary>
		/// Finds the words you desire and replaces them with words you specify in any location,
		/// and all locations, in a word document. However, it also colours the text foreground.
		/// </summary>
		/// <param name="wordDoc">The word document object.</param>
		/// <param name="wordApplication">The word application object.</param>
		/// <param name="findText">Text to find.</param>
		/// <param name="replaceText">Text that replaces text found.</param>
		/// <param name="bOneOnly">If you only wish to replace the first occurance of any findText, then set this to true;
		/// otherwise, set it to false.</param>
		/// <param name="RGBColour">Color to change text.</param>
		/// <returns>true if tag found; if not, return false.</returns>
		public bool FindReplaceWords(object wordDoc, object wordApplication, string findText, 
			string replaceText, bool bOneOnly, int RGBColour)
		{
			// Any failure during colouring or replacing is swallowed and reported as false, the
			// same value as "not found".
			try
			{
				string safeMatch = GetSafeMatch(replaceText);
				// Colouring runs before replacing. The replace that follows works on the text the
				// find landed on, so swapping the two calls would change which text gets coloured.
				FindWords(wordDoc, wordApplication, findText, RGBColour); 
				return FindReplace(wordDoc, wordApplication, findText, safeMatch, bOneOnly);
			
			}
			catch { return false; }
		}

		/// <summary>
		/// Finds the words you desire and replaces them with words you specify in any location,
		/// and all locations, in a word document.
		/// </summary>
		/// <param name="wordDoc">The word document object.</param>
		/// <param name="wordApplication">The word application object.</param>
		/// <param name="findText">Text to find.</param>
		/// <param name="replaceText">Text that replaces text found.</param>
		/// <param name="bOneOnly">If you only wish to replace the first occurance of any findText, then set this to true;
		/// otherwise, set it to false.</param>
		/// <returns>true if tag found; if not, return false.</returns>
		public bool FindReplaceWords(object wordDoc, object wordApplication, string findText, string replaceText, bool bOneOnly)
		{
			return FindReplace(wordDoc, wordApplication, findText, replaceText, bOneOnly);
		}

		/// <summary>
		/// Finds the words you desire and replaces them with words you specify in any location,
		/// and all locations, in a word document.
		/// </summary>
		/// <param name="wordDoc">The word document object.</param>
		/// <param name="wordApplication">The word application object.</param>
		/// <param name="findText">Text to find.</param>
		/// <param name="replaceText">Text that replaces text found.</param>
		/// <param name="bOneOnly">If you only wish to replace the first occurance of any findText, then set this to true;
		/// otherwise, set it to false.</param>
		/// <returns>true if tag found; if not, return false.</returns>
		public bool FindReplace(object wordDoc, object wordApplication, string findText, string replaceText, bool bOneOnly)
		{
			object wordBody = GetProperty(EmbeddedStrings.ReadPackedString(21820), wordDoc);
			return ReplaceRange(wordBody, wordDoc, wordApplication, findText, replaceText, bOneOnly);
		}
		
		/// <summary>
		/// Replaces a word within a word range.
		/// Always used in conjunction with <seealso cref="FindReplace"/> throughout a word appllication.
		/// </summary>
		/// <param name="range">Word range object.</param>
		/// <param name="wordDocument">A word document object.</param>
		/// <param name="wordApp">A Word application object</param>
		/// <param name="findText">Text to find.</param>
		/// <param name="replaceText">Text to replace.</param>
		/// <param name="bOneOnly">If you only wish to replace the first occurance of any findText, then set this to true;
		/// otherwise, set it to false.</param>
		/// <returns>Return true if replacing done.</returns>
		public bool ReplaceRange(object range, object wordDocument, object wordApp, string findText, string replaceText, bool bOneOnly)
		{
			bool bReplaced = false;
			object oMissing = System.Reflection.Missing.Value;
            object rangeRet = InvokeMethod(EmbeddedStrings.ReadPackedString(21803),
				wordDocument);
			object start = 1;
			object finish = 1;
            object rangeDocx = InvokeMethod(EmbeddedStrings.ReadPackedString(21992), wordDocument, new object[] { start, finish });

			// Word replace mode: 2 replaces every match, and 1 (wdReplaceOne) replaces only the
			// first.
			object rep = 2;	//wdReplaceAll = 2
			
			if(bOneOnly)
			{
				rep = 1;
			}

            // The find formatting and the replacement formatting are both cleared, so styles left
            // by an earlier search are not applied or required here.
            object range2 = GetProperty(EmbeddedStrings.ReadPackedString(22001), range);
            InvokeMethod(EmbeddedStrings.ReadPackedString(22010), range2);
            object rangeNew = GetProperty(EmbeddedStrings.ReadPackedString(22128), range2);

            InvokeMethod(EmbeddedStrings.ReadPackedString(22010), rangeNew);

            // Execute returns whether a match was found. With replace-all this is true when at
            // least one match was replaced.
            bReplaced = (bool)InvokeMethod(EmbeddedStrings.ReadPackedString(22094), range2, new object[] { findText, false,
				true, oMissing, oMissing, oMissing, true, oMissing, oMissing, replaceText, rep });
				
			return bReplaced;
		}
		
		/// <summary>
		/// Find Words in a word document and colour the found text.
		/// </summary>
		/// <param name="wordDoc">Word Doc object</param>
		/// <param name="wordApplication">Word application object</param>
		/// <param name="findText">Text to find</param>
		/// <param name="ARGBColour">Windows colour (ARGB)</param>
		/// <returns>true if word found; if not, return false.</returns>
		public bool FindWords(object wordDoc, object wordApplication, string findText, int ARGBColour)
		{
			object missing = System.Reflection.Missing.Value;
			// The two values are passed to the selection method named at this call. It acts on the
			// current selection, not on wordDoc.
			object shading = 6;
			object style = 0;
            object rangeDoc = GetProperty(EmbeddedStrings.ReadPackedString(22151), wordApplication);

            InvokeMethod(EmbeddedStrings.ReadPackedString(22170), rangeDoc, new object[] { shading, style });

            object rangeNode = GetProperty(EmbeddedStrings.ReadPackedString(22001), rangeDoc);
            InvokeMethod(EmbeddedStrings.ReadPackedString(22010), rangeNode);
            object rangeReplacement = GetProperty(EmbeddedStrings.ReadPackedString(22128), rangeNode);
            InvokeMethod(EmbeddedStrings.ReadPackedString(22010), rangeReplacement);
            // The search starts from the application selection, not the document passed in, so the
            // result depends on where the selection currently is.
            bool find = (bool)InvokeMethod(EmbeddedStrings.ReadPackedString(22094), rangeNode, new object[] { findText, false, true });

			// When the find succeeds the selection lands on the matched text, so the font read
			// next is the font of the found text.
			if(find)
			{
				object selection = GetProperty(EmbeddedStrings.ReadPackedString(22151), wordApplication);
				object font = GetProperty(EmbeddedStrings.ReadPackedString(22185), selection);
				StdColour col; col = new StdColour(); 
				col.BGR = GetBGR(ARGBColour);
				// FindIndex returns the first match, so if two entries shared a BGR value only the
				// earlier index would ever be used.
				int index = _stdColours.FindIndex(delegate(StdColour x) { return x.BGR == col.BGR; });

				if (index >= 0)
				{
					/////////////////////////////////////////
                    SetProperty(EmbeddedStrings.ReadPackedString(22194), font, _stdColours[index].Index);
					/////////////////////////////////////////
				}
				else
				{
					/////////////////////////////////////////
					try
					{
						// This read is overwritten on the next line. It only makes a failing
						// colour property throw inside the try, so the black fallback runs.
						object colorValue = GetProperty(EmbeddedStrings.ReadPackedString(22215), font);
						colorValue = col.BGR;

                        SetProperty(EmbeddedStrings.ReadPackedString(22215), font
							, colorValue);
					}
					catch
					{
						//cant find color, set to black.
						object colorValue = 1;	//black

                        SetProperty(EmbeddedStrings.ReadPackedString(22194), font
							, colorValue);
					}
					/////////////////////////////////////////
				}
			}

			return find;
		}
				
		/// <summary>
		/// Finds the words you desire in a word document.
		/// </summary>
		/// <param name="wordDoc">The word document object.</param>
		/// <param name="wordApplication">The word application object.</param>
		/// <param name="findText">Text to find.</param>
		/// <returns>true if tag found; if not, return false.</returns>
		public bool FindWords(object wordDoc, object wordApplication, string findText)
		{
			object missing = System.Reflection.Missing.Value;
			object shading = 6;
			object style = 0;
            object rangeDoc = GetProperty(EmbeddedStrings.ReadPackedString(22151), wordApplication);
						
            object styleRet = InvokeMethod(EmbeddedStrings.ReadPackedString(22170), rangeDoc, new object[] { shading, style });
            object rangeNode = GetProperty(EmbeddedStrings.ReadPackedString(22001), rangeDoc);
            object clearRet = InvokeMethod(EmbeddedStrings.ReadPackedString(22010), rangeNode);
            object rangeReplacement = GetProperty(EmbeddedStrings.ReadPackedString(22128), rangeNode);
            InvokeMethod(EmbeddedStrings.ReadPackedString(22010), rangeReplacement);
            bool find = (bool)InvokeMethod(EmbeddedStrings.ReadPackedString(22094), rangeNode, new object[] { findText, false, true });

			return find;
		}

		/// <summary>
		/// Special method to find words within headers, and replace text.
		/// </summary>
		/// <param name="wordDoc">Word Doc object</param>
		/// <param name="wordApplication">Word application object</param>
		/// <param name="findText">Text to find</param>
		/// <param name="replaceText">Text to replace</param>
		public void FindReplaceHeaderWords(object wordDoc, object wordApplication, string findText, string replaceText)
		{
            // This table count is overwritten below before it is used. Only the first section's
            // headers are searched.
            object docTables = GetProperty(EmbeddedStrings.ReadPackedString(21835), wordDoc);
			int totalHeadersInDoc = (int)GetProperty(EmbeddedStrings.ReadPackedString(21852), docTables);
						
            object rangeDoc = GetProperty(EmbeddedStrings.ReadPackedString(21883), wordDoc);
            object ranger = GetProperty(EmbeddedStrings.ReadPackedString(21900), rangeDoc);
            object wordHeaders = GetProperty(EmbeddedStrings.ReadPackedString(21909), ranger);

            totalHeadersInDoc = (int)GetProperty(EmbeddedStrings.ReadPackedString(21852), wordHeaders);
						
			for(int headerCount = 1; headerCount <= totalHeadersInDoc; headerCount++)
			{	
                object curHeader = InvokeMethod(EmbeddedStrings.ReadPackedString(21863), wordHeaders, headerCount);
                object curHeaderRange = GetProperty(EmbeddedStrings.ReadPackedString(21872), curHeader);
				
				// Every header is processed even if an earlier one had no match. The result of
				// each replace is discarded.
				bool Replaced = ReplaceRange(curHeaderRange, wordDoc, wordApplication, findText, replaceText, false);
			}
		}
		#endregion

		#region private methods
		/// <summary>
		/// Every COM call goes through late binding on the runtime type. A null target throws
		/// NullReferenceException before anything is invoked.
		/// </summary>
		private object InvokeMethod(string methodName, object target, object[] args)
		{
			Type targetType = target.GetType();
			return targetType.InvokeMember(methodName, BindingFlags.InvokeMethod, null, target, args);
		}

		private object InvokeMethod(string methodName, object target, object arg)
		{
			Type targetType = target.GetType();
			return targetType.InvokeMember(methodName, BindingFlags.InvokeMethod, null, target, new object[] { arg });
		}

		private object InvokeMethod(string methodName, object target)
		{
			Type targetType = target.GetType();
			return targetType.InvokeMember(methodName, BindingFlags.InvokeMethod, null, target, new object[] { });
		}

		private object GetProperty(string propertyName, object target)
		{
			Type targetType = target.GetType();
			return targetType.InvokeMember(propertyName, BindingFlags.GetProperty, null, target, new object[] { });
		}

		private void SetProperty(string propertyName, object target, object value)
		{
			Type targetType = target.GetType();
            object refObj = targetType.InvokeMember(propertyName, BindingFlags.SetProperty, null, target, new object[] { value });
		}

		#region New lines and squiggles
		/// <summary>
		/// Draws a vertical or horizontal line.
		/// </summary>
		/// <param name="wordApplication">Word application object</param>
		/// <param name="Xcm">X position in cm</param>
		/// <param name="Ycm">Y position in cm</param>
		/// <param name="Lengthcm">Length in cm</param>
		/// <param name="Vertical">true for a vertical line; false for a horizontal one</param>
		public void DrawLine(object wordApplication, float Xcm, float Ycm, float Lengthcm, bool Vertical)
		{
			if (Vertical)
			{
				// A vertical line grows downward from the start point and a horizontal one grows
				// to the right.
				DrawLine(wordApplication, Xcm, Ycm, Xcm, Ycm + Lengthcm);
			}
			else
			{
				DrawLine(wordApplication, Xcm, Ycm, Xcm + Lengthcm, Ycm);
			}
		}

		/// <summary>
		/// Draws a slanted line.
		/// </summary>
		/// <param name="wordApplication">Word application object</param>
		/// <param name="startXcm">Start X position in cm</param>
		/// <param name="startYcm">Start Y position in cm</param>
		/// <param name="endXcm">End X position in cm</param>
		/// <param name="endYcm">End Y position in cm</param>
		public void DrawSlant(object wordApplication, float startXcm, float startYcm, float endXcm, float endYcm)
		{
			DrawLine(wordApplication, startXcm, startYcm, endXcm, endYcm);
		}

		/// <summary>
		/// Draws a line between two points.
		/// </summary>
		/// <param name="wordApplication">Word application object</param>
		/// <param name="startXcm">Start X position in cm</param>
		/// <param name="startYcm">Start Y position in cm</param>
		/// <param name="endXcm">End X position in cm</param>
		/// <param name="endYcm">End Y position in cm</param>
		public void DrawLine(object wordApplication, float startXcm, float startYcm, float endXcm, float endYcm)
		{
            object wordDoc = GetProperty(EmbeddedStrings.ReadPackedString(21544), wordApplication);
            object docShapes = GetProperty(EmbeddedStrings.ReadPackedString(5724), wordDoc);

            // The coordinates are passed straight through with no conversion, although the
            // parameters are named as centimetres.
            InvokeMethod(EmbeddedStrings.ReadPackedString(22226), docShapes, new object[] { startXcm, startYcm
				, endXcm, endYcm });
			
			object missing = System.Reflection.Missing.Value;
            // The colour below is applied to whatever shape is currently selected. It is never
            // applied to the line just added by name.
            object selection = GetProperty(EmbeddedStrings.ReadPackedString(22151), wordApplication);
            object shapeRange = GetProperty(EmbeddedStrings.ReadPackedString(22241), selection);
            object shapeLine = GetProperty(EmbeddedStrings.ReadPackedString(22262), shapeRange);
            object shapeRGB = GetProperty(EmbeddedStrings.ReadPackedString(22271), shapeLine);
            object shapeFillR = GetProperty(EmbeddedStrings.ReadPackedString(22290), shapeRGB);
            
            int actn = System.Drawing.Color.Red.ToArgb();
            // A fixed colour value replaces the one just read. The red ARGB value computed above
            // is never used.
            shapeFillR = 31400;
            SetProperty(EmbeddedStrings.ReadPackedString(22290), shapeRGB, shapeFillR);
		}

		/// <summary>
		/// Draw a text box
		/// </summary>
		/// <param name="wordApplication">Word application object</param>
		/// <param name="Text">Text string</param>
		/// <param name="Xcm">X position in cm</param>
		/// <param name="Ycm">Y position in cm</param>
		/// <param name="Hcm">Height in cm</param>
		/// <param name="Wcm">Width in cm</param>
		/// <param name="TextOrientation">Orientation</param>
		/// <param name="ARGBColour">Colour (ARGB)</param>
		public void DrawTextBox(object wordApplication, string Text, float Xcm, float Ycm, float Hcm, float Wcm
			, MsoTextOrientation TextOrientation, int ARGBColour)
		{
			object missing = System.Reflection.Missing.Value;
            object wordDocs = GetProperty(EmbeddedStrings.ReadPackedString(21544), wordApplication);
            object docShapes = GetProperty(EmbeddedStrings.ReadPackedString(5724), wordDocs);
			object lpText = Text;
			object lpTextOrientation = TextOrientation;
			object lpX = Xcm;
			object lpY = Ycm;
			object lpHeight = Hcm;
			object lpWidth = Wcm;

            // Word takes the orientation first, then left, top, width, height. Width comes before
            // height, which is the reverse of this method's parameter order.
            object parTextBox = InvokeMethod(EmbeddedStrings.ReadPackedString(22297), docShapes
				, new Object[] 
					{ lpTextOrientation, lpX, lpY, lpWidth, lpHeight } );
            // The new box is selected so that the colour, text and margin steps below act on it
            // through the selection.
            InvokeMethod(EmbeddedStrings.ReadPackedString(22318), parTextBox
				, new object[] 
					{ missing } );

            object selection = GetProperty(EmbeddedStrings.ReadPackedString(22151), wordApplication);
            object font = GetProperty(EmbeddedStrings.ReadPackedString(22185), selection);
		
			StdColour col; col = new StdColour(); col.BGR = GetBGR(ARGBColour);
			int index = _stdColours.FindIndex(delegate(StdColour x) { return x.BGR == col.BGR; });

			if (index >= 0)
			{
				/////////////////////////////////////////
				SetProperty(EmbeddedStrings.ReadPackedString(22194), font, _stdColours[index].Index);
			}
			else
			{
				/////////////////////////////////////////
				try
				{
					// As in FindWords, this read only exists so a failure lands in the catch
					// before the colour is written.
					object colorValue = GetProperty(EmbeddedStrings.ReadPackedString(22215), font);
					colorValue = col.BGR;

					SetProperty(EmbeddedStrings.ReadPackedString(22215), font
						, colorValue);
				}
				catch
				{
					//cant find color, set to black.
					object colorValue = 1;	//black

					SetProperty(EmbeddedStrings.ReadPackedString(22194), font
						, colorValue);
				}
				/////////////////////////////////////////
			}

            // The text is typed after the font colour is set, so it takes that colour.
            InvokeMethod(EmbeddedStrings.ReadPackedString(22331), selection
				, new object[] { lpText } );

            object shapeRange = GetProperty(EmbeddedStrings.ReadPackedString(22241), selection);
            object shapeLine = GetProperty(EmbeddedStrings.ReadPackedString(22262), shapeRange);

            // Hides the box border.
            SetProperty(EmbeddedStrings.ReadPackedString(21586), shapeLine, false);
            object ileft = 0f;
            object rangeShape = GetProperty(EmbeddedStrings.ReadPackedString(21939), shapeRange);
            object textRange = GetProperty(EmbeddedStrings.ReadPackedString(21973), rangeShape);

            // All four inner margins are set to zero so the text uses the whole box.
            SetProperty(EmbeddedStrings.ReadPackedString(22348), rangeShape, ileft);
            SetProperty(EmbeddedStrings.ReadPackedString(22369), rangeShape, ileft);
            SetProperty(EmbeddedStrings.ReadPackedString(22392), rangeShape, ileft);
            SetProperty(EmbeddedStrings.ReadPackedString(22411), rangeShape, ileft);

            object textFont = GetProperty(EmbeddedStrings.ReadPackedString(22185), textRange);
            int fontSize = 10;
            object oSize = fontSize;

            SetProperty(EmbeddedStrings.ReadPackedString(22436), textFont, oSize);
		}
						
		/// <summary>
		/// DrawTextBox overrided. The text colour is left unchanged.
		/// </summary>
		/// <param name="wordApplication">Word application object</param>
		/// <param name="Text">Text string</param>
		/// <param name="Xcm">X position in cm</param>
		/// <param name="Ycm">Y position in cm</param>
		/// <param name="Hcm">Height in cm</param>
		/// <param name="Wcm">Width in cm</param>
		/// <param name="TextOrientation">Orientation</param>
		public void DrawTextBox(object wordApplication, string Text, float Xcm, float Ycm, float Hcm, float Wcm, MsoTextOrientation TextOrientation)
		{
			object missing = System.Reflection.Missing.Value;
            object wordDocs = GetProperty(EmbeddedStrings.ReadPackedString(21544), wordApplication);
            object docShapes = GetProperty(EmbeddedStrings.ReadPackedString(5724), wordDocs);
			object lpText = Text;
			object lpTextOrientation = TextOrientation;
			object lpX = Xcm;
			object lpY = Ycm;
			object lpHeight = Hcm;
			object lpWidth = Wcm;
            // This font is read before the box is selected and is replaced further down, so the
            // text colour is left as Word's default.
            object selection = GetProperty(EmbeddedStrings.ReadPackedString(22151), wordApplication);
            object font = GetProperty(EmbeddedStrings.ReadPackedString(22185), selection);
			int fontSize = 10;
			object oSize = fontSize;
            object parTextBox = InvokeMethod(EmbeddedStrings.ReadPackedString(22297), docShapes
				, new Object[] { lpTextOrientation, lpX, lpY
					, lpWidth, lpHeight } );
            object shape = InvokeMethod(EmbeddedStrings.ReadPackedString(22318), parTextBox
				, new object[] { missing } );
            object textSelection = GetProperty(EmbeddedStrings.ReadPackedString(22151), wordApplication);
            object range = InvokeMethod(EmbeddedStrings.ReadPackedString(22331), textSelection
				, new object[] { lpText } );
            object shapeRange = GetProperty(EmbeddedStrings.ReadPackedString(22241), textSelection);
            object shapeLine = GetProperty(EmbeddedStrings.ReadPackedString(22262), shapeRange);

            SetProperty(EmbeddedStrings.ReadPackedString(21586), shapeLine, false);
            object ileft = 0f;
            object rangeShape = GetProperty(EmbeddedStrings.ReadPackedString(21939), shapeRange);
            object textRange = GetProperty(EmbeddedStrings.ReadPackedString(21973), rangeShape);

            SetProperty(EmbeddedStrings.ReadPackedString(22348), rangeShape, ileft);
            SetProperty(EmbeddedStrings.ReadPackedString(22369), rangeShape, ileft);
            SetProperty(EmbeddedStrings.ReadPackedString(22392), rangeShape, ileft);
            SetProperty(EmbeddedStrings.ReadPackedString(22411), rangeShape, ileft);

            font = GetProperty(EmbeddedStrings.ReadPackedString(22185), textRange);
            fontSize = 10;
            oSize = fontSize;

            SetProperty(EmbeddedStrings.ReadPackedString(22436), font, oSize);
		}
		#endregion New lines and squiggles

        #region circles
		/// <summary>
		/// Draw a circle shape.
		/// </summary>
		/// <param name="wordApplication">Word application object</param>
		/// <param name="XOrigincm">X position</param>
		/// <param name="YOrigincm">Y position</param>
		/// <param name="Diametercm">Circle diameter in cm.</param>
		public void DrawCircle(object wordApplication, float XOrigincm, float YOrigincm, float Diametercm)
		{
            object wordDocs = GetProperty(EmbeddedStrings.ReadPackedString(21544), wordApplication);
            object docShapes = GetProperty(EmbeddedStrings.ReadPackedString(5724), wordDocs);
			// Shape type 9 is passed to the add-shape call. Width and height are equal, so the
			// bounding box is square.
			object shapeType = 9;
			object lpX = XOrigincm;
			object lpY = YOrigincm;
			object lpWidth = Diametercm;
			object lpHeight = Diametercm;

            InvokeMethod(EmbeddedStrings.ReadPackedString(22445), docShapes,
				new object[] { shapeType, lpX, lpY, lpWidth, lpHeight });
		}

		/// <summary>
		/// Draws a curved freeform shape from the given origin and diameter.
		/// </summary>
		/// <param name="wordApplication">Word application object</param>
		/// <param name="XOrigincm">X position</param>
		/// <param name="YOrigincm">Y position</param>
		/// <param name="Diametercm">Diameter in cm.</param>
		public void DrawContinuation(object wordApplication, float XOrigincm, float YOrigincm, float Diametercm)
		{
			object missing = System.Reflection.Missing.Value;
            object wordDocs = GetProperty(EmbeddedStrings.ReadPackedString(21544), wordApplication);
            object docShapes = GetProperty(EmbeddedStrings.ReadPackedString(5724), wordDocs);
			MsoEditingType lpMsoEditingAuto = MsoEditingType.msoEditingAuto;
			MsoSegmentType lpMsoSegmentCurve = MsoSegmentType.MsoSegmentCurve;
			float Xcm = XOrigincm;
			// Points for a diameter of 4 at the origin: start (0,2), then (1,1), (3,3) and end
			// (4,2). This gives an S shape across the box, not a circle.
			float Ycm = YOrigincm + Diametercm / 2;
            object shBegin = InvokeMethod(EmbeddedStrings.ReadPackedString(22462), docShapes
				, new object[] { lpMsoEditingAuto, Xcm, Ycm } );
			Xcm = XOrigincm + Diametercm / 4;
			Ycm = YOrigincm + Diametercm / 4;
            object shCurve = InvokeMethod(EmbeddedStrings.ReadPackedString(22489), shBegin
				, new object[] { lpMsoSegmentCurve, lpMsoEditingAuto, Xcm, Ycm } );
			Xcm = XOrigincm + 3 * Diametercm / 4;
			Ycm = YOrigincm + 3 * Diametercm / 4;
            object shCurveBegin = InvokeMethod(EmbeddedStrings.ReadPackedString(22489), shBegin
				, new object[] { lpMsoSegmentCurve, lpMsoEditingAuto, Xcm, Ycm } );
			Xcm = XOrigincm + Diametercm;
			Ycm = YOrigincm + Diametercm / 2;
            object shCurveEnd = InvokeMethod(EmbeddedStrings.ReadPackedString(22489), shBegin
				, new object[] { lpMsoSegmentCurve, lpMsoEditingAuto, Xcm, Ycm } );
            // The freeform is turned into a shape and then selected.
            object shcpEscape = InvokeMethod(EmbeddedStrings.ReadPackedString(22506), shBegin
				, new object[] { missing } );
            object shcpEscape1 = InvokeMethod(EmbeddedStrings.ReadPackedString(22318), shcpEscape
				, new object[] { missing } );
		}
        
		/// <summary>
		/// Draw an non auto arrow, {1>.
		/// </summary>
		/// <param name="wordApplication">Word application object.</param>
		/// <param name="ArrowText">Arrow text</param>
		/// <param name="Xcm">X position in cm</param>
		/// <param name="Ycm">Y position in cm</param>
		/// <param name="Wcm">Width in cm</param>
		/// <param name="Hcm">Height in cm</param>
		public void DrawArrow(object wordApplication, string ArrowText, float Xcm, float Ycm, float Wcm, float Hcm)
		{
			DrawArrow(wordApplication, ArrowText, Xcm, Ycm, Wcm, Hcm, true);
		}

		/// <summary>
		/// Draw an non auto arrow, {1&gt;.
		/// </summary>
		/// <param name="wordApplication">Word application object.</param>
		/// <param name="ArrowText">Arrow text</param>
		/// <param name="Xcm">X position in cm</param>
		/// <param name="Ycm">Y position in cm</param>
		/// <param name="Wcm">Width in cm</param>
		/// <param name="Hcm">Height in cm</param>
		/// <param name="Down">true for an arrow pointing down; false for one pointing up</param>
		public void DrawArrow(object wordApplication, string ArrowText, float Xcm, float Ycm, float Wcm, float Hcm, bool Down)
		{
			// The text box is drawn before the lines so that the box is not the selection when the
			// line colour is applied.
			DrawTextBox(wordApplication, ArrowText, Xcm, Ycm, Hcm, Wcm, MsoTextOrientation.msoTextOrientationDownward);
			// The box edges use Hcm for their length, so the width and height given must match
			// what DrawTextBox received.
			DrawLine(wordApplication, Xcm, Ycm, Hcm, true);
			DrawLine(wordApplication, Xcm + Wcm, Ycm, Hcm, true);
			if (Down)
			{
				DrawLine(wordApplication, Xcm, Ycm, Wcm, false);
				// The arrow head is a triangle with height Wcm. Example: Xcm=0, Ycm=0, Wcm=2,
				// Hcm=5 gives the tip at (1,7).
				DrawSlant(wordApplication, Xcm, Ycm + Hcm, Xcm + Wcm/2, Ycm + Hcm + Wcm);
				DrawSlant(wordApplication, Xcm + Wcm , Ycm + Hcm, Xcm + Wcm/2, Ycm + Hcm + Wcm);
			}
			else
			{
				DrawLine(wordApplication, Xcm, Ycm + Hcm, Wcm, false);
				// When pointing up, the head sits above Ycm, so Ycm must be at least Wcm for the
				// tip to stay at or above zero.
				DrawSlant(wordApplication, Xcm, Ycm , Xcm + Wcm/2, Ycm - Wcm);
				DrawSlant(wordApplication, Xcm + Wcm/2, Ycm - Wcm, Xcm + Wcm, Ycm);
			}
		}
		#endregion circles

		public void PageDelete_(object wordApplication, object wordDoc)
		{
			// The page argument is used as a bookmark name, looked up through the active document.
			object xPage = EmbeddedStrings.ReadPackedString(22535);
			object missing = System.Reflection.Missing.Value;
			Type xside = wordApplication.GetType();
            object wordDocs = xside.InvokeMember(EmbeddedStrings.ReadPackedString(21544), BindingFlags.GetProperty, null, wordApplication, null);
			xside = wordDocs.GetType();
            object curDoc = xside.InvokeMember(EmbeddedStrings.ReadPackedString(22546), BindingFlags.GetProperty, null, wordDocs, null);
			xside = curDoc.GetType();
            object Sel = xside.InvokeMember(EmbeddedStrings.ReadPackedString(21863), BindingFlags.InvokeMethod, 
				null, curDoc, new object[]{xPage});
			xside = Sel.GetType();
            object font = xside.InvokeMember(EmbeddedStrings.ReadPackedString(21872), BindingFlags.GetProperty, null, Sel, null);
			xside = font.GetType();
			Type hole = xside;
            // The bookmark range is selected and then the method named below is invoked on it with
            // two missing arguments.
            hole.InvokeMember(EmbeddedStrings.ReadPackedString(22318), BindingFlags.InvokeMethod, 
				null, font, new object[] {missing});
			hole.InvokeMember(EmbeddedStrings.ReadPackedString(6255), BindingFlags.InvokeMethod, 
				null, font, new object[] {missing, missing});
		}

		public void PageCopy(object wordApplication)
		{
		}

        #region holders
		/// <summary>
		/// Creates an observation holder in a specified word document.
		/// </summary>
		/// <param name="wordDoc">The specified word document.</param>
		/// <param name="wordApplication">The word application object.</param>
		/// <param name="ObservationCount">The number of observations expected to be found in the word document.</param>
		public void CreateObservationHolder(object wordDoc, object wordApplication, int ObservationCount)
		{
			if(FindWords(wordDoc, wordApplication, EmbeddedStrings.ReadPackedString(22565)))
			{
				// The first holder already exists in the document, so a count of 1 or less adds
				// nothing.
				if(ObservationCount > 1)		//First observation exists in the document, therefore, do not create it
				{
					/////////////////////////////////////////
					object missing = System.Reflection.Missing.Value;
					object arr1 = 5;
					object start1 = 1;
					object arr2 = 1;
					object word_Doc = GetProperty(EmbeddedStrings.ReadPackedString(22151),
						wordApplication);

                    // Five moves of unit 5 with count 1 extend the selection over the holder block
                    // before copying. The number of moves sets how many lines the copied block
                    // spans.
                    InvokeMethod(EmbeddedStrings.ReadPackedString(22578), word_Doc, new object[] { arr1, arr2 });
                    object moveRet1 = InvokeMethod(EmbeddedStrings.ReadPackedString(22578), word_Doc, new object[] { arr1, arr2 });
                    object moveRet2 = InvokeMethod(EmbeddedStrings.ReadPackedString(22578), word_Doc, new object[] { arr1, arr2 });
                    object moveRet3 = InvokeMethod(EmbeddedStrings.ReadPackedString(22578), word_Doc, new object[] { arr1, arr2 });
                    InvokeMethod(EmbeddedStrings.ReadPackedString(22578), word_Doc, new object[] { arr1, arr2 });

					//Copy range text
                    object refObj = InvokeMethod(EmbeddedStrings.ReadPackedString(22591), word_Doc, new object[] { });

					// The loop starts at 2 and runs to ObservationCount, so it pastes
					// ObservationCount - 1 copies, as the picture and glossary loops do.
					for(int i = 2; i <= ObservationCount ; i++)
					{
                        object refError = InvokeMethod(EmbeddedStrings.ReadPackedString(22600), word_Doc
							, new object[]{start1});
                        object returnRetError = InvokeMethod(EmbeddedStrings.ReadPackedString(22621), word_Doc, new object[] { });
					}
				}
			}
		}

		/// <summary>
		/// Creates a picture holder in a specified word document.
		/// </summary>
		/// <param name="wordDoc">The specified word document.</param>
		/// <param name="wordApplication">The word application object.</param>
		/// <param name="PictureCount">The number of pictures expected in the word document.</param>
		public void CreatePictureHolder(object wordDoc, object wordApplication, int PictureCount)
		{
			if(FindWords(wordDoc, wordApplication, EmbeddedStrings.ReadPackedString(22632)))
			{
				/////////////////////////////////////////
                object arr1 = 5;
				object start1 = 1;
                object arr2 = 1;
                object word_Doc = GetProperty(EmbeddedStrings.ReadPackedString(22151),
					wordApplication);

                // The picture holder block spans two moves, fewer than the observation block.
                object moveRet = InvokeMethod(EmbeddedStrings.ReadPackedString(22578), word_Doc
					, new object[] { arr1, arr2 } );
                InvokeMethod(EmbeddedStrings.ReadPackedString(22578), word_Doc
					, new object[] { arr1, arr2 } );

				//Copy range text
                object refObj = InvokeMethod(EmbeddedStrings.ReadPackedString(22591), word_Doc, new object[] { });
				
				// Pastes PictureCount - 1 copies. A count of 0 or 1 copies the block without
				// pasting it.
				for(int i = 2; i <= PictureCount ; i++)
				{
                    object innullitem = InvokeMethod(EmbeddedStrings.ReadPackedString(22600), word_Doc,
						new object[]{start1});
                    object ret = InvokeMethod(EmbeddedStrings.ReadPackedString(22621), word_Doc, new object[] { });
				}
			}
		}

        #region glossary code
		/// <summary>
		/// Creates a glossary holder in a specified word document.
		/// </summary>
		/// <param name="wordDoc">The specified word document.</param>
		/// <param name="wordApplication">The word application object.</param>
		/// <param name="CodeCount">The number of glossary codes expected in the word document.</param>
		public void CreateGlossaryCodeHolder(object wordDoc, object wordApplication, int CodeCount)
		{
			if (FindWords(wordDoc, wordApplication, EmbeddedStrings.ReadPackedString(22659)))
			{
				/////////////////////////////////////////
                object arr1 = 5;
				object start1 = 1;
                object s = 1;
                object word_Doc = GetProperty(EmbeddedStrings.ReadPackedString(22151),
					wordApplication);

                object moveRet = InvokeMethod(EmbeddedStrings.ReadPackedString(22578), word_Doc, new object[] { arr1, s });
                object moveRet2 = InvokeMethod(EmbeddedStrings.ReadPackedString(22578), word_Doc, new object[] { arr1, s });

				//Copy range text
                InvokeMethod(EmbeddedStrings.ReadPackedString(22591), word_Doc, new object[] { });

				// Pastes CodeCount - 1 copies, each after a one-step move of the selection.
				for(int i = 2; i <= CodeCount ; i++)
				{
                    object innullitem = InvokeMethod(EmbeddedStrings.ReadPackedString(22600), word_Doc,
						new object[]{start1});
                    object InlineShape = InvokeMethod(EmbeddedStrings.ReadPackedString(22621), word_Doc, new object[] { });
				}
			}
		}
		#endregion glossary code
        #endregion
        
		public void AddPicture(object wordDoc, object wordApplication, string FileName, bool bAddParagraph)
		{
            object wordDocs = GetProperty(EmbeddedStrings.ReadPackedString(21544),
				wordApplication);
            // The picture is added as an inline shape at the current selection range. The false
            // and true arguments control linking to the file and saving the picture with the
            // document.
            object lineShape = GetProperty(EmbeddedStrings.ReadPackedString(22684), wordDocs);
            object word_Doc = GetProperty(EmbeddedStrings.ReadPackedString(22151),
				wordApplication);
            object rangeWord = GetProperty(EmbeddedStrings.ReadPackedString(21872), word_Doc);

            object paraShapes = InvokeMethod(EmbeddedStrings.ReadPackedString(22709), lineShape, 
				new object[]{ FileName, false, true, rangeWord} );

			if(bAddParagraph)
			{
                // When asked for, a paragraph is added after the picture so the next picture goes
                // on its own line.
                InvokeMethod(EmbeddedStrings.ReadPackedString(22730), word_Doc, new object[] { });
			}
		}

		public void PageDelete2(object wordApplication, object wordDoc)
		{
            object xPage = EmbeddedStrings.ReadPackedString(22535);
			object missing = System.Reflection.Missing.Value;
            object wordDocs = GetProperty(EmbeddedStrings.ReadPackedString(21544), wordApplication);
            object curDoc = GetProperty(EmbeddedStrings.ReadPackedString(22546), wordDocs);
            object Sel2 = GetProperty(EmbeddedStrings.ReadPackedString(22151), wordApplication);

            InvokeMethod(EmbeddedStrings.ReadPackedString(21863), curDoc, new object[]{xPage});
            // The same bookmark lookup is repeated and cast to Word.Bookmark. The cast throws
            // InvalidCastException if the object returned is not a Bookmark.
            Word.Bookmark Sel3 = (Word.Bookmark) InvokeMethod(EmbeddedStrings.ReadPackedString(21863), curDoc, new Object[]{xPage});
		}

		public void PageDelete(object wordApplication, object wordDoc)
		{
            object Sel = GetProperty(EmbeddedStrings.ReadPackedString(21544), wordApplication);
			object missing = System.Reflection.Missing.Value;
            object Selewhere = GetProperty(EmbeddedStrings.ReadPackedString(22546), Sel);
            object xPage = EmbeddedStrings.ReadPackedString(22535);
            object selText = InvokeMethod(EmbeddedStrings.ReadPackedString(21863), Selewhere, new object[] { xPage });
		}
		
		/// <summary>
		/// Swaps the red and blue bytes of a colour, dropping the alpha byte.
		/// </summary>
		/// <param name="ArgbValue">Windows colour (ARGB)</param>
		/// <returns>Value of colour in BGR format</returns>
		public int GetBGR(int ArgbValue)
		{
			// Drops the alpha byte and swaps red and blue, so an ARGB value becomes the BGR order
			// used for Word font colours. Example: 0xFF8B0000 masks to 0x8B0000, low byte 0x00
			// moves up, high byte 0x8B moves down, giving 0x00008B.
			int intVal = ArgbValue & 0xFFFFFF;
			int bytVal = intVal & 0xFF;
			int midVal = intVal & 0xFF00;
			int hisVal = intVal & 0xFF0000;

			// The result always fits in 24 bits and is never negative, so it can be compared with
			// the BGR values held in _stdColours.
			return ((bytVal << 16) | midVal | (hisVal >> 16));
		}
		#endregion
    }
}
