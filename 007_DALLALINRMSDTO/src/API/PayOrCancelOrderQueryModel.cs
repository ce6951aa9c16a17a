namespace DALLALIN.RMS.DTO.API
{
	/// <summary>
	/// Asks the server either to pay or to cancel one order; IsPay picks which of the two is done.
	/// </summary>
	public class PayOrCancelOrderQueryModel : BaseModel
	{
		/// <summary>
		/// OrderId
		/// </summary>
		public long OrderId { get; set; }

		/// <summary>
		/// IsPay
		/// </summary>
		public int IsPay { get; set; }
	}
}
