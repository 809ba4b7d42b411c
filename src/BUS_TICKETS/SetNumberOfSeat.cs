/*
 * Dialog that reads and writes the first and last bus seat numbers held in the ECR. Both boxes
 * take only digits and backspace and reject values above 250 on validation. The load button
 * requires both numbers with begin below end and sends them in a 0xff command; the read button
 * sends a shorter 0xff query and copies two reply fields into the boxes. Each button opens the
 * shared port if it is closed, creates a new DP05_B_KL on it and shows device errors through
 * raiseExcept; neither closes the port.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using Sybedor.FiscalPrinter;
using ECRs;

namespace BUS_TICKETS
{
    public partial class SetNumberOfSeat : Form
    {
        SerialPort mSerialPort;

        public SetNumberOfSeat(SerialPort aSerialPort)
        {
            InitializeComponent();
            mSerialPort = aSerialPort;
        }

        /// <summary>
        /// Character 8 is backspace, let through so input can still be corrected; any other
        /// non-digit is swallowed by setting Handled.
        /// </summary>
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Проверка, че се въвеждат само цифри
            if (e.KeyChar == (char)8)
                return;
            if (!Char.IsDigit(e.KeyChar))
                e.Handled = true;
        }

        /// <summary>
        /// Same digits-and-backspace rule for the end box, which has no MaxLength, unlike the begin
        /// box's limit of 3.
        /// </summary>
        private void textBox2_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Проверка, че се въвеждат само цифри
            if (e.KeyChar == (char)8)
                return;
            if (!Char.IsDigit(e.KeyChar))
                e.Handled = true;
        }

        /// <summary>
        /// An empty box passes; only a number above 250 is rejected, so 250 is accepted and 251 is
        /// not.
        /// </summary>
        private void textBox_EndNum_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (textBox_EndNum.Text.Trim() != String.Empty && Int64.Parse(textBox_EndNum.Text) > 250)
                 throw new Exception("Некоректен номер на място!");
        }

        private void textBox_BeginNum_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (textBox_BeginNum.Text.Trim() != String.Empty && Int64.Parse(textBox_BeginNum.Text) > 250)
                throw new Exception("Некоректен номер на място!");
        }

        /// <summary>
        /// Passed to DP05_B_KL as its error callback and also used for failed replies, so every
        /// device error appears as a modal error box.
        /// </summary>
        void raiseExcept(String aMsg)
        {
            MessageBox.Show(aMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void btnLoadNumbers_Click(object sender, EventArgs e)
        {
            if (textBox_BeginNum.Text.Trim() == String.Empty)
                throw new Exception("Не е въведен начален номер!");
            if (textBox_EndNum.Text.Trim() == String.Empty)
                throw new Exception("Не е въведен краен номер!");
            if (!mSerialPort.IsOpen)
                mSerialPort.Open();
            // Begin must be strictly below end: 1 and 50 pass, 50 and 50 are rejected. The port
            // has already been opened by this point.
            if (Int32.Parse(textBox_BeginNum.Text) >= Int32.Parse(textBox_EndNum.Text))
                throw new Exception("Некоректно въведен интервал от номера!");
            // create an instance of the DP05_B_KL class that uses the opened communication port (the class is used to "talk" with the ECR) 
            DP05_B_KL DP05_B = new DP05_B_KL(mSerialPort.BaseStream, raiseExcept);
            if (DP05_B.CommunicationStoped)
                return;
            // The data starts with byte 0x86 decoded through the device encoding, followed by
            // semicolon fields; begin 1 and end 50 give the prefix then "24;1;;;1;50;".
            String aUserData = String.Format("{0}24;1;;;{1};{2};", DP05_B.Encoding.GetString(new Byte[] { 0x86 }), textBox_BeginNum.Text, textBox_EndNum.Text);
            String Str = DP05_B.SendCommand(0xff, aUserData);
            // Only a reply starting with "D" counts as success; any other reply is shown as it
            // stands as the error.
            if (Str.StartsWith("D"))
            {
                MessageBox.Show("Операцията приключи успешно!");
                return;
            }
            else
            {
                raiseExcept(Str);
                return;
            }
        }

        private void btnReadTicketsNUm_Click(object sender, EventArgs e)
        {
            if (!mSerialPort.IsOpen)
                mSerialPort.Open();
            // create an instance of the DP05_B_KL class that uses the opened communication port (the class is used to "talk" with the ECR) 
            DP05_B_KL DP05_B = new DP05_B_KL(mSerialPort.BaseStream, raiseExcept);
            if (DP05_B.CommunicationStoped)
                return;
            // Same layout as the write command but with byte 0x84 and only the "24;1;" fields.
            var aUserData = String.Format("{0}24;1;", DP05_B.Encoding.GetString(new Byte[] { 0x84 }));
            String Str = DP05_B.SendCommand(0xff, aUserData);
            // A reply starting with "E" is an error; any other reply must split into at least six
            // semicolon fields, since indices 4 and 5 are read.
            if (Str.StartsWith("E"))
            {
                raiseExcept(Str);
                return;
            }
            else
            {
                var dataN = Str.Split(';');
                // Indices 4 and 5 are the same positions begin and end take in the write command's
                // data.
                textBox_BeginNum.Text = dataN[4];
                textBox_EndNum.Text = dataN[5];
            }
        }
    }
}
