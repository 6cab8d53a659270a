namespace VALMEBEX.IceLink.OpenH264
{

    /// <summary>
    /// Table E-3: Colour primaries.
    /// </summary>
    public sealed class ColorPrimaries
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public char Value { get; private set; }
        /// <summary>
        /// Both constructors are private, so the static members below are the only instances and
        /// compare by reference. This one leaves Value at char zero, the same code as Reserved0.
        /// </summary>
        private ColorPrimaries()
        {
        }

        private ColorPrimaries(int value)
        {
            // Value is a char, so the int is cast. The codes run from 0 to 10.
            Value = (char)value;
        }

        private static readonly ColorPrimaries _Reserved0 = new ColorPrimaries(0);
        /// <summary>
        /// Reserved space 0.
        /// </summary>
        /// <value>The reserved0.</value>
        public static ColorPrimaries Reserved0
        {
            get { return _Reserved0; }
        }

        private static readonly ColorPrimaries _BT709 = new ColorPrimaries(1);
        /// <summary>
        /// BT709.
        /// </summary>
        /// <value>The bt709.</value>
        public static ColorPrimaries BT709
        {
            get { return _BT709; }
        }

        private static readonly ColorPrimaries _Undefined = new ColorPrimaries(2);
        /// <summary>
        /// Undefined.
        /// </summary>
        /// <value>The undefined.</value>
        public static ColorPrimaries Undefined
        {
            get { return _Undefined; }
        }

        /// <summary>
        /// Kept so the codes stay contiguous, even though the summary marks it as forbidden.
        /// </summary>
        private static readonly ColorPrimaries _Reserved3 = new ColorPrimaries(3);
        /// <summary>
        /// Reserved space 3; forbidden.
        /// </summary>
        /// <value>The reserved3.</value>
        public static ColorPrimaries Reserved3
        {
            get { return _Reserved3; }
        }

        private static readonly ColorPrimaries _BT470M = new ColorPrimaries(4);
        /// <summary>
        /// BT470M.
        /// </summary>
        /// <value>The bt470 m.</value>
        public static ColorPrimaries BT470M
        {
            get { return _BT470M; }
        }

        private static readonly ColorPrimaries _BT470BG = new ColorPrimaries(5);
        /// <summary>
        /// BT470BG.
        /// </summary>
        /// <value>The bt470 bg.</value>
        public static ColorPrimaries BT470BG
        {
            get { return _BT470BG; }
        }

        private static readonly ColorPrimaries _Smpte170M = new ColorPrimaries(6);
        /// <summary>
        /// SMPTE170M.
        /// </summary>
        /// <value>The smpte170 m.</value>
        public static ColorPrimaries Smpte170M
        {
            get { return _Smpte170M; }
        }

        private static readonly ColorPrimaries _Smpte240M = new ColorPrimaries(7);
        /// <summary>
        /// SMPTE240M.
        /// </summary>
        /// <value>The smpte240 m.</value>
        public static ColorPrimaries Smpte240M
        {
            get { return _Smpte240M; }
        }

        private static readonly ColorPrimaries _Film = new ColorPrimaries(8);
        /// <summary>
        /// Film.
        /// </summary>
        /// <value>The film.</value>
        public static ColorPrimaries Film
        {
            get { return _Film; }
        }

        private static readonly ColorPrimaries _BT2020 = new ColorPrimaries(9);
        /// <summary>
        /// BT2020.
        /// </summary>
        /// <value>The bt2020.</value>
        public static ColorPrimaries BT2020
        {
            get { return _BT2020; }
        }

        /// <summary>
        /// 10 is one past the last code, which equals the count of entries 0 through 9.
        /// </summary>
        private static readonly ColorPrimaries _NumEnum = new ColorPrimaries(10);
        /// <summary>
        /// Gets the numeric enumerated.
        /// </summary>
        /// <value>The numeric enumerated.</value>
        public static ColorPrimaries NumEnum
        {
            get { return _NumEnum; }
        }
    }

}
