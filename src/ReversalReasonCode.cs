namespace Welririx.Billing
{
	using System.Data;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	///		A payment reversal reason (billing.reversalreason), found by its code.
	/// </summary>
	public class ReversalReasonCode : Component
	{
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";

		public Result LoadByKey()
		{
			DataTable rows = Provider.Query("SELECT description FROM billing.reversalreason WHERE code = @code", "@code", Code);
			if (rows.Rows.Count == 0)
			{
				Description = NullDefault.StringDefault;
				return new Result(this, 100, ResultSeverity.Information, "No reversal reason " + Code + ".");
			}
			Description = (string)rows.Rows[0]["description"];
			return Result.Success;
		}
	}
}
