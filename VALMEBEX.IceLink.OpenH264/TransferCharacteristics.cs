namespace VALMEBEX.IceLink.OpenH264
{

    /// <summary>
    /// Table E-4: Transfer characteristics.
    /// </summary>
    public sealed class TransferCharacteristics
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public char Value { get; private set; }
        /// <summary>
        /// Both constructors are private, so these static members are the only instances and
        /// compare by reference. This one leaves Value at char zero, the same code as Reserved0.
        /// </summary>
        private TransferCharacteristics()
        {
        }

        private TransferCharacteristics(int value)
        {
            // Value is a char, so the int is cast. The codes run from 0 to 16.
            Value = (char)value;
        }

        /// <summary>
        /// Reserved codes 0 and 3 have entries so that the numbering stays contiguous.
        /// </summary>
        private static readonly TransferCharacteristics _Reserved0 = new TransferCharacteristics(0);
        /// <summary>
        /// Reserved space 0.
        /// </summary>
        /// <value>The reserved0.</value>
        public static TransferCharacteristics Reserved0
        {
            get { return _Reserved0; }
        }

        private static readonly TransferCharacteristics _BT709 = new TransferCharacteristics(1);
        /// <summary>
        /// BT709.
        /// </summary>
        /// <value>The bt709.</value>
        public static TransferCharacteristics BT709
        {
            get { return _BT709; }
        }

        private static readonly TransferCharacteristics _Undefined = new TransferCharacteristics(2);
        /// <summary>
        /// Undefined.
        /// </summary>
        /// <value>The undefined.</value>
        public static TransferCharacteristics Undefined
        {
            get { return _Undefined; }
        }

        private static readonly TransferCharacteristics _Reserved3 = new TransferCharacteristics(3);
        /// <summary>
        /// Reserved space 3.
        /// </summary>
        /// <value>The reserved3.</value>
        public static TransferCharacteristics Reserved3
        {
            get { return _Reserved3; }
        }

        private static readonly TransferCharacteristics _BT470M = new TransferCharacteristics(4);
        /// <summary>
        /// BT470M.
        /// </summary>
        /// <value>The bt470 m.</value>
        public static TransferCharacteristics BT470M
        {
            get { return _BT470M; }
        }

        private static readonly TransferCharacteristics _BT470BG = new TransferCharacteristics(5);
        /// <summary>
        /// BT470BG.
        /// </summary>
        /// <value>The bt470 bg.</value>
        public static TransferCharacteristics BT470BG
        {
            get { return _BT470BG; }
        }

        private static readonly TransferCharacteristics _Smpte170M = new TransferCharacteristics(6);
        /// <summary>
        /// SMPTE170M.
        /// </summary>
        /// <value>The smpte170 m.</value>
        public static TransferCharacteristics Smpte170M
        {
            get { return _Smpte170M; }
        }

        private static readonly TransferCharacteristics _Smpte240M = new TransferCharacteristics(7);
        /// <summary>
        /// SMPTE240.
        /// </summary>
        /// <value>The smpte240 m.</value>
        public static TransferCharacteristics Smpte240M
        {
            get { return _Smpte240M; }
        }

        private static readonly TransferCharacteristics _Linear = new TransferCharacteristics(8);
        /// <summary>
        /// Linear.
        /// </summary>
        /// <value>The linear.</value>
        public static TransferCharacteristics Linear
        {
            get { return _Linear; }
        }

        private static readonly TransferCharacteristics _Log100 = new TransferCharacteristics(9);
        /// <summary>
        /// Log100.
        /// </summary>
        /// <value>The log100.</value>
        public static TransferCharacteristics Log100
        {
            get { return _Log100; }
        }

        private static readonly TransferCharacteristics _Log316 = new TransferCharacteristics(10);
        /// <summary>
        /// Log316.
        /// </summary>
        /// <value>The log316.</value>
        public static TransferCharacteristics Log316
        {
            get { return _Log316; }
        }

        /// <summary>
        /// Shares the summary "Iec61966" with the entry at code 13. Only the code and the member
        /// name tell them apart.
        /// </summary>
        private static readonly TransferCharacteristics _Iec61966_2_4 = new TransferCharacteristics(11);
        /// <summary>
        /// Iec61966.
        /// </summary>
        /// <value>The iec61966_2_4.</value>
        public static TransferCharacteristics Iec61966_2_4
        {
            get { return _Iec61966_2_4; }
        }

        private static readonly TransferCharacteristics _BT1361E = new TransferCharacteristics(12);
        /// <summary>
        /// BT1361E.
        /// </summary>
        /// <value>The bt1361 e.</value>
        public static TransferCharacteristics BT1361E
        {
            get { return _BT1361E; }
        }

        private static readonly TransferCharacteristics _Iec61966_2_1 = new TransferCharacteristics(13);
        /// <summary>
        /// Iec61966.
        /// </summary>
        /// <value>The iec61966_2_1.</value>
        public static TransferCharacteristics Iec61966_2_1
        {
            get { return _Iec61966_2_1; }
        }

        private static readonly TransferCharacteristics _BT2020_10 = new TransferCharacteristics(14);
        /// <summary>
        /// BT2020-10.
        /// </summary>
        /// <value>The bt2020_10.</value>
        public static TransferCharacteristics BT2020_10
        {
            get { return _BT2020_10; }
        }

        private static readonly TransferCharacteristics _BT2020_12 = new TransferCharacteristics(15);
        /// <summary>
        /// BT2020-12.
        /// </summary>
        /// <value>The bt2020_12.</value>
        public static TransferCharacteristics BT2020_12
        {
            get { return _BT2020_12; }
        }

        /// <summary>
        /// 16 is one past the last code, which equals the count of entries 0 through 15.
        /// </summary>
        private static readonly TransferCharacteristics _NumEnum = new TransferCharacteristics(16);
        /// <summary>
        /// Gets the numeric enumerated.
        /// </summary>
        /// <value>The numeric enumerated.</value>
        public static TransferCharacteristics NumEnum
        {
            get { return _NumEnum; }
        }
    }

}
