/*
 * Holds a single billing.account row keyed by AccountKey. LoadByKey fills AccountNumber, or
 * returns information code 100 and leaves AccountNumber unchanged when the key has no row.
 */
namespace Welririx.Billing
{
	using System.Data;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	///		The account that a payment is for (billing.account).
	/// </summary>
	public class PaymentAccount : Component
	{
		public int AccountKey { get; set; }
		public string AccountNumber { get; set; } = "";

		public Result LoadByKey()
		{
			DataTable rows = Provider.Query("SELECT accountnumber FROM billing.account WHERE accountkey = @key", "@key", AccountKey);
			if (rows.Rows.Count == 0)
				return new Result(this, 100, ResultSeverity.Information, "No account " + AccountKey + ".");
			AccountNumber = (string)rows.Rows[0]["accountnumber"];
			return Result.Success;
		}
	}
}
