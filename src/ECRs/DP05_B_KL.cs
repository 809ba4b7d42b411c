/*
 * Maps the base class's receipt, sale, payment, report, clock and cash operations for one printer
 * model to command bytes with delimited text, sent through ExecuteCmd in code page 1251. The
 * constructor's property strings feed the fixed-point helpers and OpenReceipt. The base class
 * calls CheckStatusBytes after each accepted reply. Most operations then read LastResponse for
 * their results, and the receipt-dependent ones ask GetReceiptState which receipt is open.
 */
using System;
using System.Text;
using Sybedor.FiscalPrinter;

namespace ECRs {
  public class DP05_B_KL : FiscalPrinter {
    /// <summary>
    /// The base constructor has already sent RefreshStatus by the time these lines run. Quantities
    /// carry 3 decimals, so 1500 goes out as "1.500"; amounts and percents carry 2, so 1500 goes
    /// out as "15.00".
    /// </summary>
    public DP05_B_KL(System.IO.Stream stream, RaiseException rtoe) : base(stream, Encoding.GetEncoding(1251), rtoe) {
      SetProperty(Properties.QuantityUnits, "kg");
      SetProperty(Properties.QuantityDecimals, "3");
      SetProperty(Properties.AmountDecimals, "2");
      SetProperty(Properties.PercentDecimals, "2");
      SetProperty(Properties.OperatorCode, "1");
      SetProperty(Properties.OperatorPassword, "0000");
      SetProperty(Properties.TillNumber, "1");
    }


    /// <summary>
    /// Returns the reply's data string; after an exchange abandoned through the callback, it is the
    /// previous reply's data.
    /// </summary>
    public string SendCommand(byte ACMD, string AData) {
      ExecuteCmd(ACMD, AData);
      return LastResponse.DataString;
    }

    /// <summary>
    /// Bit 0x20 of SB0 gates the SB0, SB1 and SB2 checks, and bit 0x20 of SB4 gates the SB4 ones.
    /// The first set bit throws, so SB0 0x21 throws but 0x01 alone does not. These are plain
    /// Exceptions, not FPException, so CheckPacket does not retry them and they reach the caller of
    /// ExecuteCmd.
    /// </summary>
    protected override void CheckStatusBytes() {
      if ((mStatus.SB0 & 0x20) > 0) {
        if ((mStatus.SB0 & 0x01) > 0)
          throw new Exception("Получените данни имат синктактична грешка!");

        if ((mStatus.SB0 & 0x02) > 0)
          throw new Exception("Кодът на получената команда е невалиден!");

        if ((mStatus.SB1 & 0x02) > 0)
          throw new Exception("Изпълнението на командата не е позволено в текущия фискален режим!");

        if (( mStatus.SB2 & 0x01) > 0)
          throw new Exception("Свършила е хартията!");

      }

      if ((mStatus.SB4 & 0x20)>0) 
      {
        if ((mStatus.SB4 & 0x01) > 0)
          throw new Exception("Грешка при запис във фискалната памет!");

        if ((mStatus.SB4 & 0x10) > 0)
          throw new Exception("ФП е пълна!");
      }
    }
    #region Interface

    /// <summary>
    /// Sends nothing: it reads SB2 of the last accepted reply (bit 0x08 for fiscal, 0x20 for
    /// non-fiscal), so the answer is only as current as that reply.
    /// </summary>
    public override bool GetReceiptState(Receipts receiptType) {
      switch (receiptType) {
        case Receipts.Fiscal:
          return (Status.SB2 & 0x8) > 0;
        case Receipts.NonFiscal:
          return (Status.SB2 & 0x20) > 0;
        default:
          throw new NotSupportedException("Not supported receipt type");
      }
    }
    public override void OpenReceipt(Receipts receiptType) {
      switch (receiptType) {
        case Receipts.Fiscal:
          string OperatorCode = GetProperty(Properties.OperatorCode);
          string OperatorPassword = GetProperty(Properties.OperatorPassword);
          string TillNumber = GetProperty(Properties.TillNumber);

          // With the default properties the data is "1,0000,1".
          ExecuteCmd(0x30, OperatorCode + "," + OperatorPassword + "," + TillNumber);
          break;
        case Receipts.NonFiscal:
          ExecuteCmd(0x26, string.Empty);
          break;
        default:
          throw new NotSupportedException("Not supported receipt type");
      }
    }
    public override void CloseReceipt() {
      if (GetReceiptState(Receipts.Fiscal))
        ExecuteCmd(0x38, string.Empty);
      else if (GetReceiptState(Receipts.NonFiscal))
        ExecuteCmd(0x27, string.Empty);
    }
    /// <summary>
    /// Fields 2 and 3 of the 0x4C reply are read with long.Parse. A residual above zero but below
    /// the subtotal is paid in cash as their difference: subtotal 1000 and residual 400 pays 600. A
    /// residual at or above the subtotal pays nothing, and one of zero or less sends 0x3C instead.
    /// CloseReceipt runs in every case.
    /// </summary>
    public override void ForceCloseReceipt() {
      if (GetReceiptState(Receipts.Fiscal)) {
        ExecuteCmd(0x4C, "T");
        string[] data = LastResponse.ParsedDataString;
        long subtotal = long.Parse(data[2]);
        long residual = long.Parse(data[3]);
        if (residual > 0) {
          if (residual < subtotal) {
            long tmp = 0;
            this.Total(Payments.Cash, subtotal - residual, out tmp);
          }
        }
        else
          ExecuteCmd(0x3C, string.Empty);
      }
      CloseReceipt();
    }
    /// <summary>
    /// With no receipt open it throws without sending anything.
    /// </summary>
    public override void PrintText(string text) {
      if (GetReceiptState(Receipts.Fiscal))
        ExecuteCmd(0x36, text);
      else if (GetReceiptState(Receipts.NonFiscal))
        ExecuteCmd(0x2A, text);
      else
        throw new FiscalPrinterException("Receipt not opened", LastResponse);
    }
    public override void PrintBarcode(Barcodes barcodeType, string data) {
      // The type's value goes out as a character, so EAN13 (0x32) with data 123 sends "2,123".
      ExecuteCmd(0x54, string.Empty + (char)barcodeType + "," + data);
    }
    public override void PrintDuplicate(int count) {
      ExecuteCmd(0x6D, count.ToString());
    }

