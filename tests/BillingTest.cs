/*
 * Base class for the billing UI tests. xUnit builds a new instance for every test, so the
 * constructor below resets the database before each one. The helpers insert batches and payments,
 * drive the applet host and read control values back. The reset truncates shared tables, so
 * parallel test runs are turned off for the whole assembly below.
 */
using System;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Billing.Tests
{
	/// <summary>Each test starts from empty tables with two sources, two reversal reasons and two accounts (keys 2 and 3).</summary>
	public abstract class BillingTest
	{
		protected readonly AppletHost Host = new AppletHost();
		protected static DataProvider Db => AppServer.Current.Provider;

		protected BillingTest()
		{
			// RESTART IDENTITY resets the serial keys, so generated keys come out the same in
			// every test. CASCADE also empties any table that references these ones.
			Db.Execute("TRUNCATE billing.payment, billing.paymentbatch, billing.account, billing.paymentsource, billing.reversalreason, "
				+ "platform.schedule, platform.batch_log, platform.user_exception, platform.system_exception RESTART IDENTITY CASCADE");
			// Several commands in one string. MAIL is the only source, and Batch uses it. Payment
			// relies on the first account, '100-200'.
			Db.Execute("INSERT INTO billing.paymentsource VALUES ('MAIL', 'Mail-in payments'); "
				+ "INSERT INTO billing.reversalreason VALUES ('NSF', 'Not sufficient funds'), ('ERR', 'Entered in error'); "
				+ "INSERT INTO billing.account (accountnumber) VALUES ('100-200'), ('100-300')");
		}

		/// <summary>
		/// The defaults give a closed, unposted, empty batch from MAIL. RETURNING hands back the
		/// generated key, cast to int for later inserts and host calls.
		/// </summary>
		protected static int Batch(string number, string status = "C", string post = "N", int count = 0, decimal amount = 0, string description = "", string autoPost = "N", string ready = "N")
		{
			return (int)Db.Scalar("INSERT INTO billing.paymentbatch (batchno, batchdesc, batchstatus, postflag, batchct, batchamt, src, autopost, readytopost) "
				+ "VALUES (@n, @d, @s, @p, @c, @a, 'MAIL', @auto, @ready) RETURNING batchkey",
				"@n", number, "@d", description, "@s", status, "@p", post, "@c", count, "@a", amount, "@auto", autoPost, "@ready", ready);
		}

		/// <summary>
		/// Every payment goes to account key 2, number '100-200'. Only the method, post flag and
		/// status vary, which is what the viewer's counts and status lines read.
		/// </summary>
		protected static void Payment(int trace, int batch, decimal amount, string method = "CK", string post = "N", string status = "RECVD")
		{
			Db.Execute("INSERT INTO billing.payment (traceno, batchkey, accountkey, accountnumber, amount, method, postflag, status) "
				+ "VALUES (@t, @b, 2, '100-200', @a, @m, @p, @s)", "@t", trace, "@b", batch, "@a", amount, "@m", method, "@p", post, "@s", status);
		}

		protected static object Scalar(string sql, params object[] parameters) => Db.Scalar(sql, parameters);

		/// <summary>
		/// Needs an open applet, because the ID is first passed through Host.Current's
		/// GetDecoratedName. The value comes back as a string for comparison.
		/// </summary>
		protected string Value(string id) => Converter.CastToString(Host.Current.GetControlValue(Host.Current.GetDecoratedName(id)));

		/// <summary>
		/// The cast assumes the grid's control value is its GridState, which carries the rows,
		/// selection and deleted keys.
		/// </summary>
		protected GridState Grid(string id) => (GridState)Host.Current.GetControlValue(Host.Current.GetDecoratedName(id));

		/// <summary>
		/// Row keys as strings, in the grid's current row order; for example, { "501" } after
		/// payment 502 is deleted.
		/// </summary>
		protected string[] Keys(string grid) => Grid(grid).Rows.Select(r => Converter.CastToString(r.Key)).ToArray();

		/// <summary>
		/// Text of the first message box the host holds, or null when none is open.
		/// </summary>
		protected string Message => Host.Boxes.FirstOrDefault()?.Text;

		/// <summary>Runs the action with an edited src/Billing.config, then puts the file back.</summary>
		protected static void WithBillingConfig(Func<string, string> edit, Action action)
		{
			string path = Path.Combine(AppServer.Current.Root, "src", "Billing.config");
			// The original text is kept so the finally can write it back even when the action
			// fails an assertion.
			string text = File.ReadAllText(path);
			File.WriteAllText(path, edit(text));
			try { action(); }
			finally { File.WriteAllText(path, text); }
		}

		/// <summary>
		/// The result's own text becomes the assertion message, so a failed step shows why it
		/// failed.
		/// </summary>
		protected static void Ok(Result result) => Assert.True(result.IsSuccess, result.ToString());
	}
}
