/*
 * Manages the picture attached to a sewer parameter record, normalizes width text ending in a unit
 * suffix, loads the form's language texts, and persists the picture check boxes. The add and
 * remove handlers share fileName, dataFolder and the enabled states of the add, remove and
 * download buttons. AddFileClick sets fileExistsCheck, and the include-picture handler enables or
 * disables the edit-picture check box from it. Both check-box handlers write their choice to the
 * translator settings and to caldeRex. ApplyLanguage fills headerText and footerText, which the
 * add handler later uses for its overwrite prompt.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using Support;

namespace Ralbevan
{
  public partial class SewerParameterInput : System.Windows.Forms.Form
  {
    /// <summary>
    /// Has two sources for the picture. With a non-empty gammaValue, it copies the file named by
    /// caldeRex.PhotoName from a folder under the documents folder into dataFolder. Otherwise it
    /// lets the user pick a file starting in dataFolder, but only records the picked name and
    /// copies nothing. Cancelling the picker returns before the button states change. Every other
    /// path, including answering No to the overwrite prompt, ends by disabling add and enabling
    /// remove and download.
    /// </summary>
    private void AddFileClick(object sender, System.EventArgs e)
    {
      ButtonEventArgs args;
      FileSelector fs;
      if (!string.IsNullOrEmpty(gammaValue))
      {
        args = new ButtonEventArgs();
        FireAddEvent(args);

        // These values are read only after FireAddEvent returns, so any change made to caldeRex
        // during that call is the one used.
        fileName = caldeRex.PhotoName;
        deltaValue = caldeRex.VideoTimePosition;

        if (System.IO.File.Exists(dataFolder + EmbeddedStrings.ReadPackedString(27) + fileName))
        {
          // headerText is the message and footerText the caption, both loaded by ApplyLanguage;
          // answering No leaves the existing file in place.
          if (MessageBox.Show(headerText, footerText, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
          {
            // Attributes are reset to Normal before the delete, so a read-only file does not make
            // File.Delete throw.
            File.SetAttributes(dataFolder + EmbeddedStrings.ReadPackedString(27) + fileName, FileAttributes.Normal);
            File.Delete(dataFolder + EmbeddedStrings.ReadPackedString(27) + fileName);
            File.Copy(caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(12804) + fileName, dataFolder + EmbeddedStrings.ReadPackedString(27) + fileName, true);
          }
        }
        else
        {
          // File.Copy throws if the source under the product-named documents subfolder does not
          // exist; nothing here catches it.
          File.Copy(caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(12804) + fileName, dataFolder + EmbeddedStrings.ReadPackedString(27) + fileName, true);
        }
      }
      else
      {
        fs = new FileSelector();
        fs.InitialDirectory = dataFolder;
        fs.Filter = EmbeddedStrings.ReadPackedString(2693);
        if (fs.ShowDialog() == DialogResult.OK)
        {
          fileName = System.IO.Path.GetFileName(fs.FileName);
        }
        else
        {
          return;
        }
      }
      downloadButton.Enabled = true;
      removeButton.Enabled = true;
      addButton.Enabled = false;
      fileExistsCheck.Checked = true;
    }

    /// <summary>
    /// Acts only when the current fileName exists in dataFolder. The file stays on disk; only the
    /// buttons, the check box and fileName are reset, which re-enables adding.
    /// </summary>
    private void RemoveFileClick(object sender, System.EventArgs e)
    {
      if (System.IO.File.Exists(dataFolder + EmbeddedStrings.ReadPackedString(27) + fileName))
      {
        addButton.Enabled = true;
        downloadButton.Enabled = false;
        removeButton.Enabled = false;
        fileExistsCheck.Checked = false;
        fileName = string.Empty;
      }
    }

    /// <summary>
    /// Accepts text that ends in one of two packed suffixes, matched against a lowercased copy, and
    /// rewrites aWidthText in a canonical form. Returns false and leaves aWidthText unchanged when
    /// neither suffix is present, the suffix is not at the end, or the part before it is not
    /// numeric per caldeRex.IsNumeric.
    /// </summary>
    private bool TryNormalizeValue(ref string aWidthText)
    {
      string copyWidthText = aWidthText;
      copyWidthText = copyWidthText.ToLower();
      string str;
      if (copyWidthText.IndexOf(EmbeddedStrings.ReadPackedString(5341)) != -1)
      {
        // The last occurrence of the first suffix must start at the second-to-last character.
        // Otherwise the text is rejected, even though it contains the suffix.
        if (copyWidthText.LastIndexOf(EmbeddedStrings.ReadPackedString(5341)) == (copyWidthText.Length - 2))
        {
          // The number is everything before the first occurrence of the suffix.
          str = copyWidthText.Substring(0, (copyWidthText.IndexOf(EmbeddedStrings.ReadPackedString(5341))));
          if (caldeRex.IsNumeric(str))
          {
            int i1 = str.IndexOf('.');
            double dbl1 = Convert.ToDouble(str);
            // Only a dot after the first character triggers rounding. For the number part
            // "3.14159", Math.Round gives 3.14, which is then formatted with packed format 12855.
            // A leading dot such as ".5" falls to the plain ToString branch.
            if (i1 > 0)
            {
              dbl1 = Math.Round(dbl1, 2);
              aWidthText = dbl1.ToString(EmbeddedStrings.ReadPackedString(12855)) + EmbeddedStrings.ReadPackedString(5341);
            }
            else
            {
              aWidthText = dbl1.ToString() + EmbeddedStrings.ReadPackedString(5341);
            }
            return true;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else if (copyWidthText.IndexOf(EmbeddedStrings.ReadPackedString(5349)) != -1)
      {
        // Here the last occurrence must start at the final character. The number part is taken
        // before that last occurrence, not the first.
        if (copyWidthText.LastIndexOf(EmbeddedStrings.ReadPackedString(5349)) == (copyWidthText.Length - 1))
        {
          str = copyWidthText.Substring(0, (copyWidthText.LastIndexOf(EmbeddedStrings.ReadPackedString(5349))));
          if (caldeRex.IsNumeric(str))
          {
            int i2 = str.IndexOf('.');
            double dbl2 = Convert.ToDouble(str);
            if (i2 > 0)
            {
              dbl2 = Math.Round(dbl2, 2);
              aWidthText = dbl2.ToString(EmbeddedStrings.ReadPackedString(12855)) + EmbeddedStrings.ReadPackedString(5349);
            }
            else
            {
              aWidthText = dbl2.ToString() + EmbeddedStrings.ReadPackedString(5349);
            }
            return true;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Loads all captions, tooltips and message texts for caldeRex.CurrentLanguage. Every lookup
    /// uses the same per-language section key.
    /// </summary>
    private void ApplyLanguage()
    {
      translator.RecordMessage(EmbeddedStrings.ReadPackedString(12864));
      #region [ LANGUAGE ]

      // Every ReadSetting call below passes this key, built from packed string 137 and the current
      // language value, together with a second packed string and a third.
      string td_key = null;
      td_key = EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString();
      // The remove button's caption and tooltip come from different settings depending on whether
      // the form is in editing mode.
      if (editing)
      {
        removeButton.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(12903), EmbeddedStrings.ReadPackedString(12984));
        toolTip.SetToolTip(removeButton, translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(13009), EmbeddedStrings.ReadPackedString(13104)));
      }
      else
      {
        removeButton.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(13179), EmbeddedStrings.ReadPackedString(13260));
        toolTip.SetToolTip(removeButton, translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(13285), EmbeddedStrings.ReadPackedString(13380)));
      }
      addButton.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(13455), EmbeddedStrings.ReadPackedString(13534));
      toolTip.SetToolTip(addButton, translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(13557), EmbeddedStrings.ReadPackedString(13650)));
      downloadButton.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(13723), EmbeddedStrings.ReadPackedString(13808));
      toolTip.SetToolTip(downloadButton, translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(13837), EmbeddedStrings.ReadPackedString(13936)));
      deleteButton.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(14015), EmbeddedStrings.ReadPackedString(14094));
      toolTip.SetToolTip(deleteButton, translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(14117), EmbeddedStrings.ReadPackedString(14210)));
      applyButton.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(14297), EmbeddedStrings.ReadPackedString(9817));
      toolTip.SetToolTip(applyButton, translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(14360), EmbeddedStrings.ReadPackedString(14437)));
      cancelButton.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(14496), EmbeddedStrings.ReadPackedString(1311));
      toolTip.SetToolTip(cancelButton, translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(14567), EmbeddedStrings.ReadPackedString(14652)));
      toolTip.SetToolTip(extraTextBox, translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(14723), EmbeddedStrings.ReadPackedString(14806)));
      toolTip.SetToolTip(codeTextBox, translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(14891), EmbeddedStrings.ReadPackedString(14980)));
      toolTip.SetToolTip(languageComboBox, translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(15099), EmbeddedStrings.ReadPackedString(15182)));
      // These texts are only stored in fields rather than put on controls; headerText and
      // footerText feed the overwrite prompt in AddFileClick.
      toolTipText = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(15273), EmbeddedStrings.ReadPackedString(15342));
      descriptionLabel.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(15474), EmbeddedStrings.ReadPackedString(5686));
      noteLabel.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(15549), EmbeddedStrings.ReadPackedString(5798));
      tertiaryLabel.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(15616), EmbeddedStrings.ReadPackedString(366));
      headerText = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(15685), EmbeddedStrings.ReadPackedString(15782));
      footerText = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(15861), EmbeddedStrings.ReadPackedString(15952));
      inputTitle = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(16005), EmbeddedStrings.ReadPackedString(16068));
      commentText = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(16093), EmbeddedStrings.ReadPackedString(993));
      backText = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(16146), EmbeddedStrings.ReadPackedString(4726));
      nextText = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(16219), EmbeddedStrings.ReadPackedString(16310));
      cancelText = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(16365), EmbeddedStrings.ReadPackedString(16448));
      confirmText = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(16495), EmbeddedStrings.ReadPackedString(16592));
      labelText = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(16691), EmbeddedStrings.ReadPackedString(16784));
      helpText = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(16869), EmbeddedStrings.ReadPackedString(16920));
      titleLabel.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(16975), EmbeddedStrings.ReadPackedString(17050));
      extraLabel.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(17067), EmbeddedStrings.ReadPackedString(17136));
      groupLabel.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(17147), EmbeddedStrings.ReadPackedString(17220));
      helpButton.Text = translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(17233), EmbeddedStrings.ReadPackedString(17312));
      toolTip.SetToolTip(helpButton, translator.ReadSetting(td_key, EmbeddedStrings.ReadPackedString(17347), EmbeddedStrings.ReadPackedString(17440)));
      // Paired with the RecordMessage at the start, so the translator log brackets the whole set
      // of lookups.
      translator.RecordMessage(EmbeddedStrings.ReadPackedString(17489));
      #endregion
    }

    /// <summary>
    /// Persists the include-picture choice as "True" or "False" and mirrors it into caldeRex.
    /// editPictureCheckBox is usable only while a picture is included.
    /// </summary>
    private void IncludePictureChanged(object sender, System.EventArgs e)
    {
      string section_str = string.Empty;

      section_str = fileExistsCheck.Checked.ToString();
      // Stored under section 17536, name 17551; EditPictureChanged uses the same section with a
      // different name, so the two choices do not overwrite each other.
      translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(17551), section_str);

      caldeRex.ObsParamIncludePicture = fileExistsCheck.Checked;
      // Disabling editPictureCheckBox keeps its Checked value, so caldeRex.ObsParamEditPicture
      // keeps whatever it last held.
      if (fileExistsCheck.Checked)
      {
        editPictureCheckBox.Enabled = true;
      }
      else
      {
        editPictureCheckBox.Enabled = false;
      }
    }

    /// <summary>
    /// Persists the edit-picture choice under the same section as include-picture and mirrors it
    /// into caldeRex.
    /// </summary>
    private void EditPictureChanged(object sender, System.EventArgs e)
    {
      string section_str = string.Empty;

      section_str = editPictureCheckBox.Checked.ToString();
      // The value is the bool's "True" or "False" text, as in IncludePictureChanged.
      translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(17596), section_str);

      caldeRex.ObsParamEditPicture = editPictureCheckBox.Checked;
    }
  }
}
