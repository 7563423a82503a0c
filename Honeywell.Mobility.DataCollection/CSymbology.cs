/*
 * Groups barcode settings for a designer component into nested classes, one per symbology, whose
 * properties take enum, int or string values. Every property is set-only, and every setter, like
 * DisableAll and ResetFactoryDefault, has an empty body, so assignments and calls store nothing,
 * check nothing and throw nothing here. No CSymbology enum type is used by more than one property,
 * so a member of one class's enum cannot be assigned to another class's property without a cast.
 * Nothing is shared between the classes, so the order of assignments does not matter.
 */
using System.ComponentModel;
namespace Honeywell.Mobility.DataCollection
{
    public partial class CSymbology : Component
    {
        /// <summary>
        /// Postnet settings. Enable takes CSymbology.enable and TransmitCheckDigit takes
        /// CSymbology.transmitCheckDigit, the unnumbered first members of those enum families. Both
        /// string properties accept null or empty strings without complaint, because their setters
        /// never look at the value.
        /// </summary>
        public class CPostnet
        {
            public CSymbology.enable Enable
            {
                // The value keyword is never read. Any enable member, or an out-of-range integer
                // cast to the enum such as (CSymbology.enable)99, therefore has the same result:
                // nothing.
                set
                {
                }
            }
            public CSymbology.transmitCheckDigit TransmitCheckDigit
            {
                set
                {
                }
            }
            /// <summary>
            /// UserDefinedSymbologyId and CodeMark recur as string properties in most classes
            /// below. Assigning one never changes the other.
            /// </summary>
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Same four properties as CPostnet, but typed by enable2 and transmitCheckDigit2. Code
        /// copied from a Postnet setup must switch to these types, because CSymbology.enable values
        /// do not convert to enable2 implicitly.
        /// </summary>
        public class CPlanet
        {
            public CSymbology.enable2 Enable
            {
                set
                {
                }
            }
            public CSymbology.transmitCheckDigit2 TransmitCheckDigit
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Third copy of the Postnet shape, using enable3 and transmitCheckDigit3. The enum number
        /// rises with each class that needs an enable type, so enable3 is tied to CBpo only by this
        /// declaration.
        /// </summary>
        public class CBpo
        {
            public CSymbology.enable3 Enable
            {
                set
                {
                }
            }
            public CSymbology.transmitCheckDigit3 TransmitCheckDigit
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Has no TransmitCheckDigit property, so this group consists only of the enable4 switch
        /// and the two identifier strings.
        /// </summary>
        public class CCanadaPost
        {
            public CSymbology.enable4 Enable
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Same three-property shape as CCanadaPost, typed enable5. Setting a check-digit option
        /// here fails to compile because no such property exists.
        /// </summary>
        public class CAustralianPost
        {
            public CSymbology.enable5 Enable
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Brings back the check-digit option, typed transmitCheckDigit4. The transmitCheckDigit
        /// numbering skips the classes without one: Postnet is 1, Planet 2, Bpo 3 and this class 4,
        /// even though it is the sixth class.
        /// </summary>
        public class CJapanPost
        {
            public CSymbology.enable6 Enable
            {
                set
                {
                }
            }
            public CSymbology.transmitCheckDigit4 TransmitCheckDigit
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Only the enable7 switch and the two strings.
        /// </summary>
        public class CDutchPost
        {
            public CSymbology.enable7 Enable
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Declares CodeMark before UserDefinedSymbologyId, the reverse of the classes above. With
        /// empty set-only members, declaration order has no effect on behaviour.
        /// </summary>
        public class CSwedenPost
        {
            public CSymbology.enable8 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// The first class in this file with Length1 to Length3. Its LengthMode is typed enable10,
        /// not one of the lengthMode enums, so code shared with CCodabar or CCode93 must use a
        /// different enum here.
        /// </summary>
        public class CKOREANPOST
        {
            public CSymbology.enable9 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public CSymbology.enable10 LengthMode
            {
                set
                {
                }
            }
            /// <summary>
            /// Length1, Length2 and Length3 are plain ints with empty setters. No range or ordering
            /// among the three is checked; for example, Length1 = 50 with Length2 = -1 compiles and
            /// runs without error.
            /// </summary>
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Typed by enable11 with the two strings. Like CSwedenPost, it declares CodeMark first.
        /// </summary>
        public class CInfomail
        {
            public CSymbology.enable11 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Same shape as CInfomail, with enable12. Neither class has a check-digit property.
        /// </summary>
        public class CIntelligentMail
        {
            public CSymbology.enable12 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Besides enable13, this class has check-digit verification and transmission, start/stop
        /// transmission, a CLSI library option and two concatenation options, each with its own
        /// enum. VerifyCheckDigit (verifyCheckDigit) and TransmitCheckDigit (transmitCheckDigit5)
        /// are different types, so values cannot be swapped between them.
        /// </summary>
        public class CCodabar
        {
            public CSymbology.enable13 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public CSymbology.verifyCheckDigit VerifyCheckDigit
            {
                set
                {
                }
            }
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            /// <summary>
            /// LengthMode uses the unnumbered lengthMode enum and is declared after the three
            /// Length ints. The setters are independent, so assigning the lengths before or after
            /// the mode gives the same result.
            /// </summary>
            public CSymbology.lengthMode LengthMode
            {
                set
                {
                }
            }
            public CSymbology.transmitCheckDigit5 TransmitCheckDigit
            {
                set
                {
                }
            }
            public CSymbology.startStopTransmission StartStopTransmission
            {
                set
                {
                }
            }
            public CSymbology.clsiLibrarySystem ClsiLibrarySystem
            {
                set
                {
                }
            }
            /// <summary>
            /// Concatenation and ConcatenationMode are separate properties with the types
            /// concatenation and concatenationMode. Setting the mode does not switch concatenation
            /// in this code.
            /// </summary>
            public CSymbology.concatenation Concatenation
            {
                set
                {
                }
            }
            public CSymbology.concatenationMode ConcatenationMode
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// A length-only group: enable14, lengthMode2 and three Length ints, with no check-digit
        /// settings.
        /// </summary>
        public class CCode93
        {
            public CSymbology.enable14 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            public CSymbology.lengthMode2 LengthMode
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Where Codabar uses the base enum names, this class uses startStopTransmission2,
        /// verifyCheckDigit2 and transmitCheckDigit6. readingRange, readingTolerance and
        /// fullAsciiConversion first appear here without a suffix, and LengthMode takes
        /// lengthMode3.
        /// </summary>
        public class CCode39
        {
            public CSymbology.enable15 Enable
            {
                set
                {
                }
            }
            public CSymbology.fullAsciiConversion FullAsciiConversion
            {
                set
                {
                }
            }
            public CSymbology.startStopTransmission2 StartStopTransmission
            {
                set
                {
                }
            }
            public CSymbology.startCharacter StartCharacter
            {
                set
                {
                }
            }
            public CSymbology.verifyCheckDigit2 VerifyCheckDigit
            {
                set
                {
                }
            }
            public CSymbology.transmitCheckDigit6 TransmitCheckDigit
            {
                set
                {
                }
            }
            /// <summary>
            /// ReadingRange and ReadingTolerance take readingRange and readingTolerance. CCode128
            /// and CInterleaved2Of5 use the 2 and 3 versions of the same names.
            /// </summary>
            public CSymbology.readingRange ReadingRange
            {
                set
                {
                }
            }
            public CSymbology.unconventionalCode39 UnconventionalCode39
            {
                set
                {
                }
            }
            public CSymbology.readingTolerance ReadingTolerance
            {
                set
                {
                }
            }
            public CSymbology.lengthMode3 LengthMode
            {
                set
                {
                }
            }
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Covers three codes in one class: separate switches for Code 128, ISBT 128 and GS1-128,
        /// but code-mark and identifier strings only for Code 128 and GS1-128. Names carry the code
        /// prefix, so there is no plain Enable, CodeMark or UserDefinedSymbologyId member here.
        /// </summary>
        public class CCode128
        {
            public CSymbology.enableCode128 EnableCode128
            {
                set
                {
                }
            }
            public CSymbology.enableIsbt128 EnableIsbt128
            {
                set
                {
                }
            }
            public CSymbology.enableGs1With128 EnableGs1With128
            {
                set
                {
                }
            }
            public CSymbology.unconventionalGs1With128 UnconventionalGs1With128
            {
                set
                {
                }
            }
            public CSymbology.readingRange2 ReadingRange
            {
                set
                {
                }
            }
            public string Code128CodeMark
            {
                set
                {
                }
            }
            public string Gs1With128CodeMark
            {
                set
                {
                }
            }
            public CSymbology.checkDigitVerify CheckDigitVerify
            {
                set
                {
                }
            }
            public CSymbology.readingTolerance2 ReadingTolerance
            {
                set
                {
                }
            }
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            public CSymbology.lengthMode4 LengthMode
            {
                set
                {
                }
            }
            public CSymbology.gs1With128Identifier Gs1With128Identifier
            {
                set
                {
                }
            }
            /// <summary>
            /// Fnc1Conversion is a string rather than an enum, so any text, including null, is
            /// accepted, and the setter keeps nothing.
            /// </summary>
            public string Fnc1Conversion
            {
                set
                {
                }
            }
            /// <summary>
            /// Isbt128ConcatTrans and Isbt128Concatenation have separate types, and setting
            /// EnableIsbt128 has no effect on either.
            /// </summary>
            public CSymbology.isbt128ConcatTrans Isbt128ConcatTrans
            {
                set
                {
                }
            }
            public CSymbology.isbt128Concatenation Isbt128Concatenation
            {
                set
                {
                }
            }
            /// <summary>
            /// Typed gtinCompliant. CEanUpc.GtinCompliant uses gtinCompliant2, so one enum value
            /// cannot serve both.
            /// </summary>
            public CSymbology.gtinCompliant GtinCompliant
            {
                set
                {
                }
            }
            public string Code128UserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string Gs1With128UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Check-digit options here are named CheckDigitVerify (checkDigitVerify2) and
        /// CheckDigitTransmission (checkDigitTransmission), not the
        /// VerifyCheckDigit/TransmitCheckDigit pair used by Codabar and Code 39. Code that
        /// addresses properties by name must handle both spellings.
        /// </summary>
        public class CInterleaved2Of5
        {
            public CSymbology.enable16 Enable
            {
                set
                {
                }
            }
            public CSymbology.readingRange3 ReadingRange
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public CSymbology.checkDigitVerify2 CheckDigitVerify
            {
                set
                {
                }
            }
            public CSymbology.readingTolerance3 ReadingTolerance
            {
                set
                {
                }
            }
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            public CSymbology.lengthMode5 LengthMode
            {
                set
                {
                }
            }
            public CSymbology.checkDigitTransmission CheckDigitTransmission
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Has a StartStop property typed startStop, instead of the startStopTransmission types
        /// used by Codabar and Code 39. It also has the usual length settings with lengthMode6.
        /// </summary>
        public class CMatrix2Of5
        {
            public CSymbology.enable17 Enable
            {
                set
                {
                }
            }
            public CSymbology.startStop StartStop
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            public CSymbology.lengthMode6 LengthMode
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Check-digit verification uses checkDigitVerification and transmission uses
        /// checkDigitTrans2. No property in this file is typed by an unnumbered checkDigitTrans.
        /// </summary>
        public class CMsi
        {
            public CSymbology.enable18 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public CSymbology.checkDigitVerification CheckDigitVerification
            {
                set
                {
                }
            }
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            public CSymbology.lengthMode7 LengthMode
            {
                set
                {
                }
            }
            public CSymbology.checkDigitTrans2 CheckDigitTrans
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Adds UnconventionalStop (unconventionalStop) to the length settings. Its only
        /// check-digit property is CheckDigitTrans, typed checkDigitTrans3; there is no
        /// verification option.
        /// </summary>
        public class CPlessey
        {
            public CSymbology.enable19 Enable
            {
                set
                {
                }
            }
            public CSymbology.unconventionalStop UnconventionalStop
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            public CSymbology.lengthMode8 LengthMode
            {
                set
                {
                }
            }
            public CSymbology.checkDigitTrans3 CheckDigitTrans
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Combines verification (checkDigitVerification2), transmission (checkDigitTrans4), the
        /// length settings and a Format property typed format. CTelepen's Format uses format2
        /// instead.
        /// </summary>
        public class CStandard2Of5
        {
            public CSymbology.enable20 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public CSymbology.checkDigitVerification2 CheckDigitVerification
            {
                set
                {
                }
            }
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            public CSymbology.lengthMode9 LengthMode
            {
                set
                {
                }
            }
            public CSymbology.checkDigitTrans4 CheckDigitTrans
            {
                set
                {
                }
            }
            public CSymbology.format Format
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Length settings with lengthMode10 and a Format typed format2, but no check-digit
        /// properties.
        /// </summary>
        public class CTelepen
        {
            public CSymbology.enable21 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            public CSymbology.lengthMode10 LengthMode
            {
                set
                {
                }
            }
            public CSymbology.format2 Format
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Same layout as CMsi, using checkDigitVerification3, checkDigitTrans5 and lengthMode11.
        /// </summary>
        public class CCode11
        {
            public CSymbology.enable22 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public CSymbology.checkDigitVerification3 CheckDigitVerification
            {
                set
                {
                }
            }
            public int Length1
            {
                set
                {
                }
            }
            public int Length2
            {
                set
                {
                }
            }
            public int Length3
            {
                set
                {
                }
            }
            public CSymbology.lengthMode11 LengthMode
            {
                set
                {
                }
            }
            public CSymbology.checkDigitTrans5 CheckDigitTrans
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Holds four symbologies in one class. Each of UPC-A, UPC-E, EAN-8 and EAN-13 has its own
        /// enable switch, code mark, identifier and check-digit transmission, while the add-on and
        /// conversion options belong to the class as a whole. EnableUpce1 is a switch separate from
        /// EnableUpce, with its own type.
        /// </summary>
        public class CEanUpc
        {
            public CSymbology.enableUpca EnableUpca
            {
                set
                {
                }
            }
            public CSymbology.enableUpce EnableUpce
            {
                set
                {
                }
            }
            public CSymbology.enableEan8 EnableEan8
            {
                set
                {
                }
            }
            public CSymbology.enableEan13 EnableEan13
            {
                set
                {
                }
            }
            public CSymbology.isbnConversionForEan13 IsbnConversionForEan13
            {
                set
                {
                }
            }
            public CSymbology.addOn2DigitsActive AddOn2DigitsActive
            {
                set
                {
                }
            }
            public CSymbology.addOn5DigitsActive AddOn5DigitsActive
            {
                set
                {
                }
            }
            /// <summary>
            /// AddOnSecurity is the only int in this class. Any value, including 0 or a negative
            /// number, passes the empty setter unchecked.
            /// </summary>
            public int AddOnSecurity
            {
                set
                {
                }
            }
            public string UpcaCodeMark
            {
                set
                {
                }
            }
            public string UpceCodeMark
            {
                set
                {
                }
            }
            public string Ean8CodeMark
            {
                set
                {
                }
            }
            public string Ean13CodeMark
            {
                set
                {
                }
            }
            public CSymbology.enableUpce1 EnableUpce1
            {
                set
                {
                }
            }
            public CSymbology.upcaCheckDigitTrans UpcaCheckDigitTrans
            {
                set
                {
                }
            }
            public CSymbology.upceCheckDigitTrans UpceCheckDigitTrans
            {
                set
                {
                }
            }
            public CSymbology.ean8CheckDigitTrans Ean8CheckDigitTrans
            {
                set
                {
                }
            }
            public CSymbology.ean13CheckDigitTrans Ean13CheckDigitTrans
            {
                set
                {
                }
            }
            /// <summary>
            /// Number-system and transmit-as options exist for UPC-A and UPC-E. EAN-8 has only
            /// Ean8TransAsEan13, and EAN-13 has neither kind.
            /// </summary>
            public CSymbology.upcaNumberSystemTrans UpcaNumberSystemTrans
            {
                set
                {
                }
            }
            public CSymbology.upceNumberSystemTrans UpceNumberSystemTrans
            {
                set
                {
                }
            }
            public CSymbology.upcaTransAsEan13 UpcaTransAsEan13
            {
                set
                {
                }
            }
            public CSymbology.upceTransAsUpca UpceTransAsUpca
            {
                set
                {
                }
            }
            public CSymbology.ean8TransAsEan13 Ean8TransAsEan13
            {
                set
                {
                }
            }
            /// <summary>
            /// upcEanAddOnDigits is a separate enum from addOn2DigitsActive and addOn5DigitsActive.
            /// Setting one of the three has no effect on the others in this code.
            /// </summary>
            public CSymbology.upcEanAddOnDigits UpcEanAddOnDigits
            {
                set
                {
                }
            }
            public CSymbology.gtinCompliant2 GtinCompliant
            {
                set
                {
                }
            }
            /// <summary>
            /// ISBN, ISMN and ISSN conversion are three independent EAN-13 properties, each with
            /// its own enum type.
            /// </summary>
            public CSymbology.ismnConversionForEan13 IsmnConversionForEan13
            {
                set
                {
                }
            }
            public CSymbology.issnConversionForEan13 IssnConversionForEan13
            {
                set
                {
                }
            }
            public string UpcaUserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string UpceUserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string Ean8UserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string Ean13UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Code128Emulation is typed code128Emulation and is unrelated to CAztec's
        /// Gs1With128Emulation, which uses a different enum.
        /// </summary>
        public class CMicroPdf417
        {
            public CSymbology.enableMicroPdf417 EnableMicroPdf417
            {
                set
                {
                }
            }
            public CSymbology.code128Emulation Code128Emulation
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Seven properties are per-field transmit options: control header, file name, segment
        /// count, time stamp, sender, addressee and checksum, each an independent enum. The
        /// checksum member is spelled ChecksumTranmitted, with type checksumTranmitted, and must be
        /// referenced with that spelling.
        /// </summary>
        public class CPdf417
        {
            public CSymbology.enablePdf417 EnablePdf417
            {
                set
                {
                }
            }
            public CSymbology.macroPdfBuffered MacroPdfBuffered
            {
                set
                {
                }
            }
            public CSymbology.pdfWithDataLengthId0 PdfWithDataLengthId0
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public CSymbology.controlHeaderTransmission ControlHeaderTransmission
            {
                set
                {
                }
            }
            public CSymbology.optionalFieldsFileNameXmit OptionalFieldsFileNameXmit
            {
                set
                {
                }
            }
            public CSymbology.segmentCountTransmitted SegmentCountTransmitted
            {
                set
                {
                }
            }
            public CSymbology.timeStampTransmitted TimeStampTransmitted
            {
                set
                {
                }
            }
            public CSymbology.senderTransmitted SenderTransmitted
            {
                set
                {
                }
            }
            public CSymbology.addresseeTransmitted AddresseeTransmitted
            {
                set
                {
                }
            }
            public CSymbology.checksumTranmitted ChecksumTranmitted
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// A minimal group: enable23 and the two strings.
        /// </summary>
        public class CCodablockA
        {
            public CSymbology.enable23 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Same shape as CCodablockA but typed enable24, so the two classes cannot share an enable
        /// value.
        /// </summary>
        public class CCodablockF
        {
            public CSymbology.enable24 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// EciSecurity is an int with no range check here. LinearOnlyXmitMode uses
        /// linearOnlyXmitMode, while the property of the same name in CGs1Composite uses
        /// linearOnlyXmitMode2.
        /// </summary>
        public class CTlc39
        {
            public CSymbology.enable25 Enable
            {
                set
                {
                }
            }
            public CSymbology.linearOnlyXmitMode LinearOnlyXmitMode
            {
                set
                {
                }
            }
            public int EciSecurity
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// The three GS1 DataBar classes share one shape, typed enable26, enable27 and enable28 in
        /// order.
        /// </summary>
        public class CGs1DataBarOmniDirectional
        {
            public CSymbology.enable26 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// The limited variant, typed enable27.
        /// </summary>
        public class CGs1DataBarLimited
        {
            public CSymbology.enable27 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// The expanded variant, typed enable28.
        /// </summary>
        public class CGs1DataBarExpanded
        {
            public CSymbology.enable28 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Mode0 is the only option besides the switch and the strings, and its enum mode0 is used
        /// nowhere else.
        /// </summary>
        public class CMaxicode
        {
            public CSymbology.enable29 Enable
            {
                set
                {
                }
            }
            public CSymbology.mode0 Mode0
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// The structured-append, runes and GS1-128 emulation settings each have their own enum.
        /// None of the setters checks Enable, so the order of assignment among them does not
        /// matter.
        /// </summary>
        public class CAztec
        {
            public CSymbology.enable30 Enable
            {
                set
                {
                }
            }
            public CSymbology.structuredAppendMode StructuredAppendMode
            {
                set
                {
                }
            }
            public CSymbology.runes Runes
            {
                set
                {
                }
            }
            public CSymbology.gs1With128Emulation Gs1With128Emulation
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// MirroredLabels, typed mirroredLabels, is the only extra option.
        /// </summary>
        public class CDatamatrix
        {
            public CSymbology.enable31 Enable
            {
                set
                {
                }
            }
            public CSymbology.mirroredLabels MirroredLabels
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// The property is named UnconventionalQRCode but typed unconventionalQrdcode, and both
        /// spellings must be used exactly as declared.
        /// </summary>
        public class CQrCode
        {
            public CSymbology.enable32 Enable
            {
                set
                {
                }
            }
            public CSymbology.reverseVideo ReverseVideo
            {
                set
                {
                }
            }
            public CSymbology.unconventionalQrdcode UnconventionalQRCode
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Splits the composite settings into AB and C variants, with separate switches, code marks
        /// and identifiers prefixed Ab and C. CCodeMark and CUserDefinedSymbologyId belong to the C
        /// variant, not to some class named C.
        /// </summary>
        public class CGs1Composite
        {
            public CSymbology.enableGs1CompositeAb EnableGs1CompositeAb
            {
                set
                {
                }
            }
            public CSymbology.enableGs1CompositeC EnableGs1CompositeC
            {
                set
                {
                }
            }
            public CSymbology.linearOnlyXmitMode2 LinearOnlyXmitMode
            {
                set
                {
                }
            }
            public string AbCodeMark
            {
                set
                {
                }
            }
            public string CCodeMark
            {
                set
                {
                }
            }
            public CSymbology.eanUpcCompMsgDecode EanUpcCompMsgDecode
            {
                set
                {
                }
            }
            public string AbUserDefinedSymbologyId
            {
                set
                {
                }
            }
            public string CUserDefinedSymbologyId
            {
                set
                {
                }
            }
            public CSymbology.unconventionalGs1Composite UnconventionalGs1Composite
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// The last symbology group, typed by the highest enable number, enable33.
        /// </summary>
        public class CHanXin
        {
            public CSymbology.enable33 Enable
            {
                set
                {
                }
            }
            public string CodeMark
            {
                set
                {
                }
            }
            public string UserDefinedSymbologyId
            {
                set
                {
                }
            }
        }
        /// <summary>
        /// Empty body, so it neither walks the nested groups nor sets any Enable property. Repeated
        /// calls behave the same as one call.
        /// </summary>
        public void DisableAll()
        {
        }
        /// <summary>
        /// Also empty, so it restores nothing; no setter in this class keeps its input, so there is
        /// no stored value to restore.
        /// </summary>
        public void ResetFactoryDefault()
        {
        }
    }
}
