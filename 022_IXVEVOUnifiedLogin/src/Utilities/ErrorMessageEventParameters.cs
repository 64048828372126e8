/*
 * Carries an error code and a message, both set by the constructor and both writable afterwards.
 */
namespace IXVEVO.UnifiedLogin.Utilities
{
	public class ErrorMessageEventParameters
	{
		public string ErrorCode { get; set; }

		public string ErrorMessage { get; set; }

		public ErrorMessageEventParameters(string code, string message)
		{
			ErrorCode = code;
			ErrorMessage = message;
		}
	}
}
