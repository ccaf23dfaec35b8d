/*
 * Builds the input form for a sewer code's parameters. BuildParameterControls counts the
 * placeholders in a parameter text and creates one combo box per placeholder. It reads option
 * entries from an XML data section and fills each box from one of four definition lists.
 * FillComboBox records each box's option id in loadedRules, in order, and ResolveDefinitionCode
 * later uses that record to turn a box's displayed definition back into its code.
 * LoadFieldsFromXml and the end of BuildParameterControls both set the label texts from the same
 * element file.
 */
namespace Ralbevan {
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Xml;
  using static Ralbevan.Sewer;
  public partial class SewerParameterInput
  {
    /// <summary>
    /// Clears currentCode first, so the caption is always the default text, and resets the
    /// placeholder state, so no combo boxes apply. It then reads the element list from a file under
    /// dataFolder and copies the values of the matching element names into the title, extra and
    /// unit labels and the search box.
    /// </summary>
    private void LoadFieldsFromXml()
    {
      this.caldeRex = CaldeRex.Instance;
      this.currentCode = string.Empty;
      if (this.currentCode == "")
        this.Text = StringTable.EmbeddedStrings.ReadPackedString(416);
      else
        this.Text = currentCode;
      this.LoadDefinitions();
      this.currentParameterText = string.Empty;
      this.placeholderCount = 0;
      this.characterRanges = new List<CharacterRange>();
      this.xmlElements = new List<XMLutilities.RDXMLElement>();
      XMLutilities objXMLUtility = new XMLutilities();
      objXMLUtility.ReadFileRDK(dataFolder + StringTable.EmbeddedStrings.ReadPackedString(12258),
                                StringTable.EmbeddedStrings.ReadPackedString(2287),
                                ref this.xmlElements);
      for (int i = 0; i < this.xmlElements.Count; i++)
      {
        XMLutilities.RDXMLElement objElement = this.xmlElements[i];
        if (objElement.Name == StringTable.EmbeddedStrings.ReadPackedString(12293))
          this.titleLabel.Text = this.xmlElements[i].Value;
        else if (this.xmlElements[i].Name == StringTable.EmbeddedStrings.ReadPackedString(12324))
          this.extraLabel.Text = this.xmlElements[i].Value;
        else if (this.xmlElements[i].Name == StringTable.EmbeddedStrings.ReadPackedString(12349))
          this.unitLabel.Text = this.xmlElements[i].Value;
        else if (this.xmlElements[i].Name != StringTable.EmbeddedStrings.ReadPackedString(12374) &&
                 this.xmlElements[i].Name != StringTable.EmbeddedStrings.ReadPackedString(12405) &&
                 this.xmlElements[i].Name != StringTable.EmbeddedStrings.ReadPackedString(12428) &&
                 this.xmlElements[i].Name == StringTable.EmbeddedStrings.ReadPackedString(12453))
          this.searchTextBox.Text = this.xmlElements[i].Value;
      }
    }

    /// <summary>
    /// Hides the extra text box and its label when the rule text contains either of two markers,
    /// and shows them otherwise. Each call sets both controls, so an earlier state never carries
    /// over.
    /// </summary>
    private void UpdateExtraVisibility(string field)
    {
      if (field.IndexOf(StringTable.EmbeddedStrings.ReadPackedString(12488)) >= 0 ||
          field.IndexOf(StringTable.EmbeddedStrings.ReadPackedString(12493)) >= 0)
      {
        this.extraTextBox.Visible = false;
        this.extraLabel.Visible = false;
      }
      else
      {
        this.extraTextBox.Visible = true;
        this.extraLabel.Visible = true;
      }
    }

