/*
 * Declares, as nested types of CSymbology and CSymbologyOptions, one enum per symbology setting,
 * each with no members, together with constructors that take an int handle. Neither constructor
 * stores its handle or calls into the scanner DLL. An instance therefore carries no state of its
 * own, and building one has no effect on the device. Because the enums name no constants, a value
 * of any of them is reached only by a cast from its underlying int or by default, which is 0.
 */
using System.ComponentModel;

namespace Honeywell.Mobility.DataCollection
{
    /// <summary>
    /// The runtime side of CSymbology: made by BarcodeReader for its open scanner, with the value types
    /// of the symbology settings.
    /// </summary>
    public partial class CSymbology
    {
        /// <summary>
        /// The handle argument is accepted and dropped because the body is empty, so two instances
        /// made from different handles cannot be told apart.
        /// </summary>
        public CSymbology(int handle)
        {
        }

        /// <summary>
        /// Each enum declares no members and so has the default underlying type int. For example,
        /// (CSymbology.addOn2DigitsActive)1 compiles and holds 1, while default(addOn2DigitsActive)
        /// is 0, and Enum.IsDefined returns false for both.
        /// </summary>
        public enum addOn2DigitsActive { }
        public enum addOn5DigitsActive { }
        public enum addresseeTransmitted { }
        /// <summary>
        /// The numbered names, such as checkDigitTrans2 to checkDigitTrans5 here or enable2 to
        /// enable33 below, are separate types. A value of one cannot be assigned to a variable of
        /// another without an explicit cast, even though all share int as their underlying type.
        /// </summary>
        public enum checkDigitTrans2 { }
        public enum checkDigitTrans3 { }
        public enum checkDigitTrans4 { }
        public enum checkDigitTrans5 { }
        public enum checkDigitTransmission { }
        public enum checkDigitVerification { }
        public enum checkDigitVerification2 { }
        public enum checkDigitVerification3 { }
        public enum checkDigitVerify { }
        public enum checkDigitVerify2 { }
        public enum checksumTranmitted { }
        public enum clsiLibrarySystem { }
        public enum code128Emulation { }
        public enum concatenation { }
        public enum concatenationMode { }
        public enum controlHeaderTransmission { }
        public enum ean13CheckDigitTrans { }
        public enum ean8CheckDigitTrans { }
        public enum ean8TransAsEan13 { }
        public enum eanUpcCompMsgDecode { }
        public enum enable { }
        public enum enable10 { }
        public enum enable11 { }
        public enum enable12 { }
        public enum enable13 { }
        public enum enable14 { }
        public enum enable15 { }
        public enum enable16 { }
        public enum enable17 { }
        public enum enable18 { }
        public enum enable19 { }
        public enum enable2 { }
        public enum enable20 { }
        public enum enable21 { }
        public enum enable22 { }
        public enum enable23 { }
        public enum enable24 { }
        public enum enable25 { }
        public enum enable26 { }
        public enum enable27 { }
        public enum enable28 { }
        public enum enable29 { }
        public enum enable3 { }
        public enum enable30 { }
        public enum enable31 { }
        public enum enable32 { }
        public enum enable33 { }
        public enum enable4 { }
        public enum enable5 { }
        public enum enable6 { }
        public enum enable7 { }
        public enum enable8 { }
        public enum enable9 { }
        public enum enableCode128 { }
        public enum enableEan13 { }
        public enum enableEan8 { }
        public enum enableGs1CompositeAb { }
        public enum enableGs1CompositeC { }
        public enum enableGs1With128 { }
        public enum enableIsbt128 { }
        public enum enableMicroPdf417 { }
        public enum enablePdf417 { }
        public enum enableUpca { }
        public enum enableUpce { }
        public enum enableUpce1 { }
        /// <summary>
        /// Nested enums are reached through the outer class, as CSymbology.format, so short names
        /// such as format or enable do not clash with other types of the same name in the
        /// namespace.
        /// </summary>
        public enum format { }
        public enum format2 { }
        public enum fullAsciiConversion { }
        public enum gs1With128Emulation { }
        public enum gs1With128Identifier { }
        public enum gtinCompliant { }
        public enum gtinCompliant2 { }
        public enum isbnConversionForEan13 { }
        public enum isbt128ConcatTrans { }
        public enum isbt128Concatenation { }
        public enum ismnConversionForEan13 { }
        public enum issnConversionForEan13 { }
        public enum lengthMode { }
        public enum lengthMode10 { }
        public enum lengthMode11 { }
        public enum lengthMode2 { }
        public enum lengthMode3 { }
        public enum lengthMode4 { }
        public enum lengthMode5 { }
        public enum lengthMode6 { }
        public enum lengthMode7 { }
        public enum lengthMode8 { }
        public enum lengthMode9 { }
        public enum linearOnlyXmitMode { }
        public enum linearOnlyXmitMode2 { }
        public enum macroPdfBuffered { }
        public enum mirroredLabels { }
        public enum mode0 { }
        public enum optionalFieldsFileNameXmit { }
        public enum pdfWithDataLengthId0 { }
        public enum readingRange { }
        public enum readingRange2 { }
        public enum readingRange3 { }
        public enum readingTolerance { }
        public enum readingTolerance2 { }
        public enum readingTolerance3 { }
        public enum reverseVideo { }
        public enum runes { }
        public enum segmentCountTransmitted { }
        public enum senderTransmitted { }
        public enum startCharacter { }
        public enum startStop { }
        public enum startStopTransmission { }
        public enum startStopTransmission2 { }
        public enum structuredAppendMode { }
        public enum timeStampTransmitted { }
        public enum transmitCheckDigit { }
        public enum transmitCheckDigit2 { }
        public enum transmitCheckDigit3 { }
        public enum transmitCheckDigit4 { }
        public enum transmitCheckDigit5 { }
        public enum transmitCheckDigit6 { }
        public enum unconventionalCode39 { }
        public enum unconventionalGs1Composite { }
        public enum unconventionalGs1With128 { }
        public enum unconventionalQrdcode { }
        public enum unconventionalStop { }
        public enum upcEanAddOnDigits { }
        public enum upcaCheckDigitTrans { }
        public enum upcaNumberSystemTrans { }
        public enum upcaTransAsEan13 { }
        public enum upceCheckDigitTrans { }
        public enum upceNumberSystemTrans { }
        public enum upceTransAsUpca { }
        public enum verifyCheckDigit { }
        public enum verifyCheckDigit2 { }
    }

    /// <summary>
    /// The runtime side of CSymbologyOptions, as for CSymbology.
    /// </summary>
    public partial class CSymbologyOptions
    {
        /// <summary>
        /// As with CSymbology, the handle is accepted and not kept, so constructing
        /// CSymbologyOptions does nothing beyond allocating the object.
        /// </summary>
        public CSymbologyOptions(int handle)
        {
        }

        /// <summary>
        /// These four enums follow the same rule as those of CSymbology: no members, int as
        /// underlying type, and values only by cast or default.
        /// </summary>
        public enum enableMulticode { }
        public enum incompleteTransmission { }
        public enum symbology { }
        public enum symbologyIdentifier { }
    }
}
