// Stands in for the Sony NP toolkit's ResultCode: the last error a service reports.
namespace Sony.NP
{
	public class ResultCode
	{
		public string className;
		public ErrorCode lastError = ErrorCode.NP_OK;
		public int lastErrorSCE;

		// What a service reports when it has had no error.
		internal void NoError(string service)
		{
			className = service;
			lastError = ErrorCode.NP_OK;
			lastErrorSCE = 0;
		}
	}
}
