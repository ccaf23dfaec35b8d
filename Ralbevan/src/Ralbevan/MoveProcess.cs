/*
 * Moves the listed files from the form's source folder to its destination folder on a worker
 * thread, copying each one and then deleting the original. Run goes through the list in order, and
 * Move checks a shared stop event before each file and posts progress text to the form through
 * Invoke. A stop request, or any copy or delete failure, ends the loop. After the loop, the form's
 * finished delegate is invoked.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Threading;

namespace Ralbevan
{
  public class MoveProcess
  {
    private Support.SettingsManager mSettings;
    private CaldeRex g_Base;
    private XMLutilities mXmlUtil;

    P330ImportMove mForm; //the caller object
    private ManualResetEvent WorkerThreadStop;
    private ManualResetEvent WorkerThreadStopped;
    private List<string> SourceFileList;
    private bool mMoveError;
    private string mOrgSource;
    private string mStopMessage;

    public MoveProcess(ManualResetEvent eventStop, ManualResetEvent eventStopped, P330ImportMove form, List<string> MoveFiles)
    {
      SourceFileList = MoveFiles;
      WorkerThreadStop = eventStop;
      WorkerThreadStopped = eventStopped;
      mForm = form;

      mSettings = new Support.SettingsManager();
      g_Base = CaldeRex.Instance;
      mXmlUtil = new XMLutilities();
      ReadResxValues();
      mMoveError = false;
    }

    public void Run() //the thread function
    {
      try
      {
        // Run pauses for two seconds before the first file and again after the last file.
        Thread.Sleep(2000);
        foreach(String fileName in SourceFileList)
        {
          if (!Move(fileName)) break;
        }
        
        // Only a stop request sets mMoveError, so a copy failure ends the run without posting the
        // stop message.
        if (mMoveError == true)
        {
          UpdateUI(mStopMessage);
        }
        Thread.Sleep(2000);
        mForm.Invoke(mForm.m_DelegateThreadFinished, null);
      }
      catch
      {

      }
    }
    
    private bool Move(string fileName)
    {
      if (CheckStop())
      {
        mMoveError = true;
        return false;
      }

      UpdateUI(mOrgSource + Support.EmbeddedStrings.ReadPackedString(416) + fileName);
      try
      {
        // The copy overwrites any existing destination file. The source is deleted only after the
        // copy succeeds, so a failed copy leaves the source in place.
        File.Copy(mForm.mSourceFolder + Support.EmbeddedStrings.ReadPackedString(27) + fileName, mForm.mDestFolder + Support.EmbeddedStrings.ReadPackedString(27) + fileName, true);
        System.IO.File.Delete(mForm.mSourceFolder + Support.EmbeddedStrings.ReadPackedString(27) + fileName);
        Thread.Sleep(500);
        return true;
      }
      catch (Exception ex)
      {
        // The exception text is shown from the worker thread. Returning false ends Run's loop.
        System.Windows.Forms.DialogResult dr
           = MessageBox.Show(ex.Message);
        return false;
      }
    }

    private bool CheckStop()
    {

      // A zero timeout checks the event without blocking. Setting WorkerThreadStopped tells
      // whoever set WorkerThreadStop that the stop was seen.
      if (WorkerThreadStop.WaitOne(0, true))
      {
        mMoveError = true;
        WorkerThreadStopped.Set();
        return true;
      }
      return false;
    }

    private void UpdateUI(string message)
    {
      Object x = mForm.Invoke(mForm.m_DelegateAddString, message);
    }
    private void ReadResxValues()
    {
      mSettings.RecordMessage(Support.EmbeddedStrings.ReadPackedString(128739));
      String xmlFile = null;

      // The settings file name is a packed string followed by the current language, so both
      // messages are read per language.
      xmlFile = Support.EmbeddedStrings.ReadPackedString(137) + g_Base.CurrentLanguage.ToString();

      mOrgSource = mSettings.ReadSetting(xmlFile, Support.EmbeddedStrings.ReadPackedString(128762), Support.EmbeddedStrings.ReadPackedString(128805));
      mStopMessage = mSettings.ReadSetting(xmlFile, Support.EmbeddedStrings.ReadPackedString(128828), Support.EmbeddedStrings.ReadPackedString(128905));

      mSettings.RecordMessage(Support.EmbeddedStrings.ReadPackedString(128946));
    }
  }
}
