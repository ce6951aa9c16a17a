/*
 * Windows releases as ordered codes: 0 undefined, 1 unsupported, then 2000 through 7.
 */
using System.Security;

namespace DALLALIN.RMS.Print.Usb
{
	public enum WindowsVersionType
		{
		WINDOWS_UNDEFINED = 0,
		WINDOWS_UNSUPPORTED = 1,
		WINDOWS_2K = 2,
		WINDOWS_XP = 3,
		WINDOWS_VISTA = 4,
		WINDOWS_7 = 5,
		}


        

}
