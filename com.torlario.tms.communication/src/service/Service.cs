namespace com.torlario.tms.communication.service
{
	using System;
	using System.ComponentModel;
	using com.torlario.tms.common;
	using com.torlario.tms.common.listener;
	using com.torlario.tms.security.plugin.common;

	/// <summary>
	/// Communication service. Tool for contacting the cloud-based
	/// TMS-Service.
	/// </summary>
	public class Service : IService
	{
		/// <summary>
		/// Static and shared by all instances; nothing shown here uses it.
		/// </summary>
		private static readonly BackgroundWorker _bw = new BackgroundWorker();

		/// <summary>
		/// Null until SetSecurityPlugin is called, and it can be replaced at any time.
		/// </summary>
		private ISecurityPlugin securityPlugin;

		/// <summary>
		/// Constructor.
		/// </summary>
		public Service()
		{
		}

		/// <see cref="IService.GetSecurityPlugin()"/>
		public ISecurityPlugin GetSecurityPlugin()
		{
			return securityPlugin;
		}

		/// <see cref="IService.SetSecurityPlugin(ISecurityPlugin)"/>
		public void SetSecurityPlugin(ISecurityPlugin securityPlugin)
		{
			// Passing null disables request handling.
			this.securityPlugin = securityPlugin;
		}

		/// <summary>
		/// Implementation of IService's StartRequest.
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
		public void StartRequest(HttpMethod method, string restUri, string postBody, string request,
			ResultEventArgs.RequestSuccessfulEvent onRequestSuccess, ResultEventArgs.RequestFailureEvent onRequestFailure)
		{
			// Without a plugin the request is silently dropped; neither callback is invoked, so
			// callers wait forever.
			if (GetSecurityPlugin() != null) {
				// The getter is read twice; replacing the plugin between the check and the call
				// can pass a different or null plugin.
				GetSecurityPlugin().StartTransaction(method, restUri, postBody, request,
					onRequestSuccess, onRequestFailure);
			}
		}
	}
}
