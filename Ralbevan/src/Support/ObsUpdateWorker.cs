/*
 * Runs the SiteViewer observation update off the UI thread, then signals the viewer on its own
 * thread by invoking mWaitThreadFinished. The two wait handles coordinate scans: DoWait polls
 * mNewScanAllowed without blocking and, when it is set, sets mDone.
 */
using System;
using System.Threading;
using Ralbevan;

namespace Support
{
    class ObsUpdateWorker
    {
        EventWaitHandle mNewScanAllowed;
        EventWaitHandle mDone;
        SiteViewer mQuery;
       
        public ObsUpdateWorker(ManualResetEvent newScanAllowed, ManualResetEvent done, SiteViewer query)
        {
            mNewScanAllowed = newScanAllowed;
            mDone = done;
            mQuery = query;
        }

        public void RunObsUpdate() 
        { 
             	try
			{
				// Exceptions are only written to the console, so the finally step still runs after
				// a failed update.
				mQuery.DoObsUpdate();
			}
			catch (Exception ex) 
			{
                Console.WriteLine(EmbeddedStrings.ReadPackedString(137139) + ex.Message);
 			}
			finally
			{
                if (mQuery != null)
                {
                    // Invoke needs a created window handle, and the call blocks until the delegate
                    // has run on the UI thread.
                    if (mQuery.IsHandleCreated)
                    {
                        var waitfinished = mQuery.Invoke(mQuery.mWaitThreadFinished, null);
                    }
                }
			}
            return;
	    } //!< RunObsUpdate()

        bool DoWait()
        {
            try
            {
	            // A zero timeout makes this a non-blocking check; as a manual-reset event it stays
	            // set until it is reset.
	            if(mNewScanAllowed.WaitOne(0, true))
	            {
                    mDone.Set();
		            return true;
	            }
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(EmbeddedStrings.ReadPackedString(137170) + ex.Message);
            }
            return false;
        }
    }
}
