/*
 * Loads, saves and schedules payment batches in billing.paymentbatch through Provider queries,
 * whose parameters are passed as name/value pairs. Reads go through LoadWhere and Fill, which also
 * record the row's version. Update writes only while that version still matches and then keeps the
 * new one, so a batch should be loaded or added before it is updated. Add and Update share
 * FieldParameters, and both turn a unique-key violation into 6011. The payment count, sum, list
 * and reversal queries work on the batch's billing.payment rows and skip paykey 1.
 */
namespace Welririx.Billing
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Linq;
	using System.Xml.Linq;
	using Npgsql;
	using Welririx.Core;
	using Welririx.Core.BatchProcessing;
	using Welririx.Core.Business;

	/// <summary>
	///		A payment batch (billing.paymentbatch). Update refuses a row that changed since it was loaded.
	/// </summary>
	public class PaymentBatch : Component, IPaymentBatch
	{
		#region Result codes
		/// <summary>
		/// Codes this class puts into its Results; NoDataFound is the same 100 that the other
		/// loaders return.
		/// </summary>
		public struct ResultCodes
		{
			public const long NoDataFound = 100;
			public const long RecordChanged = 2018;
			public const long Duplicate = 6011;
			public const long MissingPaymentReversalLineItem = 6693099;
			public const long IncompleteBatch = 1808993;
			public const long MissingConfiguration = 1808994;
		}
		#endregion

		#region Fields
		/// <summary>Batch rows with their source's description, read in the same query.</summary>
		private const string m_SELECT = "SELECT b.*, coalesce(s.description, '') AS srcdesc FROM billing.paymentbatch b "
			+ "LEFT JOIN billing.paymentsource s ON s.code = b.src WHERE ";

		/// <summary>
		/// Version of the row as last read or written, and 0 after Clear. Update's WHERE clause
		/// compares it with the row, so a batch that was never loaded only matches a row whose
		/// version is 0.
		/// </summary>
		private int m_Version;
		#endregion

		#region Properties
		public int BatchKey { get; set; }
		public string Number { get; set; }
		public string Description { get; set; }
		public DateTime FromDateTime { get; set; }
		public DateTime ToDateTime { get; set; }
		public IPaymentSource Source { get; private set; }
		public int BatchCount { get; set; }
		public decimal BatchAmount { get; set; }
		public PaymentBatchStatus BatchStatus { get; set; }
		public PaymentBatchPostFlag PostStatus { get; set; }
		public bool IsAutoPost { get; set; }
		public bool IsReadyToPost { get; set; }
		public bool IsBackOfficeBatch { get; set; }
		public bool IsForDynamicPortal { get; set; }
		public bool IsWaiveNewUnpaidPenalties { get; set; }
		public Employee VoidedBy { get; set; }
		public DateTime VoidedDate { get; set; }
		public Employee PostedBy { get; set; }
		public DateTime PostedDateTime { get; set; }
		public BatchComment Comments { get; private set; }
		public DrawerBatchGroup DrawerBatchGroup { get; private set; }
		public ReversalReasonCode ReversalReasonCode { get; private set; }
		public TaskSchedule ScheduleId { get; private set; }
		public int MaxCollectionRecords { get; set; }

		/// <summary>The batch's payments, read when asked for.</summary>
		public IPaymentCollection Payments
		{
			get
			{
				// Every read runs a new query and returns a new collection, so a caller that uses
				// the payments more than once should keep the result.
				PaymentCollection payments = new PaymentCollection { User = User, PaymentBatch = BatchKey };
				payments.Load();
				return payments;
			}
		}

		/// <summary>
		/// Counts the batch's payments with status UNMATCH, leaving out paykey 1, with a query on
		/// every read.
		/// </summary>
		public int UnmatchedPaymentsCount =>
			Convert.ToInt32(Provider.Scalar("SELECT count(*) FROM billing.payment WHERE batchkey = @key AND paykey <> 1 AND status = 'UNMATCH'", "@key", BatchKey));
		#endregion

		/// <summary>
		/// Object initializers assign User only after this constructor runs. The Source and
		/// ReversalReasonCode made here therefore get the User as it stood then; later calls to
		/// Clear rebuild them with the current User.
		/// </summary>
		public PaymentBatch()
		{
			SetDefaultValues();
		}

		#region Defaults
		/// <summary>Empties every field; a new batch is open and not posted.</summary>
		public Result SetDefaultValues()
		{
			// Clear leaves the status Undefined, so this is what makes a new batch open and not
			// posted. Clear used alone would store an empty status code.
			Clear();
			BatchStatus = PaymentBatchStatus.Batch_Open;
			PostStatus = PaymentBatchPostFlag.NotPosted;
			return Result.Success;
		}

		public Result Clear()
		{
			BatchKey = NullDefault.IntDefault;
			Number = Description = NullDefault.StringDefault;
			FromDateTime = ToDateTime = VoidedDate = PostedDateTime = NullDefault.DateTimeDefault;
			// The component fields are replaced with new objects rather than reset, so references
			// that callers already hold keep the old values.
			Source = new PaymentSource { User = User };
			BatchCount = NullDefault.IntDefault;
			BatchAmount = NullDefault.DecimalDefault;
			BatchStatus = PaymentBatchStatus.Undefined;
			PostStatus = PaymentBatchPostFlag.NotPosted;
			IsAutoPost = IsReadyToPost = IsBackOfficeBatch = IsForDynamicPortal = IsWaiveNewUnpaidPenalties = NullDefault.BoolDefault;
			VoidedBy = new Employee();
			PostedBy = new Employee();
			Comments = new BatchComment();
			DrawerBatchGroup = new DrawerBatchGroup();
			ReversalReasonCode = new ReversalReasonCode { User = User };
			ScheduleId = new TaskSchedule();
			// After Clear, an Update only matches a row whose version is 0.
			m_Version = 0;
			return Result.Success;
		}
		#endregion

		#region Load
		/// <summary>
		/// DateOf turns DBNull or any value that is not a DateTime into DateTimeDefault. DbDate
		/// does the reverse and writes null for that default, so an unset date goes back to the
		/// database as SQL null.
		/// </summary>
		private static DateTime DateOf(object p_Value) => p_Value is DateTime date ? date : NullDefault.DateTimeDefault;
		private static object DbDate(DateTime p_Date) => p_Date == NullDefault.DateTimeDefault ? null : (object)p_Date;

		internal void Fill(DataRow p_Row)
		{
			// These columns are cast directly and must not be null. The voidedby, postedby,
			// reversalcode and schedulekey columns may be null, since they are read with as or is.
			BatchKey = (int)p_Row["batchkey"];
			Number = (string)p_Row["batchno"];
			Description = (string)p_Row["batchdesc"];
			// Letters that are not known become Undefined for the status and NotPosted for the
			// post flag.
			BatchStatus = BillingCodes.ToBatchStatus((string)p_Row["batchstatus"]);
			PostStatus = BillingCodes.ToPostFlag((string)p_Row["postflag"]);
			FromDateTime = DateOf(p_Row["batfromdttm"]);
			ToDateTime = DateOf(p_Row["batctodttm"]);
			// srcdesc comes from m_SELECT's left join, which coalesces it to an empty string, so
			// the cast still works when no source row matches.
			Source = new PaymentSource { User = User, Code = (string)p_Row["src"], Description = (string)p_Row["srcdesc"] };
			BatchCount = (int)p_Row["batchct"];
			BatchAmount = (decimal)p_Row["batchamt"];
			IsAutoPost = BillingCodes.ToFlag(p_Row["autopost"]);
			IsReadyToPost = BillingCodes.ToFlag(p_Row["readytopost"]);
			IsBackOfficeBatch = BillingCodes.ToFlag(p_Row["backoffice"]);
			IsForDynamicPortal = BillingCodes.ToFlag(p_Row["dynportal"]);
			IsWaiveNewUnpaidPenalties = BillingCodes.ToFlag(p_Row["waivepenalty"]);
			DrawerBatchGroup = new DrawerBatchGroup { Code = (string)p_Row["drawergroup"] };
			Comments = new BatchComment { Text = (string)p_Row["comments"] };
			VoidedBy = new Employee { Name = p_Row["voidedby"] as string };
			VoidedDate = DateOf(p_Row["voiddttm"]);
			PostedBy = new Employee { Name = p_Row["postedby"] as string };
			PostedDateTime = DateOf(p_Row["posteddttm"]);
			ReversalReasonCode = new ReversalReasonCode { User = User, Code = p_Row["reversalcode"] as string ?? "" };
			ScheduleId = new TaskSchedule();
			// The schedule is loaded only when schedulekey holds an int; otherwise a fresh
			// TaskSchedule stays. This means one more query for each scheduled row during the list
			// loads.
			if (p_Row["schedulekey"] is int scheduleKey)
			{
				ScheduleId.ScheduleKey = scheduleKey;
				ScheduleId.Load(Provider);
			}
			// Kept for Update's concurrency check.
			m_Version = (int)p_Row["version"];
		}

		/// <summary>
		/// Appends p_Where to m_SELECT and fills the batch from the first matching row; p_What is
		/// used only in the message. When no row matches, the result is information code 100 and
		/// the fields are left unchanged.
		/// </summary>
		private Result LoadWhere(string p_Where, string p_Name, object p_Value, string p_What)
		{
			DataTable rows = Provider.Query(m_SELECT + p_Where, p_Name, p_Value);
			if (rows.Rows.Count == 0)
				return new Result(this, ResultCodes.NoDataFound, ResultSeverity.Information, "No payment batch " + p_What + ".");
			Fill(rows.Rows[0]);
			return Result.Success;
		}

		/// <summary>Finds the batch by its number.</summary>
		public Result LoadByID() => LoadWhere("batchno = @number", "@number", Number, Number);

		/// <summary>Finds the batch by its key.</summary>
		public Result LoadByKey() => LoadWhere("batchkey = @key", "@key", BatchKey, "with key " + BatchKey);

		/// <summary>
		/// The same as LoadByKey.
		/// </summary>
		public Result Load() => LoadByKey();
		#endregion

		#region Save
		/// <summary>
		/// Name/value pairs in pairs order, shared by Add and Update. The source code is
		/// upper-cased, an empty reversal code becomes null, and the current user's name goes into
		/// modby. A NullDefault date goes in as null through DbDate.
		/// </summary>
		private object[] FieldParameters() => new object[]
		{
			"@number", Number, "@desc", Description, "@status", BillingCodes.ToCode(BatchStatus), "@post", BillingCodes.ToCode(PostStatus),
			"@from", DbDate(FromDateTime), "@to", DbDate(ToDateTime), "@src", Source.Code.ToUpper(), "@count", BatchCount, "@amount", BatchAmount,
			"@auto", BillingCodes.ToCode(IsAutoPost), "@ready", BillingCodes.ToCode(IsReadyToPost), "@back", BillingCodes.ToCode(IsBackOfficeBatch),
			"@portal", BillingCodes.ToCode(IsForDynamicPortal), "@waive", BillingCodes.ToCode(IsWaiveNewUnpaidPenalties), "@drawer", DrawerBatchGroup.Code,
			"@comments", Comments.Text, "@voidedby", VoidedBy.Name, "@voided", DbDate(VoidedDate), "@postedby", PostedBy.Name,
			"@posted", DbDate(PostedDateTime), "@reason", ReversalReasonCode.Code.Length > 0 ? ReversalReasonCode.Code : null,
			"@user", User.Name, "@key", BatchKey, "@version", m_Version
		};

		private Result Duplicate() => new Result(this, ResultCodes.Duplicate, ResultSeverity.Error, "A payment batch numbered " + Number + " exists already.");

		/// <summary>Adds the batch; a number in use gives 6011.</summary>
		public Result Add()
		{
			try
			{
				// RETURNING gives the generated key and the starting version. Both are stored, so
				// an Update right after Add matches the row.
				DataRow row = Provider.Query("INSERT INTO billing.paymentbatch (batchno, batchdesc, batchstatus, postflag, batfromdttm, batctodttm, src, batchct, batchamt, "
					+ "autopost, readytopost, backoffice, dynportal, waivepenalty, drawergroup, comments, voidedby, voiddttm, postedby, posteddttm, reversalcode, modby) "
					+ "VALUES (@number, @desc, @status, @post, @from, @to, @src, @count, @amount, @auto, @ready, @back, @portal, @waive, @drawer, @comments, "
					+ "@voidedby, @voided, @postedby, @posted, @reason, @user) RETURNING batchkey, version", FieldParameters()).Rows[0];
				BatchKey = (int)row["batchkey"];
				m_Version = (int)row["version"];
				return Result.Success;
			}
			catch (PostgresException ex) when (ex.SqlState == "23505")
			{
				// SqlState 23505 is PostgreSQL's unique violation. Any other database error is not
				// caught here.
				return Duplicate();
			}
		}

		/// <summary>Saves the batch; 2018 when the row changed since it was loaded.</summary>
		public Result Update()
		{
			try
			{
				// Optimistic concurrency: the row is written, and its version raised by one, only
				// while the key and the loaded version both match. For example, a batch loaded at
				// version 4 saves as 5 and keeps 5; another copy still holding 4 then gets 2018.
				object version = Provider.Scalar("UPDATE billing.paymentbatch SET batchno = @number, batchdesc = @desc, batchstatus = @status, postflag = @post, "
					+ "batfromdttm = @from, batctodttm = @to, src = @src, batchct = @count, batchamt = @amount, autopost = @auto, readytopost = @ready, "
					+ "backoffice = @back, dynportal = @portal, waivepenalty = @waive, drawergroup = @drawer, comments = @comments, voidedby = @voidedby, "
					+ "voiddttm = @voided, postedby = @postedby, posteddttm = @posted, reversalcode = @reason, modby = @user, moddttm = now(), version = version + 1 "
					+ "WHERE batchkey = @key AND version = @version RETURNING version", FieldParameters());
				// A null here means no row matched. That happens when the row changed, and also
				// when the key does not exist at all.
				if (version == null)
					return new Result(this, ResultCodes.RecordChanged, ResultSeverity.Error, "Payment batch " + Number + " was changed by someone else since it was loaded.");
				// The new version is kept so that the next Update matches.
				m_Version = (int)version;
				return Result.Success;
			}
			catch (PostgresException ex) when (ex.SqlState == "23505")
			{
				return Duplicate();
			}
		}
		#endregion

		#region Payments
		public Result GetPaymentsCountAndAmount(ref int p_Count, ref double p_Amount)
		{
			// An aggregate query always returns one row, and coalesce makes an empty batch give 0
			// payments and an amount of 0.
			DataRow row = Provider.Query("SELECT count(*) AS paymentcount, coalesce(sum(amount), 0) AS paymentamount FROM billing.payment WHERE batchkey = @key AND paykey <> 1",
				"@key", BatchKey).Rows[0];
			p_Count = Convert.ToInt32(row["paymentcount"]);
			p_Amount = Convert.ToDouble(row["paymentamount"]);
			return Result.Success;
		}

		/// <summary>1808993 when the declared count or amount is not what the payments hold.</summary>
		public Result ValidatePaymentBatchToPost()
		{
			int count = 0;
			double amount = 0;
			Result result = GetPaymentsCountAndAmount(ref count, ref amount);
			// A declared count or amount of zero skips that check. For example, with BatchCount 3,
			// BatchAmount 0 and three payments, the batch passes; with BatchCount 3 and only two
			// payments it gets 1808993. The amounts are compared as doubles.
			if (result.IsSuccess && ((BatchCount != 0 && BatchCount != count) || (BatchAmount != 0 && (double)BatchAmount != amount)))
				result += new Result(this, ResultCodes.IncompleteBatch, ResultSeverity.Error, "Payment batch " + Number + " is incomplete.");
			return result;
		}

		/// <summary>Unposts the payments; reversing marks them reversed and needs the payment reversal line item setting.</summary>
		public Result UnPostPaymentBatch(DateTime p_ReversalDate, bool p_Reverse)
		{
			if (!p_Reverse)
			{
				// Without reversing, only the post flag goes back to N, on the batch's payments
				// not already reversed. This statement has no paykey filter, and the batch's own
				// flags are not changed.
				Provider.Execute("UPDATE billing.payment SET postflag = 'N' WHERE batchkey = @key AND status <> 'REVERS'", "@key", BatchKey);
				return Result.Success;
			}
			// LineItem is read from the PaymentReversal element of the Billing config. When the
			// element or the attribute is missing, the call fails with 6693099 before any payment
			// changes.
			string lineItem = (string)AppServer.Current.ConfigContext.GetConfig("Billing").Document.Element("PaymentReversal")?.Attribute("LineItem");
			if (string.IsNullOrEmpty(lineItem))
				return new Result(this, ResultCodes.MissingPaymentReversalLineItem, ResultSeverity.Error, "The payment reversal line item is not set up.");
			// Every payment of the batch except paykey 1 is marked REVERS and not posted, with the
			// batch's reversal code. A NullDefault date is replaced by the current local time.
			Provider.Execute("UPDATE billing.payment SET status = 'REVERS', postflag = 'N', reversalcode = @reason, reversaldttm = @date WHERE batchkey = @key AND paykey <> 1",
				"@reason", ReversalReasonCode.Code, "@date", p_ReversalDate == NullDefault.DateTimeDefault ? DateTime.Now : p_ReversalDate, "@key", BatchKey);
			return Result.Success;
		}
		#endregion

		#region Posting schedule
		/// <summary>The attributes of the BillingBatchManager node with that name in Billing.config.</summary>
		public Result GetBillingBatchManagerConfigInfo(string p_TaskNode, ref Hashtable p_Settings)
		{
			// The node named p_TaskNode is looked up under BillingBatchManager; if either is
			// missing the result is 1808994 and p_Settings is left untouched.
			XElement node = AppServer.Current.ConfigContext.GetConfig("Billing").Document.Element("BillingBatchManager")?.Element(p_TaskNode);
			if (node == null)
				return new Result(this, ResultCodes.MissingConfiguration, ResultSeverity.Error, "Billing.config has no BillingBatchManager/" + p_TaskNode + ".");
			foreach (XAttribute attribute in node.Attributes())
				p_Settings[attribute.Name.LocalName] = attribute.Value;
			return Result.Success;
		}

		/// <summary>Saves the schedule and marks those batches selected for posting by the current user.</summary>
		public Result SaveTaskSchedule(ArrayList p_BatchKeys)
		{
			// Each entry in the list is converted to an int with Converter.CastToInt.
			int[] keys = p_BatchKeys.Cast<object>().Select(Converter.CastToInt).ToArray();
			Result result = ScheduleId.Save(Provider, User.Name, keys);
			if (result.IsSuccess)
			{
				// Runs only once the schedule has been saved. In a single statement, every listed
				// batch is flagged S, linked to the schedule, stamped with the user and moved up
				// one version.
				Provider.Execute("UPDATE billing.paymentbatch SET postflag = 'S', schedulekey = @schedule, modby = @user, moddttm = now(), version = version + 1 WHERE batchkey = ANY(@keys)",
					"@schedule", ScheduleId.ScheduleKey, "@user", User.Name, "@keys", keys);
				// When this batch is among them, the same change is made in memory, version
				// included, so that a later Update does not return 2018.
				if (keys.Contains(BatchKey))
				{
					PostStatus = PaymentBatchPostFlag.Selected;
					m_Version++;
				}
			}
			return result;
		}
		#endregion

		#region Lists
		/// <summary>
		/// The comma list of statuses is split into an array for ANY. The number is matched as a
		/// prefix and the description as a substring, both case-insensitively with ILIKE; for
		/// example, "B1" matches "B10" and "b12". Any % or _ in the input also act as wildcards.
		/// LIMIT is added only when MaxCollectionRecords is positive.
		/// </summary>
		private Result LoadList(ref IPaymentBatchCollection p_Batches, string p_Statuses, string p_Number, string p_Description)
		{
			PaymentBatchCollection batches = new PaymentBatchCollection { User = User };
			DataTable rows = Provider.Query(m_SELECT + "batchstatus = ANY(@statuses) AND batchno ILIKE @number AND batchdesc ILIKE @desc "
				+ "ORDER BY batchno" + (MaxCollectionRecords > 0 ? " LIMIT " + MaxCollectionRecords : ""),
				"@statuses", p_Statuses.Split(','), "@number", Converter.CastToString(p_Number) + "%", "@desc", "%" + Converter.CastToString(p_Description) + "%");
			foreach (DataRow row in rows.Rows)
			{
				PaymentBatch batch = new PaymentBatch { User = User };
				batch.Fill(row);
				batches.Add(batch);
			}
			// p_Batches is replaced with a new collection, even when no rows match.
			p_Batches = batches;
			return Result.Success;
		}

		/// <summary>
		/// Includes every stored status: open, closed, void and inactive.
		/// </summary>
		public Result LoadAllPaymentBatches(ref IPaymentBatchCollection p_Batches, string p_Number, string p_Description) => LoadList(ref p_Batches, "O,C,V,I", p_Number, p_Description);

		/// <summary>
		/// Open and closed batches only.
		/// </summary>
		public Result LoadOpenClosedPaymentBatches(ref IPaymentBatchCollection p_Batches, string p_Number, string p_Description) => LoadList(ref p_Batches, "O,C", p_Number, p_Description);

		/// <summary>
		/// Open batches only.
		/// </summary>
		public Result LoadActivePaymentBatches(ref IPaymentBatchCollection p_Batches, string p_Number, string p_Description) => LoadList(ref p_Batches, "O", p_Number, p_Description);
		#endregion
	}
}
