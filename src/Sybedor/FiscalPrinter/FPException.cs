using System;

namespace Sybedor.FiscalPrinter
{
    /// <summary>
    /// A reply frame that failed one of the checks in FiscalPrinter.CheckPacket; the code tells
    /// which check.
    /// </summary>
    public class FPException : Exception
    {
        public FPException(int aCode, string aMessage) : base(aMessage)
        {
            Code = aCode;
        }

        public int Code { get; private set; }
    }
}