    /// <summary>
    /// Sets currentCode from componentName and reloads the definitions before it reads any rule, so
    /// sewerCodes2 and the definition lists match the current data. aMatchingsectionNo selects the
    /// child of the XML root that supplies the option entries. The label texts are set at the end
    /// whether or not the code is found.
    /// </summary>
    private void BuildParameterControls(string componentName, string parameterText,
                                        int aMatchingsectionNo)
    {
      List<ObservationIDStruct> oidList = new List<ObservationIDStruct>();
      this.caldeRex = CaldeRex.Instance;
      string lsLocalRule = parameterText;
      int i = 0;
      var lnCodeSize = 100;
      var lnCodeHeight = 40;
      var lnGroupLeft = 50;
      int lnStartHeight = 0;
      this.currentCode = componentName;
      if (this.currentCode == "")
        this.Text = StringTable.EmbeddedStrings.ReadPackedString(416);
      else
        this.Text = currentCode;
      this.LoadDefinitions();
      this.comboBoxes = new ComboBoxArray((System.Windows.Forms.Form)this);
      this.Invalidate();
      // A code that names no entry in sewerCodes2 has no rules, so no parameter controls are built.
      if (this.currentCode != "" && this.sewerCodes2.Exists(p => p.Code == this.currentCode))
      {
        this.selectedCode = this.sewerCodes2.Find(p => p.Code == this.currentCode);

        this.ApplyRuleVisibility(selectedCode.Rule1);
        UpdateExtraVisibility(selectedCode.Rule2);

        this.currentParameterText = parameterText;
        this.placeholderCount = 0;
        this.characterRanges = new List<CharacterRange>();
        // Count the placeholders to find out how many comboboxes are needed
        if (this.currentParameterText
            .IndexOf(StringTable.EmbeddedStrings.ReadPackedString(432)) != -1)
        {
          // Each pass finds the next marker at or after i and records it as a 3-character range,
          // then moves i past it. For example, with markers at 5 and 12, the ranges are (5,3) and
          // (12,3), i ends at 15, and placeholderCount is 2. The loop stops when the text after
          // the last marker found has no other marker.
          while (lsLocalRule.IndexOf(StringTable.EmbeddedStrings.ReadPackedString(432)) != -1)
          {
            lsLocalRule = parameterText.Substring(
              parameterText.IndexOf(StringTable.EmbeddedStrings.ReadPackedString(432),
                                    i) + 3);
            i = parameterText.IndexOf(StringTable.EmbeddedStrings.ReadPackedString(432), i);
            CharacterRange objCR = new CharacterRange(i, 3);
            i += 3;
            this.characterRanges.Add(objCR);
            this.placeholderCount++;
          }
          // Spreads the boxes evenly across 800 pixels after a 50-pixel margin. For example, 3
          // placeholders give a step of 266 and left edges of 50, 316 and 582. characterRanges is
          // never empty here, because the outer check found at least one marker, so the division
          // is safe from zero.
          lnGroupLeft = 800 / this.characterRanges.Count;
          for (int lnLoop = 0; lnLoop < this.characterRanges.Count; lnLoop++)
          {
            var loComboBox = this.comboBoxes.AddNewComboBox();
            this.comboBoxes[lnLoop].Left = 50 +
                                           (lnLoop * lnGroupLeft);
            this.comboBoxes[lnLoop].Top = 170;
            this.comboBoxes[lnLoop].Height = lnCodeHeight;
            this.comboBoxes[lnLoop].Width = lnCodeSize;
            this.toolTip.SetToolTip(
              this.comboBoxes[lnLoop], this.toolTipText);
          }
          // loadedRules starts empty here because FillComboBox appends one option id per call, and
          // ResolveDefinitionCode reads it by box index. Rule2 is split on commas, so rule part i
          // belongs to combo box i.
          this.loadedRules =
            new List<string>();
          this.ruleParts =
            this.selectedCode.Rule2.Split(',');
          this.ApplyRuleVisibility(
            this.selectedCode.Rule1);
          // Each child of the selected section becomes one entry, holding two attributes plus the
          // element name and inner text. This loading sits outside the per-rule try, so a child
          // that lacks either attribute ends the build with an exception.
          XmlDocument lXmlDoc = new XmlDocument();
          lXmlDoc.Load(dataFolder + StringTable.EmbeddedStrings.ReadPackedString(12498));
          XmlNode lXmlRoot = lXmlDoc.SelectSingleNode(StringTable.EmbeddedStrings.ReadPackedString(419));
          var lxmlXLRoot = lXmlRoot.ChildNodes;
          XmlNode lxmlXLType = lxmlXLRoot[aMatchingsectionNo];
          foreach (XmlNode xmlNodeObsTypeXL in lxmlXLType.ChildNodes)
          {
            ObservationIDStruct loOIDStruct = new ObservationIDStruct();
            XmlAttributeCollection lxmlXLAttributes = xmlNodeObsTypeXL.Attributes;
            XmlAttribute lxmlxlAttr = lxmlXLAttributes[StringTable.EmbeddedStrings.ReadPackedString(439)];
            loOIDStruct.OptID = lxmlxlAttr.Value;
            lxmlxlAttr = lxmlXLAttributes[StringTable.EmbeddedStrings.ReadPackedString(450)];
            loOIDStruct.Type = lxmlxlAttr.Value;
            loOIDStruct.Name = xmlNodeObsTypeXL.Name;
            loOIDStruct.Value = xmlNodeObsTypeXL.InnerText;
            oidList.Add(loOIDStruct);
          }
          ObservationIDStruct oidItem = new ObservationIDStruct();
          ObservationIDStruct insideOidItem = new ObservationIDStruct();
          for (i = 0; i < this.ruleParts.Length; i++)
          {
            try
            {
              // A rule part has the form "option?fallback". The text before '?' names the option
              // to look up, and the text after it names the option to use in its place.
              string[] osTemp = this.ruleParts[i].Split('?');
              // Work on rules apply to all cases. Strip off operator and option to find out oid 
              if (this.ruleParts[i].StartsWith(StringTable.EmbeddedStrings.ReadPackedString(459)))
              {
                string optionId = osTemp[0];
                optionId = optionId.Substring(1); // strip off the operator

                oidItem = oidList.Find(item => item.OptID.Equals(optionId));

                if (oidItem.Value.Equals(string.Empty))
                {
                  insideOidItem = oidList.Find(item2 => item2.OptID == osTemp[1]);
                  this.FillComboBox(
                    i, insideOidItem);
                }
                else
                {
                  oidItem.Value = string.Empty;
                  this.FillComboBox(
                    i, oidItem);
                }
              }
              else
              {
                // Without the operator, the test is reversed: a non-empty value switches to the
                // fallback option, and an empty one keeps the named option with a cleared value.
                oidItem = oidList.Find(item => item.OptID == osTemp[0]);

                if (oidItem.Value != string.Empty)
                {
                  insideOidItem = oidList.Find(item2 => item2.OptID == osTemp[1]);
                  this.FillComboBox(
                    i, insideOidItem);
                }
                else
                {
                  oidItem.Value = string.Empty;
                  this.FillComboBox(
                    i, oidItem);
                }
              }
            }
            catch (Exception e)
            {
              // A failing part, such as one with no '?' (osTemp[1] is then out of range), is shown
              // to the user and logged. The loop then goes on to the next part, so one bad rule
              // leaves only its own box unfilled.
              string errorMessage = string.Format(
                                                     StringTable.EmbeddedStrings.ReadPackedString(462),
                                                     componentName,
                                                     this.ruleParts[i]);
              DialogResult msgResult =
                MessageBox.Show(errorMessage +
                                StringTable.EmbeddedStrings.ReadPackedString(521) + e.Message
                                + StringTable.EmbeddedStrings.ReadPackedString(521) +
                                e.StackTrace);
              this.caldeRex.AppendToExceptionFile(
                errorMessage, e);
            }
          }
        }
        if (this.characterRanges.Count > 0)
        {
          for (i = 0; i < this.characterRanges.Count; i++)
          {
            this.comboBoxes[i].TabIndex = i;
            // A box that received no items, such as one whose option type matched none of
            // FillComboBox's four branches, becomes a Simple-style box about 21 pixels high with a
            // 1-pixel drop-down. It then works as a free-text field.
            if (this.comboBoxes[i].Items.Count == 0)
            {
              this.comboBoxes[i].DropDownHeight = 1;
              this.comboBoxes[i].DropDownStyle =
                ComboBoxStyle.Simple;
              this.comboBoxes[i].Size = new System.Drawing.Size(
                this.comboBoxes[i].Width, 22);
              this.comboBoxes[i].Bounds = new Rectangle(
                this.comboBoxes[i].Location,

                new System.Drawing.Size(this.comboBoxes[i].Width, 21));
            }
          }
          // Tab order runs through the boxes first (0 to n-1) and then through the fixed controls.
          // With no placeholders, lnStartHeight stays 0, so the details group takes index 0.
          lnStartHeight = this.characterRanges.Count;
        }
        // set the tab index of all other editables
        this.detailsGroup.TabIndex = lnStartHeight++;
        this.applyButton.TabIndex = lnStartHeight++;
        this.optionsGroup.TabIndex = lnStartHeight++;
        this.cancelButton.TabIndex = lnStartHeight++;
        // if have combo box, set focus on the first item
        if (this.characterRanges.Count > 0)
          this.comboBoxes[0].Focus();
        else
          this.codeTextBox.Focus();
      }

      // This repeats the label loading in LoadFieldsFromXml, so the labels are set even when the
      // code is empty or unknown.
      this.xmlElements = new List<XMLutilities.RDXMLElement>();
      XMLutilities objXMLUtility = new XMLutilities();
      objXMLUtility.ReadFileRDK(dataFolder + StringTable.EmbeddedStrings.ReadPackedString(12258),
                                StringTable.EmbeddedStrings.ReadPackedString(2287),
                                ref this.xmlElements);
      for (i = 0; i < this.xmlElements.Count; i++)
      {
        if (this.xmlElements[i].Name == StringTable.EmbeddedStrings.ReadPackedString(12293))
          this.titleLabel.Text = this.xmlElements[i].Value;
        else if (this.xmlElements[i].Name == StringTable.EmbeddedStrings.ReadPackedString(12324))
          this.extraLabel.Text = this.xmlElements[i].Value;
        else if (this.xmlElements[i].Name == StringTable.EmbeddedStrings.ReadPackedString(12349))
          this.unitLabel.Text = this.xmlElements[i].Value;
        else if (this.xmlElements[i].Name != StringTable.EmbeddedStrings.ReadPackedString(12374) &&
                 this.xmlElements[i].Name != StringTable.EmbeddedStrings.ReadPackedString(12405) &&
                 this.xmlElements[i].Name != StringTable.EmbeddedStrings.ReadPackedString(12428) &&
                 this.xmlElements[i].Name == StringTable.EmbeddedStrings.ReadPackedString(12453))
          this.searchTextBox.Text = this.xmlElements[i].Value;
      }
    }

