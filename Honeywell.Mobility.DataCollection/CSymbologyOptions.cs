/*
 * Holds scan-output options for a designer component: a symbology-identifier choice, preamble and
 * postamble strings, and a nested multicode group containing eight barcode slot classes. Every
 * property is set-only with an empty setter, so nothing assigned is kept or checked, and no order
 * of assignment matters.
 */
using System.ComponentModel;
namespace Honeywell.Mobility.DataCollection
{
    public partial class CSymbologyOptions : Component
    {
        /// <summary>
        /// CMulticode is a plain nested class, not a Component. Its slot classes are nested inside
        /// it, so their full names are CSymbologyOptions.CMulticode.CBarcode1 through CBarcode8.
        /// </summary>
        public class CMulticode
        {
            /// <summary>
            /// CBarcode1 through CBarcode8 have identical members, and all of them type Symbology
            /// as the same CSymbologyOptions.symbology enum, unlike CSymbology where no enum is
            /// shared. They are still distinct classes, so an instance of one cannot be assigned to
            /// a variable of another.
            /// </summary>
            public class CBarcode1
            {
                public CSymbologyOptions.symbology Symbology
                {
                    set
                    {
                    }
                }
                /// <summary>
                /// Length is an int and Mask a string, and neither is validated; for example,
                /// Length = 0 with Mask = null is accepted.
                /// </summary>
                public int Length
                {
                    set
                    {
                    }
                }
                public string Mask
                {
                    set
                    {
                    }
                }
            }

            public class CBarcode2
            {
                public CSymbologyOptions.symbology Symbology
                {
                    set
                    {
                    }
                }
                public int Length
                {
                    set
                    {
                    }
                }
                public string Mask
                {
                    set
                    {
                    }
                }
            }

            public class CBarcode3
            {
                public CSymbologyOptions.symbology Symbology
                {
                    set
                    {
                    }
                }
                public int Length
                {
                    set
                    {
                    }
                }
                public string Mask
                {
                    set
                    {
                    }
                }
            }

            public class CBarcode4
            {
                public CSymbologyOptions.symbology Symbology
                {
                    set
                    {
                    }
                }
                public int Length
                {
                    set
                    {
                    }
                }
                public string Mask
                {
                    set
                    {
                    }
                }
            }

            public class CBarcode5
            {
                public CSymbologyOptions.symbology Symbology
                {
                    set
                    {
                    }
                }
                public int Length
                {
                    set
                    {
                    }
                }
                public string Mask
                {
                    set
                    {
                    }
                }
            }

            public class CBarcode6
            {
                public CSymbologyOptions.symbology Symbology
                {
                    set
                    {
                    }
                }
                public int Length
                {
                    set
                    {
                    }
                }
                public string Mask
                {
                    set
                    {
                    }
                }
            }

            public class CBarcode7
            {
                public CSymbologyOptions.symbology Symbology
                {
                    set
                    {
                    }
                }
                public int Length
                {
                    set
                    {
                    }
                }
                public string Mask
                {
                    set
                    {
                    }
                }
            }

            public class CBarcode8
            {
                public CSymbologyOptions.symbology Symbology
                {
                    set
                    {
                    }
                }
                public int Length
                {
                    set
                    {
                    }
                }
                public string Mask
                {
                    set
                    {
                    }
                }
            }
            public CSymbologyOptions.enableMulticode EnableMulticode
            {
                set
                {
                }
            }
            /// <summary>
            /// NumberOfBarcodes is an int with an empty setter. Nothing here ties it to the eight
            /// slot classes, so values such as 0 or 12 are accepted alike.
            /// </summary>
            public int NumberOfBarcodes
            {
                set
                {
                }
            }
            public CSymbologyOptions.incompleteTransmission IncompleteTransmission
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
            /// <summary>
            /// IncompleteTransmissionTimeout is a bare int. No unit or range appears in this code,
            /// and the setter keeps nothing.
            /// </summary>
            public int IncompleteTransmissionTimeout
            {
                set
                {
                }
            }
            /// <summary>
            /// CompleteMulticode, IncompleteMulticode and BarcodeSeparator are free-form strings,
            /// and each accepts null.
            /// </summary>
            public string CompleteMulticode
            {
                set
                {
                }
            }
            public string IncompleteMulticode
            {
                set
                {
                }
            }
            public string BarcodeSeparator
            {
                set
                {
                }
            }
        }

        /// <summary>
        /// Declared on the outer class rather than inside CMulticode, and the only enum property at
        /// that level.
        /// </summary>
        public CSymbologyOptions.symbologyIdentifier SymbologyIdentifier
        {
            set
            {
            }
        }

        /// <summary>
        /// Preamble and Postamble are independent strings; setting one never alters the other.
        /// </summary>
        public string Preamble
        {
            set
            {
            }
        }

        public string Postamble
        {
            set
            {
            }
        }
    }
}
