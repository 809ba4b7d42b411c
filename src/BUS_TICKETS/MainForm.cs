/*
 * Gathers routes, discounts and options from the window's controls and gives each job to a worker
 * that runs on the serial port object made in the constructor. Each button builds its worker,
 * points the worker's error callback at a message box, and then blocks in RunInProgress until the
 * modal progress dialog closes. Reading the header relies on that blocking: it fills its box only
 * after the dialog has returned. All workers and the seat-number dialog share the same port
 * object, and this form neither opens nor closes it.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;

using Common_BusTickets;
using SmallProgress;

namespace BUS_TICKETS
{
    public partial class MainForm : Form
    {
        SerialPort mSerialPort;

        /// <summary>
        /// The port's ReadTimeout is kept under a second, so that a register that does not answer
        /// ends in the 2-second wait of FiscalPrinter and not in a read that never returns.
        /// </summary>
        public MainForm(string aPortName)
        {
            InitializeComponent();
            mSerialPort = new SerialPort(aPortName);
            mSerialPort.ReadTimeout = 500;
            // A group is chosen up front because btnWriteRoutes_Click reads comboBoxVAT.Text[0].
            // With a drop-down list and nothing selected, Text is empty and that index would
            // throw.
            comboBoxVAT.SelectedItem = "Б";
            Text = String.Format("{0} - {1}", Text, aPortName);
        }

        void raiseExcept(String aMsg)
        {
            MessageBox.Show(aMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void RunInProgress(SmallProgressThread aWork)
        {
            using (SmallProgressForm form = new SmallProgressForm(aWork))
            {
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Each line is trimmed, and lines that are empty or only spaces are dropped. For example,
        /// the lines "  1;А;Б ", "" and "   " give the single entry "1;А;Б".
        /// </summary>
        private List<String> GetLines(TextBox aTextBox)
        {
            List<String> lines = new List<String>();
            foreach (string line in aTextBox.Lines)
            {
                if (line.Trim() != String.Empty)
                    lines.Add(line.Trim());
            }
            return lines;
        }

        private void btnWriteRoutes_Click(object sender, EventArgs e)
        {
            WriteRouteInECR work = new WriteRouteInECR(mSerialPort, GetLines(textBoxRoutes));
            work.raiseExcept = raiseExcept;
            // Only the first character of the selected group name is sent, for example 'Б'.
            work.VATRate = comboBoxVAT.Text[0];
            work.SetDateTime = checkBoxSetDateTime.Checked;
            work.DateInRegMode = checkBoxDateInRegMode.Checked;
            // Each check box becomes a byte flag: 1 when checked, 0 when not.
            work.PrintSector = (byte)(checkBoxPrintSector.Checked ? 1 : 0);
            work.PrintBaggageReceipt = (byte)(checkBoxPrintBaggageReceipt.Checked ? 1 : 0);
            work.AutoTotal = (byte)(checkBoxAutoTotal.Checked ? 1 : 0);
            RunInProgress(work);
        }

        private void btnDeleteRoutes_Click(object sender, EventArgs e)
        {
            DeleteRoutesInECR work = new DeleteRoutesInECR(mSerialPort);
            work.raiseExcept = raiseExcept;
            RunInProgress(work);
        }

        private void btnReadFreeText_Click(object sender, EventArgs e)
        {
            List<FreeTextClass> freeText = new List<FreeTextClass>();
            ReadFreeText work = new ReadFreeText(mSerialPort);
            work.raiseExcept = raiseExcept;
            // The callback replaces the local list with the one it is given. If the work fails
            // before calling it, the list stays empty and the box below is cleared.
            work.freeTextReaded = delegate(List<FreeTextClass> aList) { freeText = aList; };
            RunInProgress(work);
            List<String> lines = new List<String>();
            foreach (FreeTextClass line in freeText)
                lines.Add(String.Format("{0}: {1}", line.Line, line.Text));
            // This runs only after ShowDialog has returned, so any list the worker delivered is
            // already in place.
            textBoxFreeText.Lines = lines.ToArray();
        }

        private void btnWriteDiscounts_Click(object sender, EventArgs e)
        {
            List<DiscountsClass> discounts = new List<DiscountsClass>();
            foreach (string line in GetLines(textBoxDiscounts))
            {
                // Всеки ред е "ID;име;процент"
                string[] discount = line.Split(';');
                // The ID and percentage are parsed with the current culture. A line with fewer
                // than three fields, or with a number that does not parse, throws before any
                // worker starts, and the exception's message reaches the user through
                // Application.ThreadException.
                discounts.Add(new DiscountsClass(Int32.Parse(discount[0]), discount[1], Double.Parse(discount[2])));
            }
            WriteDiscounts work = new WriteDiscounts(mSerialPort, discounts, checkBoxAllowDiscounts.Checked);
            work.RaiseTOExcept = raiseExcept;
            RunInProgress(work);
        }

        private void btnNumberOfSeat_Click(object sender, EventArgs e)
        {
            // The seat-number dialog works on the same port object as the workers.
            using (SetNumberOfSeat form = new SetNumberOfSeat(mSerialPort))
            {
                form.ShowDialog(this);
            }
        }
    }
}
