// Stand-in for the DP-05B KL cash register, which is a device: the state that the project's code
// writes and reads back, and the reply to each command that it sends. Its paper and fiscal
// memory never run out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DP05Register
{
    class Register
    {
        private const string C_ADJUSTMENT = @"((?<kind>[;,])(?<adj>[+-]?\d+(\.\d+)?))?$";
        private static readonly Regex C_SALE = new Regex(@"^(?<price>\d+(\.\d+)?)\*(?<qty>\d+(\.\d+)?)(#[^;,]*)?" + C_ADJUSTMENT);
        private static readonly Regex C_PLU_SALE = new Regex(@"^(?<plu>\d+)\*(?<qty>\d+(\.\d+)?)(#[^;,]*)?" + C_ADJUSTMENT);
        private static readonly Regex C_SUBTOTAL = new Regex(@"^1[01]?" + C_ADJUSTMENT);
        private static readonly Regex C_DATE_REPORT = new Regex(@"^(\d{6},\d{6}|\d{4}|\d{2})$");
        private static readonly Regex C_CLOSURE_REPORT = new Regex(@"^\d{4},\d{4}$");
        private static readonly string[] C_CLOCK_FORMATS = { "dd-MM-yy HH:mm:ss", "dd-MM-yy HH:mm" };

        private Dictionary<string, List<string>> mRecords = new Dictionary<string, List<string>>();
        private TimeSpan mClockOffset = TimeSpan.Zero;
        private bool mFiscalOpen = false;
        private bool mNonFiscalOpen = false;
        private bool mReceiptPrinted = false;
        private int mItems = 0;
        private long mSubtotal = 0;
        private long mPaid = 0;
        private long mCashPayments = 0;
        private long mCashIn = 0;
        private long mCashOut = 0;
        private long mDayTotal = 0;
        private int mClosures = 0;
        private byte mSB0 = 0;
        private byte mSB1 = 0;

        /// <summary>
        /// Bit 7 is set in every status byte. SB2 shows an open fiscal (0x08) or non-fiscal (0x20)
        /// receipt.
        /// </summary>
        public byte[] Status
        {
            get
            {
                byte sb2 = (byte)((mFiscalOpen ? 0x08 : 0) | (mNonFiscalOpen ? 0x20 : 0));
                return new byte[] { (byte)(0x80 | mSB0), (byte)(0x80 | mSB1), (byte)(0x80 | sb2), 0x80, 0x80, 0x80 };
            }
        }

        public string Execute(byte aCommand, string aData)
        {
            mSB0 = 0;
            mSB1 = 0;
            try
            {
                return Dispatch(aCommand, aData);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is IndexOutOfRangeException || ex is ArgumentOutOfRangeException)
            {
                mSB0 = 0x21;
                return string.Empty;
            }
        }

        private string NotAllowed()
        {
            mSB0 = 0x20;
            mSB1 = 0x02;
            return string.Empty;
        }

        private string Dispatch(byte aCommand, string aData)
        {
            switch (aCommand)
            {
                case 0x4A:
                case 0x47:
                    return string.Empty;
                case 0xFF:
                    return ProgramRecord(aData);
                case 0x6B:
                    if (aData != "DA")
                        throw new FormatException();
                    foreach (string key in new List<string>(mRecords.Keys))
                    {
                        if (key.StartsWith("0;"))
                            mRecords.Remove(key);
                    }
                    return string.Empty;
                case 0x3D:
                    mClockOffset = DateTime.ParseExact(aData, C_CLOCK_FORMATS, CultureInfo.InvariantCulture, DateTimeStyles.None) - DateTime.Now;
                    return string.Empty;
                case 0x3E:
                    return (DateTime.Now + mClockOffset).ToString(C_CLOCK_FORMATS[0], CultureInfo.InvariantCulture);
                case 0x30:
                    if (mFiscalOpen || mNonFiscalOpen)
                        return NotAllowed();
                    string[] login = aData.Split(',');
                    if (login.Length != 3)
                        throw new FormatException();
                    int.Parse(login[0]);
                    int.Parse(login[2]);
                    mFiscalOpen = true;
                    mItems = 0;
                    mSubtotal = 0;
                    mPaid = 0;
                    return string.Empty;
                case 0x31:
                    if (!mFiscalOpen)
                        return NotAllowed();
                    int tab = aData.IndexOf('\t');
                    if (tab < 0)
                        throw new FormatException();
                    Match sale = Parse(C_SALE, aData.Substring(tab + 2));
                    return Sell(ParseAmount(sale.Groups["price"].Value), sale);
                case 0x3A:
                    if (!mFiscalOpen)
                        return NotAllowed();
                    Match pluSale = Parse(C_PLU_SALE, aData);
                    List<string> route;
                    if (!mRecords.TryGetValue("0;" + int.Parse(pluSale.Groups["plu"].Value), out route))
                        throw new FormatException();
                    return Sell(ParseAmount(route[3]), pluSale);
                case 0x33:
                    if (!mFiscalOpen)
                        return NotAllowed();
                    mSubtotal = Adjust(mSubtotal, Parse(C_SUBTOTAL, aData));
                    return FormatAmount(mSubtotal);
                case 0x35:
                    return Pay(aData);
                case 0x36:
                    return mFiscalOpen ? string.Empty : NotAllowed();
                case 0x38:
                    if (!mFiscalOpen || mPaid < mSubtotal)
                        return NotAllowed();
                    mFiscalOpen = false;
                    mReceiptPrinted = true;
                    mDayTotal += mSubtotal;
                    return string.Empty;
                case 0x3C:
                    if (!mFiscalOpen || mPaid > 0)
                        return NotAllowed();
                    mFiscalOpen = false;
                    return string.Empty;
                case 0x4C:
                    if (aData != "T")
                        throw new FormatException();
                    return String.Format("{0},{1},{2},{3}", mFiscalOpen ? 1 : 0, mItems, mSubtotal, mPaid);
                case 0x26:
                    if (mFiscalOpen || mNonFiscalOpen)
                        return NotAllowed();
                    mNonFiscalOpen = true;
                    return string.Empty;
                case 0x2A:
                    return mNonFiscalOpen ? string.Empty : NotAllowed();
                case 0x27:
                    if (!mNonFiscalOpen)
                        return NotAllowed();
                    mNonFiscalOpen = false;
                    mReceiptPrinted = true;
                    return string.Empty;
                case 0x54:
                    if (aData.Length < 3 || aData[0] < '1' || aData[0] > '5' || aData[1] != ',')
                        throw new FormatException();
                    return string.Empty;
                case 0x6D:
                    int.Parse(aData);
                    return mReceiptPrinted && !mFiscalOpen && !mNonFiscalOpen ? string.Empty : NotAllowed();
                case 0x45:
                    return Report(aData);
                case 0x4F:
                case 0x5E:
                    Parse(C_DATE_REPORT, aData);
                    return string.Empty;
                case 0x5F:
                case 0x49:
                    Parse(C_CLOSURE_REPORT, aData);
                    return string.Empty;
                case 0x46:
                    return ServeCash(aData);
                case 0x5A:
                    if (aData != "0")
                        throw new FormatException();
                    // Every call returns the same fixed identity text, whereas a real register
                    // reports its own model, firmware and serial numbers.
                    return "DP-05B KL,1.00 stand-in,5A5A,00000000,ST000001";
                default:
                    mSB0 = 0x22;
                    return string.Empty;
            }
        }

        private static Match Parse(Regex aRegex, string aData)
        {
            Match match = aRegex.Match(aData);
            if (!match.Success)
                throw new FormatException();
            return match;
        }

        /// <summary>
        /// Amounts travel as decimal numbers with a point, such as "12.34"; they are kept in
        /// stotinki.
        /// </summary>
        private static long ParseAmount(string aText)
        {
            return (long)Math.Round(decimal.Parse(aText, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture) * 100);
        }

        private static string FormatAmount(long aStotinki)
        {
            return (aStotinki / 100m).ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ";-1.50" adds an amount, ",-10.00" a percentage of the amount.
        /// </summary>
        private static long Adjust(long aAmount, Match aMatch)
        {
            string adjustment = aMatch.Groups["adj"].Value;
            if (aMatch.Groups["kind"].Value == ";")
                return aAmount + ParseAmount(adjustment);
            if (aMatch.Groups["kind"].Value == ",")
                return aAmount + (long)Math.Round(aAmount * decimal.Parse(adjustment, NumberStyles.Number, CultureInfo.InvariantCulture) / 100);
            return aAmount;
        }

        private string Sell(long aPrice, Match aMatch)
        {
            decimal quantity = decimal.Parse(aMatch.Groups["qty"].Value, CultureInfo.InvariantCulture);
            long amount = Adjust((long)Math.Round(aPrice * quantity), aMatch);
            mItems++;
            mSubtotal += amount;
            return "P";
        }

        /// <summary>
        /// "P12.00" pays 12.00 in cash; the reply is "D" and the amount still due, or "R" and the
        /// change. Only the part of a cash payment that is not given back stays in the drawer.
        /// </summary>
        private string Pay(string aData)
        {
            if (!mFiscalOpen)
                return NotAllowed();
            if ("PNCDIJKL".IndexOf(aData[0]) < 0)
                throw new FormatException();
            long amount = ParseAmount(aData.Substring(1));
            long due = mSubtotal - mPaid;
            mPaid += amount;
            if (aData[0] == 'P')
                mCashPayments += Math.Min(amount, Math.Max(due, 0));
            due = mSubtotal - mPaid;
            return due > 0 ? "D" + FormatAmount(due) : "R" + FormatAmount(-due);
        }

        /// <summary>
        /// "0" is the Z report, which counts the closure and clears the day's totals; "2" is the X
        /// report. Neither is printed while a receipt is open.
        /// </summary>
        private string Report(string aData)
        {
            if (aData != "0" && aData != "2")
                throw new FormatException();
            if (mFiscalOpen || mNonFiscalOpen)
                return "F";
            if (aData == "0")
                mClosures++;
            string reply = String.Format("{0},{1}", mClosures, FormatAmount(mDayTotal));
            if (aData == "0")
            {
                mDayTotal = 0;
                mCashPayments = 0;
                mCashIn = 0;
                mCashOut = 0;
            }
            return reply;
        }

        /// <summary>
        /// A positive amount is cash in, a negative one cash out, none just asks. The reply is
        /// "P,cash in drawer,cash in,cash out", or "F" when more is taken out than is there.
        /// </summary>
        private string ServeCash(string aData)
        {
            long amount = aData == string.Empty ? 0 : ParseAmount(aData);
            if (-amount > CashInDrawer)
                return "F";
            if (amount > 0)
                mCashIn += amount;
            else
                mCashOut -= amount;
            return String.Format("P,{0},{1},{2}", FormatAmount(CashInDrawer), FormatAmount(mCashIn), FormatAmount(mCashOut));
        }

        private long CashInDrawer
        {
            get { return mCashPayments + mCashIn - mCashOut; }
        }

        /// <summary>
        /// The first character is 0x86 (write) or 0x84 (read) in code page 1251, then
        /// "group;row;field;...;". A write leaves a stored field as it is where the new one is
        /// empty; a read of a record never written is answered with "E".
        /// </summary>
        private string ProgramRecord(string aData)
        {
            string body = aData.EndsWith(";") ? aData.Substring(1, aData.Length - 2) : aData.Substring(1);
            string[] parts = body.Split(';');
            string key = int.Parse(parts[0]) + ";" + int.Parse(parts[1]);
            List<string> fields;
            bool known = mRecords.TryGetValue(key, out fields);
            if (aData[0] == '\u201E')
                return known ? key + ";" + String.Join(";", fields) + ";" : "E";
            if (aData[0] != '\u2020')
                throw new FormatException();
            if (!known)
                mRecords[key] = fields = new List<string>();
            for (int i = 2; i < parts.Length; i++)
            {
                if (fields.Count < i - 1)
                    fields.Add(string.Empty);
                if (parts[i] != string.Empty)
                    fields[i - 2] = parts[i];
            }
            return "D";
        }
    }
}
