// Stands in for the Sony NP toolkit's user service: sign-in is not rebuilt, so its last error
// is always none.
namespace Sony.NP
{
	public class User
	{
		public static void GetLastSignInError(ref ResultCode rc)
		{
			rc.NoError("User");
		}
	}
}
