namespace Welririx.Billing
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	///		Where the payments of a batch come from.
	/// </summary>
	public interface IPaymentSource : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		Result LoadByKey();
	}
}
