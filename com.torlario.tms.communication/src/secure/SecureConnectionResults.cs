/*
 * Carries a secure connection's outcome to a callback through the delegate below: the internal
 * constructor used sets either the SslStream or the exception, leaving the other null.
 */
namespace com.torlario.tms.communication.secure 
{
	using System;
	using System.Net.Security;

	public class SecureConnectionResults
	{
		private SslStream secureStream;
		private Exception asyncException;

		internal SecureConnectionResults(SslStream sslStream)
		{
			secureStream = sslStream;
		}

		internal SecureConnectionResults(Exception exception)
		{
			asyncException = exception;
		}

		/// <summary>
		/// Null when built from a stream, so callers can test this before reading SecureStream.
		/// </summary>
		public Exception AsyncException
		{ 
			get {
				return asyncException;
			}
		}

		public SslStream SecureStream
		{ 
			get {
				return secureStream;
			}
		}
	}

	public delegate void SecureConnectionResultsCallback(Object sender, SecureConnectionResults args);
}