    private string GetUnitsString() {
      string units = GetProperty(Properties.QuantityUnits);
      if (!units.Equals(string.Empty))
        units = '#' + units;
      return units;
    }

    private string GetAdjustmentString(Adjustments adjType, long adjValue) {
      string adjustment = string.Empty;
      switch (adjType) {
        case Adjustments.AmountDiscount:
          // Discounts go out as negative values. With 2 amount decimals, a discount of 150 becomes
          // ";-1.50", and one of 5 becomes ";-0.05".
          adjustment = ';' + ConvertAmountToString(-adjValue);
          break;
        case Adjustments.AmountSurcharge:
          adjustment = ';' + ConvertAmountToString(adjValue);
          break;
        case Adjustments.PercentageDiscount:
          // Percent adjustments take a comma instead of a semicolon: PercentageSurcharge 1000
          // becomes ",10.00" and PercentageDiscount 1000 becomes ",-10.00".
          adjustment = ',' + ConvertPercentToString(-adjValue);
          break;
        case Adjustments.PercentageSurcharge:
          adjustment = ',' + ConvertPercentToString(adjValue);
          break;
        case Adjustments.NoAdjustment:
          break;
        default:
          throw new NotSupportedException("Not supported adjustment type");
      }
      return adjustment;
    }
    /// <summary>
    /// With the defaults, PLU 12 and quantity 1500 send "12*1.500#kg".
    /// </summary>
    public override void SellItem(int plu, long quantity, Adjustments adjType, long adjValue) {
      string units = GetUnitsString();
      string adjustment = GetAdjustmentString(adjType, adjValue);
      String qty = ConvertQuantityToString(quantity);
      ExecuteCmd(0x3A, plu.ToString() + '*' + qty + units + adjustment);
    }
    /// <summary>
    /// A tab separates the name from the tax character: "Milk", 'A', price 250 and quantity 1000
    /// give "Milk\tA2.50*1.000#kg" before any adjustment.
    /// </summary>
    public override void SellItem(string text, char taxCd, long price, long quantity, Adjustments adjType, long adjValue) {
      string units = GetUnitsString();
      string adjustment = GetAdjustmentString(adjType, adjValue);
      String qty = ConvertQuantityToString(quantity);
      ExecuteCmd(0x31, text + '\t' + taxCd + ConvertAmountToString(price) + '*' + qty + units + adjustment);
    }
    public override void Subtotal(Adjustments adjType, long adjValue) {
      // DisplayAmount is never set in this class, so unless a caller sets it, only "1" precedes
      // the adjustment.
      string showAmount = GetProperty(Properties.DisplayAmount);
      string adjustment = GetAdjustmentString(adjType, adjValue);
      ExecuteCmd(0x33, "1" + showAmount + adjustment);
    }
    public override void Total(Payments paymentType, long amount, out long residualAmount) {
      // Cash with 500 sends "P5.00", the enum value written as a character.
      ExecuteCmd(0x35, string.Empty + (char)paymentType + ConvertAmountToString(amount));
      string data = LastResponse.DataString;
      // The rest of the reply is reduced to its digits, so "D1.50" yields 150 and "R0.50" yields
      // -50. Any other first character throws.
      if (data.StartsWith("D"))
        residualAmount = ConvertAmountToLong(data.Substring(1));
      else if (data.StartsWith("R"))
        residualAmount = -ConvertAmountToLong(data.Substring(1));
      else
        throw new FiscalPrinterException("Total failed", LastResponse);
    }
    public override void PrintReport(Reports reportType, long from, long to) {

      // Date reports take DateTime ticks formatted as ddMMyy, MMyy or yy, and the monthly and
      // annual ones use from alone. Closure reports take plain numbers padded to four digits, so 5
      // and 12 give "0005,0012".
      switch (reportType) {
        case Reports.ShortPeriodical:
          ExecuteCmd(0x4F, (new DateTime(from).ToString("ddMMyy")) + ',' + (new DateTime(to).ToString("ddMMyy")));
          break;
        case Reports.ShortMonthly:
          ExecuteCmd(0x4F, new DateTime(from).ToString("MMyy"));
          break;
        case Reports.ShortAnnual:
          ExecuteCmd(0x4F, new DateTime(from).ToString("yy"));
          break;
        case Reports.DetailedPeriodical:
          ExecuteCmd(0x5E, (new DateTime(from).ToString("ddMMyy")) + ',' + (new DateTime(to).ToString("ddMMyy")));
          break;
        case Reports.DetailedMonthly:
          ExecuteCmd(0x5E, new DateTime(from).ToString("MMyy"));
          break;
        case Reports.DetailedAnnual:
          ExecuteCmd(0x5E, new DateTime(from).ToString("yy"));
          break;
        case Reports.ShortClosure:
          ExecuteCmd(0x5F, from.ToString("D4") + ',' + to.ToString("D4"));
          break;
        case Reports.DetailedClosure:
          ExecuteCmd(73, from.ToString("D4") + ',' + to.ToString("D4"));
          break;
        default:
            throw new NotSupportedException("Not supported report type");
      }
    }
    /// <summary>
    /// Z and X reports differ only in the data, "0" versus "2".
    /// </summary>
    public override void PrintZReport() {
      ExecuteCmd(0x45, "0");
      if (LastResponse.DataString.StartsWith("F"))
        throw new FiscalPrinterException("Print Z report failed", LastResponse);
    }
    public override void PrintXReport() {
      ExecuteCmd(0x45, "2");
      if (LastResponse.DataString.StartsWith("F"))
        throw new FiscalPrinterException("Print X report failed", LastResponse);
    }
    public override void RefreshStatus() {
      ExecuteCmd(0x4A, "W");
    }
    public override void GetDeviceInfo(Informations infoType, out string value) {
      // The command is sent on every call. The field index is 0 for Device, 1 for Firmware, 2 for
      // FirmwareChecksum and 4 for SerialNumber.
      ExecuteCmd(90, "0");
      switch (infoType) {
        case Informations.Device:
          value = LastResponse.ParsedDataString[0];
          break;
        case Informations.Firmware:
          value = LastResponse.ParsedDataString[1];
          break;
        case Informations.FirmwareChecksum:
          value = LastResponse.ParsedDataString[2];
          break;
        case Informations.SerialNumber:
          value = LastResponse.ParsedDataString[4];
          break;
        default:
          throw new NotSupportedException("Not supported information type");
      }
    }
    public override void GetDeviceTime(out  long time) {
      ExecuteCmd(0x3E, string.Empty);
      // A reply that does not match the pattern makes ParseExact throw FormatException, and the
      // null provider means the current culture is used. Ticks are returned, the unit
      // SetDeviceTime takes.
      time = DateTime.ParseExact(LastResponse.DataString, "dd-MM-yy HH:mm:ss", null).Ticks;
    }
    public override void SetDeviceTime(long time) {
      DateTime dt = new DateTime(time);
      ExecuteCmd(0x3D, dt.ToString("dd-MM-yy HH:mm:ss"));		 
    }
    public override void ServeCash(CashTrasnfers cashTransferType, long amount, out  long cash) {
      // CashOut negates the amount, so 2000 goes out as "-20.00"; NoTransfer sends empty data.
      // Field 1 of the reply is reduced to its digits, so "12.34" returns 1234.
      if (cashTransferType == CashTrasnfers.CashIn)
        ExecuteCmd(0x46, ConvertAmountToString(amount));
      else if (cashTransferType == CashTrasnfers.CashOut)
        ExecuteCmd(0x46, ConvertAmountToString(-amount));
      else if (cashTransferType == CashTrasnfers.NoTransfer)
        ExecuteCmd(0x46, string.Empty);
      else
        throw new NotSupportedException("Not supported cash transfer type");
      FiscalPrinterResponse response = LastResponse;
      if (response.DataString.StartsWith("F"))
        throw new FiscalPrinterException("Serve cash failed", response);
      cash = ConvertPercentToLong(response.ParsedDataString[1]);
    }
    public override void PrintDiagnosticInfo() {
      ExecuteCmd(0x47, string.Empty);
    }

    #endregion
  }
}
