// Stands in for the Sony NP toolkit's error codes (PlayStation trophies, user and system services).
namespace Sony.NP
{
	public enum ErrorCode
	{
		NP_OK,
		NP_ERROR_ADMIN_BANNED,
		APPLICATION_PROVIDED_ERROR_CODE,
	}
}
