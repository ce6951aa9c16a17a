/*
 * Business time span: an int id, a name, and begin and end times kept as strings, not as parsed
 * times.
 */
namespace DALLALIN.RMS.DTO.API
{
	/// <summary>
	/// 营业时段
	/// </summary>
	public class ApiBusinessTimespanViewModel
    {
        public int BusinessTimespanId { get; set; }


        public string BusinessTimespanName { get; set; }


        public string BeginTime { get; set; }


        public string EndTime { get; set; }
    }
}
