namespace VALMEBEX.IceLink.OpenH264
{
	/// <summary>
	/// Specifies the error concealment method.
	/// </summary>
	public sealed class ErrorConcealmentMethod {

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public int Value { get; private set; }
		/// <summary>
		/// Private constructors mean only the static instances exist, so they compare by reference.
		/// This one leaves Value at 0, the same code as Disable.
		/// </summary>
		private ErrorConcealmentMethod() {
		}
		private ErrorConcealmentMethod(int value) {
			// Written to the decoder's native EcActiveIdc field by DecoderConfig.EcActive.
			Value = value;
		}

		/// <summary>
		/// A new DecoderConfig starts with this one.
		/// </summary>
		private static readonly ErrorConcealmentMethod _Disable = new ErrorConcealmentMethod(0);
		/// <summary>
		/// Disable.
		/// </summary>
		/// <value>The disable.</value>
		public static ErrorConcealmentMethod Disable {
			get { return _Disable; }
		}

		private static readonly ErrorConcealmentMethod _FrameCopy = new ErrorConcealmentMethod(1);
		/// <summary>
		/// Frame copy.
		/// </summary>
		/// <value>The frame copy.</value>
		public static ErrorConcealmentMethod FrameCopy {
			get { return _FrameCopy; }
		}

		private static readonly ErrorConcealmentMethod _SliceCopy = new ErrorConcealmentMethod(2);
		/// <summary>
		/// Slice copy.
		/// </summary>
		/// <value>The slice copy.</value>
		public static ErrorConcealmentMethod SliceCopy {
			get { return _SliceCopy; }
		}

		private static readonly ErrorConcealmentMethod _FrameCopyCrossIdr = new ErrorConcealmentMethod(3);
		/// <summary>
		/// Frame copy crossing IDR.
		/// </summary>
		/// <value>The frame copy cross idr.</value>
		public static ErrorConcealmentMethod FrameCopyCrossIdr {
			get { return _FrameCopyCrossIdr; }
		}

		private static readonly ErrorConcealmentMethod _SliceCopyCrossIdr = new ErrorConcealmentMethod(4);
		/// <summary>
		/// Slice copy crossing IDR.
		/// </summary>
		/// <value>The slice copy cross idr.</value>
		public static ErrorConcealmentMethod SliceCopyCrossIdr {
			get { return _SliceCopyCrossIdr; }
		}

		private static readonly ErrorConcealmentMethod _SliceCopyCrossIdrFreezeResChange = new ErrorConcealmentMethod(5);
		/// <summary>
		/// Slice copy crossing IDR with freeze on resolution change.
		/// </summary>
		/// <value>The slice copy cross idr freeze resolution change.</value>
		public static ErrorConcealmentMethod SliceCopyCrossIdrFreezeResChange {
			get { return _SliceCopyCrossIdrFreezeResChange; }
		}

		private static readonly ErrorConcealmentMethod _SliceMvCopyCrossIdr = new ErrorConcealmentMethod(6);
		/// <summary>
		/// Slice MV copy crossing IDR.
		/// </summary>
		/// <value>The slice mv copy cross idr.</value>
		public static ErrorConcealmentMethod SliceMvCopyCrossIdr {
			get { return _SliceMvCopyCrossIdr; }
		}

		/// <summary>
		/// Codes run contiguously from 0 to 7.
		/// </summary>
		private static readonly ErrorConcealmentMethod _SliceMvCopyCrossIdrFreezeResChange = new ErrorConcealmentMethod(7);
		/// <summary>
		/// Slice MV copy crossing IDR with freeze on resolution change.
		/// </summary>
		/// <value>The slice mv copy cross idr freeze resolution change.</value>
		public static ErrorConcealmentMethod SliceMvCopyCrossIdrFreezeResChange {
			get { return _SliceMvCopyCrossIdrFreezeResChange; }
		}

	}
}
