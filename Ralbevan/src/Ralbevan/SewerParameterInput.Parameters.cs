/*
 * Builds a dialog that lets the user fill in the placeholders of a service code.
 * InitializeParameters finds each occurrence of a three-character marker in the code text and
 * records it as a CharacterRange. It creates one combo box per range and fills each from a
 * definition list, chosen through the rule parts of the matching sewer code and the "source"
 * attribute in code.xml. Painting uses the same ranges to outline each placeholder and link it to
 * its combo box. FindDefinitionCode maps a chosen display text back to its code, and HandleLoad
 * saves only after validation passes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace Ralbevan
{
  public partial class SewerParameterInput : Form
  {
    /// <summary>
    /// Searches the definition list tied to FieldName for an entry whose Definition equals Choice,
    /// and returns that entry's code. Both material labels share materialDefinitions2. A result
    /// with a null Definition counts as no match, and an unknown field also falls through, so in
    /// either case Choice is returned unchanged.
    /// </summary>
    private string FindDefinitionCode(string FieldName, string Choice)
    {
      if (FieldName == "Pipe Material" || FieldName == "Ремонтный материал")
      {
        Sewer.SewerDefinition pd = materialDefinitions2.Find(delegate (Sewer.SewerDefinition z) { return z.Definition == Choice; });
        if (pd.Definition != null) return pd.Code;
      }
      else if (FieldName == "Pipe Shape")
      {
        Sewer.SewerDefinition pd = diameterDefinitions.Find(delegate (Sewer.SewerDefinition z) { return z.Definition == Choice; });
        if (pd.Definition != null) return pd.Code;
      }
      else if (FieldName == "Coating Material")
      {
        Sewer.SewerDefinition pd = lateralDefinitions.Find(delegate (Sewer.SewerDefinition z) { return z.Definition == Choice; });
        if (pd.Definition != null) return pd.Code;
      }
      else if (FieldName == "Coating Location")
      {
        Sewer.SewerDefinition pd = connectionDefinitions.Find(delegate (Sewer.SewerDefinition z) { return z.Definition == Choice; });
        if (pd.Definition != null) return pd.Code;
      }
      return Choice;
    }

    /// <summary>
    /// The title becomes currentCode and the caption, and servicecode becomes currentParameterText.
    /// The ranges, comboBoxes and ruleParts set here are read by index j throughout, so all three
    /// must stay aligned with one entry per placeholder.
    /// </summary>
    private void InitializeParameters(string title, string servicecode)
    {
      caldeRex = CaldeRex.Instance;
      string codeToScan = servicecode;
      int i = 0;                                                                    //Index of found binary delimiter in Service Code
      int BINARY_WIDTH = 100;                                                       //Pixels width for binary display
      int BINARY_TOP = 170;                                                         //Pixels from top of form to binary display top

      int BINARY_HEIGHT = 40;                                                       //Pixels height for binary display
      int BINARY_HORIZONTAL_SPACE = 50;                                             //Pixels separation between binary tables
      int pos = 0;
      currentCode = title;
      if (currentCode == "")
      {
        this.Text = CaldeRex.ResourceString("MsgId0007");  //Sewer Parameters
      }
      else
      {
        this.Text = currentCode;
      }
      // Called before the definition lists and sewerCodes2 are read below.
      LoadDefinitions();

      // Get the number of binaries in the service code
      currentParameterText = servicecode;
      placeholderCount = 0;
      characterRanges = new List<CharacterRange>();


      if (currentParameterText.IndexOf("سοڋ") != -1)
      {
        // Example: with "AB" + marker + "C" + marker, the first pass finds the marker at 2,
        // records (2,3) and sets i to 5. The second pass finds it at 6, records (6,3) and leaves
        // an empty remainder, so the loop ends with two placeholders.
        while (codeToScan.IndexOf("سοڋ") != -1)
        {
          codeToScan = servicecode.Substring(servicecode.IndexOf("سοڋ", i) + 3);

          i = servicecode.IndexOf("سοڋ", i);

          CharacterRange o = new CharacterRange(i, 3);

          i += 3;
          characterRanges.Add(o);  //Character position, length
          placeholderCount++;
        }

        comboBoxes = new ComboBoxArray(this);
        // The 800 pixels are shared equally, so two placeholders give 400 and lefts of 50 and 450.
        // This block runs only when at least one marker was found, so the count is never zero.
        int AvailableWidth = 800 / characterRanges.Count;
        string[] s = currentValue.Split(new char[] { ',' });

        for (int xx = 0; xx < characterRanges.Count; xx++)
        {
          ComboBox t = comboBoxes.AddNewComboBox();
          comboBoxes[xx].Left = BINARY_HORIZONTAL_SPACE + xx * (AvailableWidth);
          comboBoxes[xx].Top = BINARY_TOP;
          comboBoxes[xx].Height = BINARY_HEIGHT;
          comboBoxes[xx].Width = BINARY_WIDTH;
          toolTip.SetToolTip(comboBoxes[xx], toolTipText);


        }
      }

      loadedRules = new List<string>();
      // The sewer code is matched by the title. Its comma-separated Rule2 supplies one rule part
      // per placeholder, and Rule1 and Rule2 drive visibility.
      Sewer.SewerCode sewercode = sewerCodes2.Find(delegate(Sewer.SewerCode y) { return y.Code == currentCode; });

      if (sewercode.Code != null)
      {
        ruleParts = sewercode.Rule2.Split(new char[] { ',' });
        ApplyRuleVisibility(sewercode.Rule1);
        UpdateExtraVisibility(sewercode.Rule2);
      }
      else
      {
        // With no matching code, every placeholder gets an empty rule part so that ruleParts[j]
        // still exists for each range.
        ruleParts = Enumerable.Repeat(string.Empty, characterRanges.Count).ToArray();
      }

      XmlDocument loaddoc = new XmlDocument();
      // A null resolver stops the XML loader from fetching external resources referenced by the
      // document.
      loaddoc.XmlResolver = null;
      loaddoc.Load(dataFolder + "\\code.xml");

      for (int j = 0; j < characterRanges.Count; j++)
      {
        string binarynum = string.Format("/*[local-name()='code']/*[local-name()='ServiceCodes']/*[local-name()='ServiceCode']/*[local-name()='binary']");
        XmlNode n = loaddoc.SelectSingleNode(binarynum);

        // The text after a '?' is used as the definition id, so "A?B" gives "B". Because the test
        // is poss > 0, a leading '?' keeps the whole part.
        int poss = ruleParts[j].IndexOf('?');
        string DefinitionID;
        if (poss > 0)                                                                   // if there is a question mark in the binary definition string the it has a second code for alternates
        {
          DefinitionID = ruleParts[j].Substring(poss + 1);
        }
        else
        {
          DefinitionID = ruleParts[j];
        }

        // Only children whose id equals DefinitionID refill the box. Their "source" attribute
        // picks which definition list supplies the items, and each filled box becomes a drop-down
        // list.
        foreach (XmlNode x in n.ChildNodes)
        {
          XmlAttributeCollection c = x.Attributes;
          XmlAttribute id = c["id"];
          if (id != null)
          {
            if (id.Value == DefinitionID)
            {
              loadedRules.Add(DefinitionID);
              comboBoxes[j].Items.Clear();
              XmlAttribute source = c["source"];
              if (source.InnerText == CaldeRex.ResourceString("MsgId0008"))
              {
                // Only the material list gets an empty first item, which allows a blank choice.
                comboBoxes[j].Items.Add(string.Empty);
                foreach (Sewer.SewerDefinition item in materialDefinitions2)
                {
                  int index = comboBoxes[j].Items.Add(item.Definition);
                }
                comboBoxes[j].DropDownStyle = ComboBoxStyle.DropDownList;
              }
              else if (source.InnerText == CaldeRex.ResourceString("MsgId0009"))
              {
                foreach (Sewer.SewerDefinition item in diameterDefinitions)
                {
                  int index = comboBoxes[j].Items.Add(item.Definition);
                }
                comboBoxes[j].DropDownStyle = ComboBoxStyle.DropDownList;
              }
              else if (source.InnerText == CaldeRex.ResourceString("MsgId0010"))
              {
                foreach (Sewer.SewerDefinition item in connectionDefinitions)
                {
                  int index = comboBoxes[j].Items.Add(item.Definition);
                }
                comboBoxes[j].DropDownStyle = ComboBoxStyle.DropDownList;
                // Connection boxes are widened from 100 to 200 pixels.
                comboBoxes[j].Width = 200;
              }
              else if (source.InnerText == CaldeRex.ResourceString("MsgId0011"))
              {
                foreach (Sewer.SewerDefinition item in lateralDefinitions)
                {
                  int index = comboBoxes[j].Items.Add(item.Definition);
                }
                comboBoxes[j].DropDownStyle = ComboBoxStyle.DropDownList;
              }
            }
          }
        }
      }
      if (characterRanges.Count > 0)
      {
        for (int x = 0; x < characterRanges.Count; x++)
        {
          comboBoxes[x].TabIndex = x;
          // A box left without items gets the Simple style, a one-pixel drop-down and a height of
          // 21, so it acts as a plain text entry.
          if (comboBoxes[x].Items.Count == 0)
          {
            comboBoxes[x].DropDownHeight = 1;
            comboBoxes[x].DropDownStyle = ComboBoxStyle.Simple;
            comboBoxes[x].Size = new Size(comboBoxes[x].Width, 22);
            comboBoxes[x].Bounds = new Rectangle(comboBoxes[x].Location, new Size(comboBoxes[x].Width, 21));
          }
        }
        // Tab order runs through the combos from 0 to n-1 and then the details group, apply,
        // options and cancel. With no placeholders, pos stays 0.
        pos = characterRanges.Count;
      }
      detailsGroup.TabIndex = pos++;
      applyButton.TabIndex = pos++;
      optionsGroup.TabIndex = pos++;
      cancelButton.TabIndex = pos++;
      if (characterRanges.Count > 0)
      {
        comboBoxes[0].Focus();
      }
      else
      {
        codeTextBox.Focus();
      }
      // Get the data to display at the top of the dialog
      xmlElements = new List<XMLutilities.RDXMLElement>();
      XMLutilities x1 = new XMLutilities();
      // Reads named elements from the RDK file. Three of the names set the header labels, and each
      // matched name moves straight on to the next element.
      x1.ReadFileRDK(dataFolder + "\\Data\\WinPACPTMP.RDK", CaldeRex.ResourceString("MsgId0012"), ref xmlElements);

      for (int x = 0; x < xmlElements.Count; x++)
      {
        if (xmlElements[x].Name == "drainName")
        {
          this.titleLabel.Text = xmlElements[x].Value;
          continue;
        }
        if (xmlElements[x].Name == "inspectionStreetAddress")
        {
          this.extraLabel.Text = xmlElements[x].Value;
          continue;
        }
        if (xmlElements[x].Name == "pipeSeg")
        {
          this.unitLabel.Text = xmlElements[x].Value;
          continue;
        }
        if (xmlElements[x].Name == "materialName")
        {
          continue;
        }
        if (xmlElements[x].Name == "streetLocation")
        {
          continue;
        }
        if (xmlElements[x].Name == "streetDirection")
        {
          continue;
        }
      }
    }

    private void HandlePaint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      // characterRanges stays null until InitializeParameters runs, so earlier paints draw
      // nothing.
      if (characterRanges != null)
      {
        DrawMeasuredRanges(e);
      }
    }

    /// <summary>
    /// Draws the service code at (50,50) in 12-point Courier New. When the marker is present, it
    /// measures each placeholder within a 1000 by 35 box, outlines each one in red and joins it to
    /// its combo box. Any exception while drawing is swallowed, so the paint simply ends.
    /// </summary>
    private void DrawMeasuredRanges(System.Windows.Forms.PaintEventArgs e)
    {
      try
      {
        Font printFont = new Font(CaldeRex.COURIER_NEW, 12);
        // SetMeasurableCharacterRanges takes an array, and the regions it returns come back in the
        // same order, so r[j] matches comboBoxes[j].
        CharacterRange[] c = new CharacterRange[characterRanges.Count];
        for (int x = 0; x < characterRanges.Count; x++)
        {
          c[x] = characterRanges[x];
        }

        float topMargin = 50; float ServiceCodeStart = 50; float ServiceCodeHeight = 35; float ServiceCodeWidth = 1000.0f;

        if (currentParameterText.IndexOf("سοڋ") != -1)
        {
          RectangleF rectF = new RectangleF(ServiceCodeStart, topMargin, ServiceCodeWidth, ServiceCodeHeight);
          StringFormat stringFormat = new StringFormat();
          stringFormat.SetMeasurableCharacterRanges(c);
          e.Graphics.DrawString(currentParameterText, printFont, Brushes.Black, ServiceCodeStart, topMargin, stringFormat);
          Region[] r = e.Graphics.MeasureCharacterRanges(currentParameterText, printFont, rectF, stringFormat);

          for (int j = 0; j < characterRanges.Count; j++)
          {
            RectangleF r1 = r[j].GetBounds(e.Graphics);
            e.Graphics.DrawRectangle(new Pen(Color.Red, 0.1f * 10.0f), Rectangle.Round(r1));
            // The line runs from the bottom middle of the placeholder to the top middle of its
            // combo box. For example, bounds from 100 to 130 with a bottom of 70 give (115,70),
            // and a combo at left 50, width 100 and top 170 gives (100,170).
            Point p1 = new Point((int)(r1.Left + ((r1.Right - r1.Left) / 2.0f)), (int)(r1.Bottom));
            Point p2 = new Point(comboBoxes[j].Left + ((comboBoxes[j].Right - comboBoxes[j].Left) / 2), comboBoxes[j].Top);

            e.Graphics.DrawLine(new Pen(Color.Red), p1, p2);
          }
        }
        else
        {
          // A code without markers is drawn as plain text with no outlines.
          e.Graphics.DrawString(currentParameterText, printFont, Brushes.Black, ServiceCodeStart, topMargin);
        }
      }
      catch
      {
      }
    }

    private void HandleLoad(object sender, EventArgs e)
    {
      // Changes are saved only when ValidateInputText returns true.
      if (ValidateInputText())
      {
        SaveChanges();
      }
    }
  }
}
