namespace com.torlario.tms.communication.service
{
	using com.torlario.tms.common;
	using com.torlario.tms.common.listener;
	using com.torlario.tms.security.plugin.common;

	/// <summary>
	/// Requests are only forwarded; whether and how they are sent depends entirely on the plugin
	/// currently set.
	/// </summary>
	public interface IService
	{
		/// <summary>
		/// Gets security-plugin.
		/// </summary>
		ISecurityPlugin GetSecurityPlugin();

		/// <summary>
		/// Sets security-plugin.
		/// </summary>
		void SetSecurityPlugin(ISecurityPlugin securityPlugin);

		/// <summary>
		/// Invokes transaction method from security-plugin.
		/// </summary>
		/// <param name="method">The REST Verb used in the request.</param>
		/// <param name="restUri">The REST Uri for the request.</param>
		/// <param name="postBody">Body for the Request.</param>
		/// <param name="request">UTF-8 encoded request to be sent to the service server.</param>
		/// <param name="onRequestSuccess">
		/// Callback function to be invoked when HTTP response has been successfully received.
		/// </param>
		/// <param name="onRequestFailure">
		/// Callback function to be invoked if the request failed.
		/// </param>
		void StartRequest(HttpMethod method, string restUri, string postBody, string request,
			ResultEventArgs.RequestSuccessfulEvent onRequestSuccess, ResultEventArgs.RequestFailureEvent onRequestFailure);
	}
}
