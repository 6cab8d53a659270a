namespace VALMEBEX.IceLink.OpenH264
{
	/// <summary>
	/// Specifies the SPS/PPS ID strategy.
	/// </summary>
	public sealed class ParameterSetStrategy {

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public int Value { get; private set; }
		/// <summary>
		/// Private constructors keep the set closed. Value goes into the encoder's native
		/// ParameterStrategy field.
		/// </summary>
		private ParameterSetStrategy() {
		}
		private ParameterSetStrategy(int value) {
			Value = value;
		}

		/// <summary>
		/// EncoderConfig's default.
		/// </summary>
		private static readonly ParameterSetStrategy _ConstantId = new ParameterSetStrategy(0);
		/// <summary>
		/// Constant SPS/PPS ID; forces SPS/PPS rewriting upon instant decoder refresh (IDR).
		/// </summary>
		/// <value>The constant id.</value>
		public static ParameterSetStrategy ConstantId {
			get { return _ConstantId; }
		}

		private static readonly ParameterSetStrategy _IncreasingId = new ParameterSetStrategy(1);
		/// <summary>
		/// SPS/PPS ID updates on every IDR.
		/// </summary>
		/// <value>The increasing id.</value>
		public static ParameterSetStrategy IncreasingId {
			get { return _IncreasingId; }
		}

		private static readonly ParameterSetStrategy _SpsListing = new ParameterSetStrategy(2);
		/// <summary>
		/// Multiple SPSs listed in One SPS NAL.
		/// This mode only works for simulcast schemes with high-level (SPS prefix) support.
		/// </summary>
		/// <value>The sps listing.</value>
		public static ParameterSetStrategy SpsListing {
			get { return _SpsListing; }
		}

		private static readonly ParameterSetStrategy _SpsListingAndPpsIncreasing = new ParameterSetStrategy(3);
		/// <summary>
		/// Two SPSs listed in One SPS NAL, another PPS ID updates on every IDR.
		/// This mode only works for simulcast schemes, with high-level (SPS prefix) support.
		/// </summary>
		/// <value>The sps listing and pps increasing.</value>
		public static ParameterSetStrategy SpsListingAndPpsIncreasing {
			get { return _SpsListingAndPpsIncreasing; }
		}

		/// <summary>
		/// The code is 6, not 4. Codes 4 and 5 have no entry here, and the number is passed on as
		/// it is.
		/// </summary>
		private static readonly ParameterSetStrategy _SpsPpsListing = new ParameterSetStrategy(6);
		/// <summary>
		/// SPS and PPS listed at the first IDR.
		/// </summary>
		/// <value>The sps pps listing.</value>
		public static ParameterSetStrategy SpsPpsListing {
			get { return _SpsPpsListing; }
		}
	}

}