    /// <summary>
    /// Clears the box and then appends the option id to loadedRules before it checks the type.
    /// Because of this, each call adds exactly one entry, and the entry's position matches the box
    /// only while every earlier rule part reached this method.
    /// </summary>
    private void FillComboBox(int aMatchingOne, ObservationIDStruct oidItem)
    {
      SewerDefinition sewerDefinitionMatch;
      comboBoxes[aMatchingOne].Items.Clear();
      sewerDefinitionMatch = new SewerDefinition();
      this.loadedRules.Add(
        oidItem.OptID);

      // Only this list starts with an empty item, so a blank choice is possible. Each matched type
      // switches the box to DropDownList, which allows only listed entries. The connection branch
      // also widens the box to 200 pixels.
      if (oidItem.Type == StringTable.EmbeddedStrings.ReadPackedString(12533))
      {
        int lnMatchedItem = this.comboBoxes[aMatchingOne].Items.Add(string.Empty);

        foreach (var t in this.materialDefinitions2)
        {
          int ilocalLoop = this.comboBoxes[aMatchingOne].Items.Add(t.Definition
                                                                    );
        }
        this.comboBoxes[aMatchingOne].DropDownStyle = ComboBoxStyle.DropDownList;

        sewerDefinitionMatch = this.materialDefinitions2.Find(l => l.Definition == oidItem.Value);
      }
      else if (oidItem.Type == StringTable.EmbeddedStrings.ReadPackedString(12554))
      {
        foreach (var t in this.diameterDefinitions)
        {
          this.comboBoxes[aMatchingOne].Items.Add(t.Definition);
        }
        this.comboBoxes[aMatchingOne].DropDownStyle = ComboBoxStyle.DropDownList;
        sewerDefinitionMatch = this.diameterDefinitions.Find(l2 => l2.Definition == oidItem.Value);
      }
      else if (oidItem.Type == StringTable.EmbeddedStrings.ReadPackedString(12579))
      {
        foreach (var t in this.lateralDefinitions)
        {
          this.comboBoxes[aMatchingOne].Items.Add(t.Definition);
        }
        this.comboBoxes[aMatchingOne].DropDownStyle = ComboBoxStyle.DropDownList;
        sewerDefinitionMatch = this.lateralDefinitions.Find(l4 => l4.Definition == oidItem.Value);
      }
      else if (oidItem.Type == StringTable.EmbeddedStrings.ReadPackedString(12598))
      {
        foreach (var t in this.connectionDefinitions)
        {
          int ilocalLoop = this.comboBoxes[aMatchingOne].Items.Add(t.Definition);
        }
        this.comboBoxes[aMatchingOne].DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxes[aMatchingOne].Width = 200;
        sewerDefinitionMatch = this.connectionDefinitions.Find(l1 => l1.Definition == oidItem.Value);
      }

      // Shows the matching definition when the option's stored value is found in the chosen list.
      // Otherwise it shows the raw value, which is also the result when no type branch ran.
      if (sewerDefinitionMatch.Definition != null)
        this.comboBoxes[aMatchingOne].Text = sewerDefinitionMatch.Definition;
      else
        this.comboBoxes[aMatchingOne].Text = oidItem.Value;
    }

