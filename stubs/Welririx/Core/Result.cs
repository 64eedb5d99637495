// Stand-in for the Welririx platform: Result, its entries and ResultException.
namespace Welririx.Core
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public enum ResultSeverity { Success, Information, Warning, Error, Severe }

	/// <summary>One entry of a Result: code, severity, description and source.</summary>
	public class ResultEntry
	{
		public long Code { get; }
		public ResultSeverity Severity { get; }
		public string Description { get; }
		public object Source { get; }

		public ResultEntry(long code, ResultSeverity severity, string description, object source)
		{
			Code = code; Severity = severity; Description = description ?? ""; Source = source;
		}

		public bool IsFailure => Severity == ResultSeverity.Error || Severity == ResultSeverity.Severe;
	}

	/// <summary>A list of entries; successful while none of them is an error.</summary>
	public class Result
	{
		private readonly List<ResultEntry> m_Entries = new List<ResultEntry>();
		private static readonly ResultEntry m_SuccessEntry = new ResultEntry(0, ResultSeverity.Success, "", null);

		public Result() { }

		public Result(object source, long code, ResultSeverity severity, string description)
		{
			m_Entries.Add(new ResultEntry(code, severity, description, source));
		}

		public Result(long code, ResultSeverity severity, Exception ex)
			: this(null, code, severity, ex.ToString()) { }

		public static Result Success => new Result();

		public IList<ResultEntry> Entries => m_Entries.AsReadOnly();
		public bool IsSuccess => !m_Entries.Any(e => e.IsFailure);
		public bool HasFailed => !IsSuccess;
		public bool IsNoDataFound => m_Entries.Any(e => e.Code == 100);

		private ResultEntry Main => m_Entries.FirstOrDefault(e => e.IsFailure) ?? m_Entries.FirstOrDefault() ?? m_SuccessEntry;
		public long Code => Main.Code;
		public string Description => Main.Description;

		public ResultEntry this[int index] => index < m_Entries.Count ? m_Entries[index] : m_SuccessEntry;

		public static Result operator +(Result left, Result right)
		{
			Result joined = new Result();
			if (left != null) joined.m_Entries.AddRange(left.m_Entries);
			if (right != null) joined.m_Entries.AddRange(right.m_Entries);
			return joined;
		}

		public override string ToString() => string.Join("; ", m_Entries.Select(e => e.Code + " " + e.Severity + ": " + e.Description));
	}

	public class ResultException : Exception
	{
		public Result Result { get; }
		public ResultException(Result result) : base(result.ToString()) { Result = result; }
	}
}
