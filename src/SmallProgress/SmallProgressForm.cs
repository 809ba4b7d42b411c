using System;
using System.Threading;
using System.Windows.Forms;

namespace SmallProgress
{
    public delegate void DelegateString(string aText);
    public delegate void CheckStopedThread();

    /// <summary>
    /// Runs the DoWork of a SmallProgressThread on a thread of its own, shows the texts that it
    /// prints and closes itself when the work has ended. An exception that leaves DoWork is shown
    /// in a message box.
    /// </summary>
    public partial class SmallProgressForm : Form
    {
        private SmallProgressThread mProgressThread;
        private Thread mWorkThread;
        private Exception mWorkException = null;

        public SmallProgressForm(SmallProgressThread aProgressThread)
        {
            InitializeComponent();
            mProgressThread = aProgressThread;
            mProgressThread.MainForm = this;
        }

        private void SmallProgressForm_Shown(object sender, EventArgs e)
        {
            mWorkThread = new Thread(DoWork);
            mWorkThread.Start();
            Thread checkThread = new Thread(new CheckForStoped(this).CheckStopThread);
            checkThread.IsBackground = true;
            checkThread.Start();
        }

        private void DoWork()
        {
            try
            {
                mProgressThread.DoWork();
            }
            catch (Exception ex)
            {
                mWorkException = ex;
            }
        }

        public void PrintProgress(string aText)
        {
            labelProgress.Text = aText;
        }

        public void CheckForStopedThread()
        {
            if (mWorkThread.IsAlive)
                return;
            if (mWorkException != null)
            {
                MessageBox.Show(mWorkException.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                mWorkException = null;
            }
            Close();
        }
    }
}
