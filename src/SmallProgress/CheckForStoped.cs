/*
 * Every 100 ms, calls the form's CheckForStopedThread on the form's thread through Invoke. The
 * loop has no exit condition, so only an exception ends it, for example Invoke failing once the
 * form is gone, and that exception is swallowed.
 */
using System;
using System.Threading;

namespace SmallProgress
{
    class CheckForStoped
    {
        private SmallProgressForm mForm = null;
        public CheckForStoped(SmallProgressForm aForm)
        {
            mForm = aForm;
        }
        public void CheckStopThread()
        {
            try
            {
                while (true)
                {
                    mForm.Invoke(new CheckStopedThread(mForm.CheckForStopedThread));
                    Thread.Sleep(100);
                }
            }
            catch (Exception)
            {} 
        }
    }
}
