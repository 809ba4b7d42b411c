/*
 * Drives each worker job and the seat-number window against a StandIn register reached through a
 * SerialPort on the StandIn's path, then checks what the register stored by reading rows back.
 * Each job runs to its end inside Windows.RunInProgress, and the test then reads rows with Record.
 * Record opens the port again because the jobs leave it closed. Errors that a job or DP05_B_KL
 * reports go to the shared mErrors list, which most tests expect to be empty. xUnit builds a new
 * instance for each test, so each test gets its own register process and port, and Dispose
 * releases them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using Common_BusTickets;
using ECRs;
using Xunit;

namespace BUS_TICKETS.Tests
{
    /// <summary>
    /// The program's jobs, each worker run in SmallProgressForm against the register stand-in.
    /// </summary>
    public sealed class BusTicketsJobsTests : IDisposable
    {
        private readonly StandIn mRegister = new StandIn();
        private readonly SerialPort mPort;
        /// <summary>
        /// Collects each message passed to a job's or driver's error callback; the silent-register
        /// test expects exact messages here, and most others expect none.
        /// </summary>
        private readonly List<string> mErrors = new List<string>();

        public BusTicketsJobsTests()
        {
            mPort = new SerialPort(mRegister.PortName);
            // A read that waits more than 500 ms for the register ends in a timeout instead of
            // hanging the test; the silent port below gets the same limit.
            mPort.ReadTimeout = 500;
        }

        public void Dispose()
        {
            mPort.Close();
            mRegister.Dispose();
        }

        /// <summary>
        /// Sends "group;row;" with 0x84 (read) or 0x86 (write) before it, as the workers do.
        /// </summary>
        private string Record(byte aMode, string aRecord)
        {
            // Jobs close the port when they finish, as the IsOpen check in the route test shows,
            // so it is opened here on demand and later calls reuse it until Dispose.
            if (!mPort.IsOpen)
                mPort.Open();
            // A new driver is built on each call over the same stream, with errors going to
            // mErrors.
            DP05_B_KL ecr = new DP05_B_KL(mPort.BaseStream, mErrors.Add);
            // The mode byte is turned into text with the driver's own Encoding and put before the
            // record, and the whole string is sent as the data of command 0xFF; the string
            // SendCommand gives back is returned.
            return ecr.SendCommand(0xFF, ecr.Encoding.GetString(new byte[] { aMode }) + aRecord);
        }

        [Fact]
        public void WriteRoutesSendsTheSettingsTheClockAndEachRoute()
        {
            // Route fields are separated by semicolons; the expected rows below show 12.5 stored
            // as 12.50 and the empty fifth field of the first route stored as 0.
            WriteRouteInECR work = new WriteRouteInECR(mPort, new List<string> { "1;София;Пловдив;12.5;;1;True;08:30", "2;София;Варна;30;3800001;0;False;" });
            work.raiseExcept = mErrors.Add;
            work.VATRate = 'В';
            work.SetDateTime = true;
            work.DateInRegMode = true;
            work.PrintSector = 1;
            work.PrintBaggageReceipt = 1;
            work.AutoTotal = 1;

            // The label keeps the last progress text, which here names the second and final route.
            Assert.Equal("Запис на маршрут София - Варна", Windows.RunInProgress(work));

            Assert.Empty(mErrors);
            Assert.False(mPort.IsOpen);
            // Group 0 holds one row per route, keyed by route number, with the two towns joined by
            // " - " as the name.
            Assert.Equal("0;1;София - Пловдив;3;0;12.50;1;0;1;10830;", Record(0x84, "0;1;"));
            Assert.Equal("0;2;София - Варна;3;3800001;30.00;0;0;1;0;", Record(0x84, "0;2;"));
            // The switches set on the job are expected to show up as 1 in single fields of rows in
            // groups 1, 5 and 24.
            string[] group1 = Record(0x84, "1;1;").Split(';');
            Assert.Equal("1", group1[4]);
            Assert.Equal("1", group1[13]);
            Assert.Equal("1", Record(0x84, "5;1;").Split(';')[10]);
            Assert.Equal("1", Record(0x84, "24;1;").Split(';')[3]);
            long time;
            new DP05_B_KL(mPort.BaseStream, mErrors.Add).GetDeviceTime(out time);
            // With SetDateTime on, the device clock is expected to be no later than now and at
            // most two minutes behind it.
            Assert.InRange(DateTime.Now - new DateTime(time), TimeSpan.Zero, TimeSpan.FromMinutes(2));
        }

        [Fact]
        public void DeleteRoutesRemovesEveryRoute()
        {
            // Row 7 is written first so that there is something to delete; D is the expected
            // answer to the write, and E is the expected answer to reading the row after the job.
            Assert.Equal("D", Record(0x86, "0;7;София - Бургас;2;0;25.00;0;0;1;0;"));
            DeleteRoutesInECR work = new DeleteRoutesInECR(mPort);
            work.raiseExcept = mErrors.Add;

            Windows.RunInProgress(work);

            Assert.Empty(mErrors);
            Assert.Equal("E", Record(0x84, "0;7;"));
        }

        [Fact]
        public void ReadFreeTextHandsOverTheHeaderLinesThatAreSet()
        {
            Record(0x86, "21;1;АВТОГАРА СОФИЯ;");
            Record(0x86, "21;3;бул. Мария Луиза 100;");
            List<FreeTextClass> lines = null;
            ReadFreeText work = new ReadFreeText(mPort);
            work.raiseExcept = mErrors.Add;
            // This job hands its result over through a callback rather than a return value.
            work.freeTextReaded = delegate(List<FreeTextClass> aList) { lines = aList; };

            Assert.Equal("Read line 10", Windows.RunInProgress(work));

            Assert.Empty(mErrors);
            Assert.Equal(new[] { 1, 3 }, lines.ConvertAll(line => line.Line));
            Assert.Equal(new[] { "АВТОГАРА СОФИЯ", "бул. Мария Луиза 100" }, lines.ConvertAll(line => line.Text));
        }

        [Fact]
        public void WriteDiscountsAllowsThemAndWritesEach()
        {
            List<DiscountsClass> discounts = new List<DiscountsClass> { new DiscountsClass(1, "Ученици", 10), new DiscountsClass(2, "Пенсионери", 25.5) };
            // The third argument is the allow switch the test name refers to, and it is checked
            // below as field 12 of group 1 row 1.
            WriteDiscounts work = new WriteDiscounts(mPort, discounts, true);
            // This job takes its error callback under a different property name from the other
            // jobs.
            work.RaiseTOExcept = mErrors.Add;

            Windows.RunInProgress(work);

            Assert.Empty(mErrors);
            Assert.Equal("1", Record(0x84, "1;1;").Split(';')[12]);
            // Discounts are stored in group 4, keyed by their number, with the percentage written
            // to two decimals.
            Assert.Equal("4;1;Ученици;10.00;", Record(0x84, "4;1;"));
            Assert.Equal("4;2;Пенсионери;25.50;", Record(0x84, "4;2;"));
        }

        [Fact]
        public void SeatNumbersAreWrittenAndReadThroughTheWindow()
        {
            // The window is shown without a modal loop, so the test thread can set its controls
            // and click its buttons directly; the using block disposes it before the final check.
            using (SetNumberOfSeat form = new SetNumberOfSeat(mPort))
            {
                form.Show();
                Control begin = form.Controls["textBox_BeginNum"];
                Control end = form.Controls["textBox_EndNum"];
                Button load = (Button)form.Controls["btnLoadNumbers"];
                begin.Text = "5";
                end.Text = "49";

                // A successful load shows exactly one message box, which CloseMessageBoxes closes
                // and reports.
                Assert.Equal(new[] { "Операцията приключи успешно!" }, Windows.CloseMessageBoxes(load.PerformClick));

                // Clearing both boxes first shows that the read button fills them from the
                // register and does not just leave old text in place.
                begin.Text = end.Text = String.Empty;
                ((Button)form.Controls["btnReadTicketsNUm"]).PerformClick();
                Assert.Equal("5", begin.Text);
                Assert.Equal("49", end.Text);
                begin.Text = String.Empty;
                // With no begin number, the load button throws out of PerformClick instead of
                // showing a message box.
                Assert.Equal("Не е въведен начален номер!", Assert.Throws<Exception>(() => load.PerformClick()).Message);
            }
            // After the window is gone, the register still holds 5 and 49 in the last two fields
            // of group 24 row 1.
            Assert.Equal("24;1;;;5;49;", Record(0x84, "24;1;"));
        }

        [Fact]
        public void AnErrorThatLeavesTheWorkerIsShownAndTheFormCloses()
        {
            // No StandIn creates this path, so opening it fails.
            SerialPort missing = new SerialPort(mRegister.PortName + "-missing");
            WriteRouteInECR work = new WriteRouteInECR(missing, new List<string>());

            // No error callback is set, so the worker's failure appears as a message box;
            // RunInProgress returning shows that the dialog has closed.
            List<string> shown = Windows.CloseMessageBoxes(() => Windows.RunInProgress(work));

            // The one box shown must carry exactly the message that opening the missing port
            // throws.
            Assert.Equal(new[] { Assert.Throws<IOException>(() => missing.Open()).Message }, shown);
        }

        [Fact]
        public void NoAnswerEndsTheJobWithItsMessageAndThePortCanBeUsedAgain()
        {
            // This register reads and drops everything it receives and never answers.
            using (StandIn silent = new StandIn("cat >/dev/null"))
            {
                SerialPort port = new SerialPort(silent.PortName);
                port.ReadTimeout = 500;
                // The same port goes through two failing jobs; the second job still reports the
                // same message, which shows the first one left the port usable.
                for (int i = 0; i < 2; i++)
                {
                    DeleteRoutesInECR work = new DeleteRoutesInECR(port);
                    work.raiseExcept = mErrors.Add;
                    Windows.RunInProgress(work);
                }
                port.Close();
            }
            Assert.Equal(new[] { "Фискалното устройство не отговаря!", "Фискалното устройство не отговаря!" }, mErrors);
        }
    }
}
