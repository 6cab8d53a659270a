namespace Melvidex.Mobile.Models.User
{
	/// <summary>
	/// Holds the result from calling TryHydrateSession()
	/// </summary>
    public class HydrateSessionResponse
    {
		/// <summary>
		/// Result from checking if refresh token exists in secure storage
		/// </summary>
		public bool RefreshTokenExisted { get; set; }

		/// <summary>
		/// Result of the call to hydrate login info.
		/// If the access token was still valid, returns true.
		/// </summary>
		public bool HydrateSuccess { get; set; }

		/// <summary>
		/// Indicates that the access token has been expired.
		/// </summary>
		public bool AccessTokenExpired { get; set; }

        /// <summary>
        /// Sets all three flags at once in declaration order; no combination of them is checked or
        /// rejected here.
        /// </summary>
        public HydrateSessionResponse(bool refreshTokenExisted,
                                      bool hydrateSuccess,
                                      bool accessTokenExpired)
        {
			RefreshTokenExisted = refreshTokenExisted;
			HydrateSuccess = hydrateSuccess;
			AccessTokenExpired = accessTokenExpired;
        }
    }
}
