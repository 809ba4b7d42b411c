using System;
using System.Threading;
using System.Windows.Forms;

namespace BUS_TICKETS
{
    static class Program
    {
        /// <summary>
        /// The first argument is the name of the register's serial port; COM1 when there is none.
        /// The windows refuse wrong input by throwing; its message is shown to the user.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e)
            {
                MessageBox.Show(e.Exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            };
            Application.Run(new MainForm(args.Length > 0 ? args[0] : "COM1"));
        }
    }
}
