/*
 * Exercises DP05_B_KL's sale, receipt, report, clock, cash and error calls against a StandIn
 * register over an open SerialPort. The constructor opens the port and builds one driver for the
 * whole test. xUnit makes a new instance for each test, so each test starts with a fresh register
 * whose drawer is empty, as the cash totals show. Errors the driver reports through its callback
 * go to mErrors, and Dispose asserts that list is empty, so a reported error fails the test that
 * raised it. Amounts are in hundredths and quantities in thousandths, as the worked sale shows.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using ECRs;
using Sybedor.FiscalPrinter;
using Xunit;

namespace BUS_TICKETS.Tests
{
    /// <summary>
    /// The driver's jobs through DP05_B_KL against the register stand-in.
    /// </summary>
    public sealed class FiscalPrinterTests : IDisposable
    {
        private readonly StandIn mRegister = new StandIn();
        private readonly SerialPort mPort;
        private readonly List<string> mErrors = new List<string>();
        private readonly DP05_B_KL mEcr;

        public FiscalPrinterTests()
        {
            mPort = new SerialPort(mRegister.PortName);
            mPort.ReadTimeout = 500;
            mPort.Open();
            mEcr = new DP05_B_KL(mPort.BaseStream, mErrors.Add);
        }

        public void Dispose()
        {
            mPort.Close();
            mRegister.Dispose();
            // This check runs after the port closes, so errors that were reported but not thrown
            // still fail the test.
            Assert.Empty(mErrors);
        }

        private long Cash()
        {
            // ServeCash with NoTransfer and an amount of 0 is used here as a read of the drawer
            // total.
            long cash;
            mEcr.ServeCash(DP05_B_KL.CashTrasnfers.NoTransfer, 0, out cash);
            return cash;
        }

        [Fact]
        public void FiscalSaleGivesBackTheAmountDueAndTheChange()
        {
            // Route 1 is written directly with mode 0x86 so that the second SellItem can sell it
            // by number.
            mEcr.SendCommand(0xFF, mEcr.Encoding.GetString(new byte[] { 0x86 }) + "0;1;София - Пловдив;2;0;12.50;1;0;1;0;");
            mEcr.OpenReceipt(DP05_B_KL.Receipts.Fiscal);
            Assert.True(mEcr.GetReceiptState(DP05_B_KL.Receipts.Fiscal));
            // 2 x 12.50 less 10% is 22.50; route 1 at 12.50 less 1.50 is 11.00.
            mEcr.SellItem("Билет", 'Б', 1250, 2000, DP05_B_KL.Adjustments.PercentageDiscount, 1000);
            // This overload takes the route number in place of a name and VAT letter; 1000 is a
            // quantity of 1.
            mEcr.SellItem(1, 1000, DP05_B_KL.Adjustments.AmountDiscount, 150);
            mEcr.Subtotal(DP05_B_KL.Adjustments.NoAdjustment, 0);
            long residual;
            // The total due is 22.50 + 11.00 = 33.50; paying 20.00 leaves 13.50 still due, which
            // comes back as a positive residual.
            mEcr.Total(DP05_B_KL.Payments.Cash, 2000, out residual);
            Assert.Equal(1350, residual);
            // A second 20.00 makes 40.00 paid against 33.50, so the residual turns negative: 6.50
            // in change.
            mEcr.Total(DP05_B_KL.Payments.Cash, 2000, out residual);
            Assert.Equal(-650, residual);
            mEcr.PrintText("Благодарим Ви!");
            mEcr.PrintBarcode(DP05_B_KL.Barcodes.EAN13, "380000000001");
            mEcr.CloseReceipt();
            Assert.False(mEcr.GetReceiptState(DP05_B_KL.Receipts.Fiscal));
            mEcr.PrintDuplicate(1);
            // The drawer ends at 33.50, the amount of the sale, not the 40.00 handed over.
            Assert.Equal(3350, Cash());
        }

        [Fact]
        public void ForceCloseReceiptPaysTheRestInCashOrCancelsAnUnpaidReceipt()
        {
            long residual;
            mEcr.OpenReceipt(DP05_B_KL.Receipts.Fiscal);
            mEcr.SellItem("Билет", 'Б', 1000, 1000, DP05_B_KL.Adjustments.NoAdjustment, 0);
            // 4.00 of the 10.00 is paid by credit, leaving 6.00 open.
            mEcr.Total(DP05_B_KL.Payments.Credit, 400, out residual);
            mEcr.ForceCloseReceipt();
            Assert.False(mEcr.GetReceiptState(DP05_B_KL.Receipts.Fiscal));
            // ForceCloseReceipt settles the open 6.00 in cash, so the drawer holds 6.00; the
            // credit part never enters it.
            Assert.Equal(600, Cash());

            mEcr.OpenReceipt(DP05_B_KL.Receipts.Fiscal);
            mEcr.SellItem("Билет", 'Б', 1000, 1000, DP05_B_KL.Adjustments.NoAdjustment, 0);
            // Nothing is paid this time, so the receipt is expected to be cancelled and the drawer
            // to stay at 6.00.
            mEcr.ForceCloseReceipt();
            Assert.False(mEcr.GetReceiptState(DP05_B_KL.Receipts.Fiscal));
            Assert.Equal(600, Cash());
        }

        [Fact]
        public void NonFiscalReceiptPrintsTextAndCloses()
        {
            mEcr.OpenReceipt(DP05_B_KL.Receipts.NonFiscal);
            Assert.True(mEcr.GetReceiptState(DP05_B_KL.Receipts.NonFiscal));
            mEcr.PrintText("Служебен бон");
            mEcr.CloseReceipt();
            Assert.False(mEcr.GetReceiptState(DP05_B_KL.Receipts.NonFiscal));
        }

        [Fact]
        public void ReportsArePrintedAndRefusedWhileAReceiptIsOpen()
        {
            mEcr.PrintXReport();
            mEcr.PrintZReport();
            // After the Z report, LastResponse holds the register's reply data, which the test
            // expects to be exactly this.
            Assert.Equal("1,0.00", mEcr.LastResponse.DataString);
            long from = new DateTime(2026, 1, 1).Ticks;
            long to = new DateTime(2026, 12, 31).Ticks;
            // Each Reports member is printed once; members from ShortClosure onward take a range
            // of two numbers, and the rest take a date range given as DateTime ticks.
            foreach (DP05_B_KL.Reports kind in Enum.GetValues(typeof(DP05_B_KL.Reports)))
            {
                if (kind >= DP05_B_KL.Reports.ShortClosure)
                    mEcr.PrintReport(kind, 1, 2);
                else
                    mEcr.PrintReport(kind, from, to);
            }
            mEcr.PrintDiagnosticInfo();

            mEcr.OpenReceipt(DP05_B_KL.Receipts.NonFiscal);
            // While a receipt is open, the register refuses the X report, and the driver throws
            // FiscalPrinterException with this message.
            Assert.Equal("Print X report failed", Assert.Throws<FiscalPrinterException>(() => mEcr.PrintXReport()).Message);
        }

        [Fact]
        public void DeviceInformationAndClock()
        {
            string[] values = new string[4];
            for (int i = 0; i < values.Length; i++)
                mEcr.GetDeviceInfo((DP05_B_KL.Informations)i, out values[i]);
            Assert.Equal(new[] { "DP-05B KL", "1.00 stand-in", "5A5A", "ST000001" }, values);

            DateTime set = new DateTime(2028, 5, 6, 7, 8, 9);
            // Times pass through the driver as DateTime ticks; the read-back may be up to five
            // seconds ahead because the clock keeps running.
            mEcr.SetDeviceTime(set.Ticks);
            long time;
            mEcr.GetDeviceTime(out time);
            Assert.InRange(new DateTime(time) - set, TimeSpan.Zero, TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void ServeCashInAndOutButNotBeyondTheDrawer()
        {
            long cash;
            mEcr.ServeCash(DP05_B_KL.CashTrasnfers.CashIn, 5000, out cash);
            Assert.Equal(5000, cash);
            mEcr.ServeCash(DP05_B_KL.CashTrasnfers.CashOut, 2000, out cash);
            Assert.Equal(3000, cash);
            mEcr.ServeCash(DP05_B_KL.CashTrasnfers.CashOut, 5, out cash);
            Assert.Equal(2995, cash);
            // 9000 is more than the 29.95 left in the drawer, so the cash-out is refused with an
            // exception.
            Assert.Equal("Serve cash failed", Assert.Throws<FiscalPrinterException>(() => mEcr.ServeCash(DP05_B_KL.CashTrasnfers.CashOut, 9000, out cash)).Message);
        }

        [Fact]
        public void StatusErrorsBecomeExceptions()
        {
            // A sale with no receipt open is rejected through the register's status, and the
            // driver raises a plain Exception carrying the status message.
            Assert.Equal("Изпълнението на командата не е позволено в текущия фискален режим!", Assert.Throws<Exception>(() => mEcr.SellItem("Билет", 'Б', 100, 1000, DP05_B_KL.Adjustments.NoAdjustment, 0)).Message);
            // 0x99 is a command code the register does not know.
            Assert.Equal("Кодът на получената команда е невалиден!", Assert.Throws<Exception>(() => mEcr.SendCommand(0x99, string.Empty)).Message);
            Assert.Equal("Получените данни имат синктактична грешка!", Assert.Throws<Exception>(() => mEcr.SendCommand(0x3D, "утре")).Message);
            // Unlike the status errors above, printing text with no receipt open throws
            // FiscalPrinterException.
            Assert.Equal("Receipt not opened", Assert.Throws<FiscalPrinterException>(() => mEcr.PrintText("текст")).Message);
        }
    }
}
