namespace Welririx.Billing
{
	using System.Data;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	///		A payment source (billing.paymentsource), found by its code.
	/// </summary>
	public class PaymentSource : Component, IPaymentSource
	{
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";

		public Result LoadByKey()
		{
			DataTable rows = Provider.Query("SELECT description FROM billing.paymentsource WHERE code = upper(@code)", "@code", Code);
			if (rows.Rows.Count == 0)
			{
				Description = NullDefault.StringDefault;
				return new Result(this, 100, ResultSeverity.Information, "No payment source " + Code + ".");
			}
			Description = (string)rows.Rows[0]["description"];
			return Result.Success;
		}

		public override string ToString() => Code;
	}
}