    /// <summary>
    /// Maps a box's displayed text back to a code. The option id recorded for box aMatchingOne
    /// picks the definition list: two ids select materials, and one id each selects diameter,
    /// lateral and connection. A definition match returns its Code. An unrecognized id or unmatched
    /// text returns definitionText unchanged, so free-text entries pass through as typed.
    /// </summary>
    private string ResolveDefinitionCode(int aMatchingOne, string definitionText)
    {
      SewerDefinition sewerDefinitionMatch;
      string oid1;
      sewerDefinitionMatch = new SewerDefinition();
      oid1 = this.loadedRules[aMatchingOne];
      if (oid1 == StringTable.EmbeddedStrings.ReadPackedString(524) || oid1 == StringTable.EmbeddedStrings.ReadPackedString(527))
      {
        sewerDefinitionMatch = this.materialDefinitions2.Find(p => p.Definition == definitionText);
      }
      else if (oid1 == StringTable.EmbeddedStrings.ReadPackedString(410))
      {
        sewerDefinitionMatch = this.diameterDefinitions.Find(p => p.Definition == definitionText);
      }
      else if (oid1 == StringTable.EmbeddedStrings.ReadPackedString(530))
      {
        sewerDefinitionMatch = this.lateralDefinitions.Find(p => p.Definition == definitionText);
      }
      else if (oid1 == StringTable.EmbeddedStrings.ReadPackedString(413))
      {
        sewerDefinitionMatch = this.connectionDefinitions.Find(p => p.Definition == definitionText);
      }
      if (sewerDefinitionMatch.Definition != null)
        return sewerDefinitionMatch.Code;
      else
        return definitionText;
    }

  }
}
