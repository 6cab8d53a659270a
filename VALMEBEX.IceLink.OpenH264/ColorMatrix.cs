namespace VALMEBEX.IceLink.OpenH264
{

    /// <summary>
    /// Table E-5: Matrix coefficients.
    /// </summary>
    public sealed class ColorMatrix {

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public char Value { get; private set; }
        /// <summary>
        /// Both constructors are private, so the static members below are the only instances and
        /// can be compared by reference. This one leaves Value at char zero, the same code as Gbr.
        /// </summary>
        private ColorMatrix() {
        }
        private ColorMatrix(int value) {
            // Value is a char, so the int is cast. Each entry stores a small code from 0 to 11.
            Value = (char)value;
        }

        private static readonly ColorMatrix _Gbr = new ColorMatrix(0);
        /// <summary>
        /// Gbr.
        /// </summary>
        /// <value>The gbr.</value>
        public static ColorMatrix Gbr {
            get { return _Gbr; }
        }

        private static readonly ColorMatrix _BT709 = new ColorMatrix(1);
        /// <summary>
        /// BT709.
        /// </summary>
        /// <value>The bt709.</value>
        public static ColorMatrix BT709 {
            get { return _BT709; }
        }

        private static readonly ColorMatrix _Undefined = new ColorMatrix(2);
        /// <summary>
        /// Undefined.
        /// </summary>
        /// <value>The undefined.</value>
        public static ColorMatrix Undefined {
            get { return _Undefined; }
        }

        /// <summary>
        /// Kept so the codes stay contiguous, even though the summary marks it as forbidden.
        /// </summary>
        private static readonly ColorMatrix _Reserved3 = new ColorMatrix(3);
        /// <summary>
        /// Reserved space 3; forbidden.
        /// </summary>
        /// <value>The reserved3.</value>
        public static ColorMatrix Reserved3 {
            get { return _Reserved3; }
        }

        private static readonly ColorMatrix _FCC = new ColorMatrix(4);
        /// <summary>
        /// FCC.
        /// </summary>
        /// <value>The fc.</value>
        public static ColorMatrix FCC {
            get { return _FCC; }
        }

        private static readonly ColorMatrix _BT470BG = new ColorMatrix(5);
        /// <summary>
        /// BT470BG.
        /// </summary>
        /// <value>The bt470 bg.</value>
        public static ColorMatrix BT470BG {
            get { return _BT470BG; }
        }

        private static readonly ColorMatrix _Smpte170M = new ColorMatrix(6);
        /// <summary>
        /// SMPTE170M.
        /// </summary>
        /// <value>The smpte170 m.</value>
        public static ColorMatrix Smpte170M {
            get { return _Smpte170M; }
        }

        private static readonly ColorMatrix _Smpte240M = new ColorMatrix(7);
        /// <summary>
        /// SMPTE240M.
        /// </summary>
        /// <value>The smpte240 m.</value>
        public static ColorMatrix Smpte240M {
            get { return _Smpte240M; }
        }

        private static readonly ColorMatrix _YCGCO = new ColorMatrix(8);
        /// <summary>
        /// YCgCo.
        /// </summary>
        /// <value>The yc g co.</value>
        public static ColorMatrix YCGCO {
            get { return _YCGCO; }
        }

        private static readonly ColorMatrix _BT2020NC = new ColorMatrix(9);
        /// <summary>
        /// BT2020 non-constant luminance.
        /// </summary>
        /// <value>The bt2020 nc.</value>
        public static ColorMatrix BT2020NC {
            get { return _BT2020NC; }
        }

        private static readonly ColorMatrix _BT2020C = new ColorMatrix(10);
        /// <summary>
        /// BT2020 constant luminance.
        /// </summary>
        /// <value>The bt2020 c.</value>
        public static ColorMatrix BT2020C {
            get { return _BT2020C; }
        }

        /// <summary>
        /// 11 is one past the last code, which equals the count of entries 0 through 10.
        /// </summary>
        private static readonly ColorMatrix _NumEnum = new ColorMatrix(11);
        /// <summary>
        /// Gets the numeric enumerated.
        /// </summary>
        /// <value>The numeric enumerated.</value>
        public static ColorMatrix NumEnum {
            get { return _NumEnum; }
        }

    }

}
