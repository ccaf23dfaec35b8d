/*
 * Copies a list of named folders from one source folder into one destination folder on a worker
 * thread, and reports each step to a progress form. Run walks the list and checks the halt event
 * before each entry. It hands each entry to CopyFolder, which either creates the destination or
 * descends through FolderRecursion. Every progress line goes through the form's Invoke, which
 * waits for the UI thread, so the form must keep pumping messages while it waits for this worker.
 * The finished event is set at the end of Run whether or not a halt was seen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using Support;


namespace Ralbevan
{


   class CopyProcess
    {
        private ManualResetEvent mHaltProcessing;
        private ManualResetEvent mThreadFinished;

        private List<string> mCopyList;
        private string mFolder;

       P330ImportCopy mCopyForm;
   
       /// <summary>
       /// Folder is the list of entry names, each relative to the form's mSourceFolder, which is
       /// read once here; the destination is read from the form at each copy.
       /// </summary>
       public CopyProcess(ManualResetEvent HaltProcessing, ManualResetEvent ThreadFinished, P330ImportCopy CopyForm, List<String> Folder)
        {
             mHaltProcessing = HaltProcessing;
             mThreadFinished = ThreadFinished;
            mCopyForm = CopyForm;

            mCopyList = Folder;
            mFolder = CopyForm.mSourceFolder;
            
        }

        public void Run()
        {
            bool Stop = false;

            for (int ii = 0; ii < mCopyList.Count && Stop == false; ++ii)
            {
                // A zero timeout polls without blocking, so a halt takes effect only between list
                // entries, never inside one entry's recursive copy.
                if(mHaltProcessing.WaitOne(0,true))
                {
                    Stop = true;
                    break;
                }

                // Every entry is copied into the same root mDestFolder; for example, source C:\In
                // with entry A gives the source path C:\In\A.
                CopyFolder(mFolder + "\\" +  mCopyList[ii],mCopyForm.mDestFolder);
            }
            if (Stop == false)
            {
                // ProcessFinished is empty, so this call only waits for the UI thread to run it;
                // the form's own ThreadFinished is not called from here.
                Delegate Work = new DelegateThreadFinished(ProcessFinished);
                mCopyForm.Invoke(Work);
            }

            mThreadFinished.Set();
        }


        private void CopyFolder(string SourceDir, string mDestDir)
        {
            if(Directory.Exists(SourceDir))
            {
                if (!Directory.Exists(mDestDir))
                {
                    Directory.CreateDirectory(mDestDir);
                }
                //get a list of all the files we need to move to the new location
                DirectoryInfo dirinfo = new DirectoryInfo(SourceDir);
                //call the recursive function to move all these files
                FolderRecursion(dirinfo, SourceDir, mDestDir);
            }
            else
            {
                Directory.CreateDirectory(mDestDir);
                Delegate Work = mCopyForm.m_DelegateAddString;
                string ProcessText = "";
                ProcessText = "Creating Folder" + " " + mCopyForm.mDestFolder;
                mCopyForm.Invoke(Work, new object[] { ProcessText });
            }
        }

        private void FolderRecursion(DirectoryInfo dirinfo, string SourceDir, string mDestDir)
        {
            String copyFileLocation;
            //do all the file copying here, for this level only.
            foreach (FileInfo fi in dirinfo.GetFiles())
            {
                Delegate Work = mCopyForm.m_DelegateAddString;
                string ProcessText = "";
                ProcessText = "Copying File" + " " + Path.GetFileNameWithoutExtension(fi.FullName) + " -> " + mCopyForm.mDestFolder;
                mCopyForm.Invoke(Work, new object[] { ProcessText });

                // Merge

                string DestFilePath = mDestDir+ "\\" + fi.Name;
                // A destination file that already exists is kept and never overwritten, so copying
                // into a folder that already holds a file of the same name merges instead of
                // replacing it.
                if (File.Exists(DestFilePath) == false)
                {
                    File.Copy(fi.FullName, DestFilePath);
                }
            }

            // Files of this level go straight into mDestDir, while each subdirectory's call
            // receives mDestDir plus this level's name as its destination.
            string WorkFolder = dirinfo.Name;
           
            // get folders
            String newPath = Path.Combine(mDestDir , WorkFolder);
            if (!Directory.Exists(newPath))
            {
                Directory.CreateDirectory(newPath);
            }
            //enter the next level of recursion here
            //get a list of all directories under our current dir and copy them
            foreach (DirectoryInfo dir in dirinfo.GetDirectories())
            {
               
                Delegate Work = mCopyForm.m_DelegateAddString;
                string ProcessText = "";
                ProcessText = "Copying Folder" + " " + WorkFolder + " -> " + mCopyForm.mDestFolder;
                mCopyForm.Invoke(Work, new object[] { ProcessText });
               
                FolderRecursion(dir,SourceDir + "\\" + WorkFolder ,newPath); //recursion
                
            }
        }
    
        
        private void ProcessFinished()
        {
        }
        

    }
}
