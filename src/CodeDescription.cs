namespace Welririx.Billing
{
	using System.Data;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	///		A code with its description, read from a table that has the columns code and description.
	/// </summary>
	public abstract class CodeDescription : Component
	{
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";

		/// <summary>The table that holds the codes.</summary>
		protected abstract string Table { get; }

		/// <summary>Finds the description of Code (codes are kept in capitals); code 100 when there is none.</summary>
		public Result LoadByKey()
		{
			DataTable rows = Provider.Query("SELECT description FROM " + Table + " WHERE code = upper(@code)", "@code", Code);
			if (rows.Rows.Count == 0)
			{
				Description = NullDefault.StringDefault;
				return new Result(this, 100, ResultSeverity.Information, "No " + Code + " in " + Table + ".");
			}
			Description = (string)rows.Rows[0]["description"];
			return Result.Success;
		}

		public override string ToString() => Code;
	}
}
