// Stands in for the Sony NP toolkit's system service: no connection is made, so its last
// connection error is always none.
namespace Sony.NP
{
	public class System
	{
		public static void GetLastConnectionError(ref ResultCode rc)
		{
			rc.NoError("System");
		}
	}
}
