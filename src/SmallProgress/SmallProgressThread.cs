/*
 * Base for jobs shown on a SmallProgressForm: subclasses override DoWork and report text through
 * PrintMessage.
 */
using System;

namespace SmallProgress
{

    public class SmallProgressThread
    {
        private SmallProgressForm mForm;
        public SmallProgressForm MainForm
        {
            get { return mForm; }
            set {mForm= value;} 
        }

        /// <summary>
        /// MainForm must be set first; the text reaches the form's PrintProgress through Invoke.
        /// </summary>
        protected void PrintMessage(string aText)
        {
            mForm.Invoke(new DelegateString(mForm.PrintProgress), new Object[] { aText });
        }

        /// <summary>
        /// The default job prints 3000 numbered lines, 0 to 2999.
        /// </summary>
        public virtual void DoWork()
        {
            for (int i=0;i!=3000;i++)
            {
                PrintMessage("Main " + i.ToString());
            }

        }
    }
}
