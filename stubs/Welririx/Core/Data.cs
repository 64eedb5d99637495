// Stand-in for the Welririx platform: database access on PostgreSQL (Npgsql) and the search operatives.
namespace Welririx.Core.Data
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Text;
	using Npgsql;
	using NpgsqlTypes;

	/// <summary>Runs SQL against the configured database; values always go in as parameters.</summary>
	public class DataProvider
	{
		public string ConnectionString { get; }

		public DataProvider(string connectionString) { ConnectionString = connectionString; }

		private NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] nameValuePairs)
		{
			NpgsqlCommand command = new NpgsqlCommand(sql, connection);
			for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
			{
				object value = nameValuePairs[i + 1] ?? DBNull.Value;
				NpgsqlParameter parameter = new NpgsqlParameter((string)nameValuePairs[i], value);
				// Typed text is sent untyped, so PostgreSQL reads it as the column's own type.
				if (value is UntypedText text) { parameter.Value = text.Text; parameter.NpgsqlDbType = NpgsqlDbType.Unknown; }
				command.Parameters.Add(parameter);
			}
			return command;
		}

		public DataTable Query(string sql, params object[] nameValuePairs)
		{
			using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
			{
				connection.Open();
				DataTable table = new DataTable();
				using (NpgsqlDataReader reader = Command(connection, sql, nameValuePairs).ExecuteReader())
					table.Load(reader);
				// A result table is plain: the database's column widths do not limit what callers write into it.
				foreach (DataColumn column in table.Columns)
					column.MaxLength = -1;
				return table;
			}
		}

		public int Execute(string sql, params object[] nameValuePairs)
		{
			using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
			{
				connection.Open();
				return Command(connection, sql, nameValuePairs).ExecuteNonQuery();
			}
		}

		public object Scalar(string sql, params object[] nameValuePairs)
		{
			using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
			{
				connection.Open();
				object value = Command(connection, sql, nameValuePairs).ExecuteScalar();
				return value is DBNull ? null : value;
			}
		}
	}

	/// <summary>Text whose type the database decides.</summary>
	public class UntypedText
	{
		public string Text { get; }
		public UntypedText(string text) { Text = text; }
	}

	public enum ComparisonOperator { EqualTo, NotEqualTo, Like, GreaterThanOrEqualTo, LessThanOrEqualTo }
	public enum Concatinator { And, Or }

	/// <summary>One part of a WHERE clause.</summary>
	public abstract class DBOperative
	{
		public abstract string Render(Func<string, string> column, List<object> parameters);
	}

	public class DBOperativeCollection : List<DBOperative>
	{
		public string Render(Func<string, string> column, List<object> parameters, Concatinator inner)
		{
			StringBuilder sql = new StringBuilder();
			foreach (DBOperative operative in this)
			{
				if (sql.Length > 0)
					sql.Append(operative is IDOpNestCollection nest ? " " + nest.Outer.ToString().ToUpper() + " " : " " + inner.ToString().ToUpper() + " ");
				sql.Append(operative.Render(column, parameters));
			}
			return sql.ToString();
		}
	}

	/// <summary>A condition on the column that a common ID (such as "PaymentBatch.BatchStatus") names.</summary>
	public class IDOperativeByCommonID : DBOperative
	{
		public string ProductFamily { get; }
		public string CommonID { get; }
		public ComparisonOperator Operator { get; }
		public object Value { get; }

		public IDOperativeByCommonID(string productFamily, string commonID, ComparisonOperator comparison, object value)
		{
			ProductFamily = productFamily; CommonID = commonID; Operator = comparison; Value = value;
		}

		public override string Render(Func<string, string> column, List<object> parameters)
		{
			string name = "@p" + parameters.Count / 2;
			parameters.Add(name);
			parameters.Add(Value is string text ? (object)new UntypedText(text) : Value);
			switch (Operator)
			{
				case ComparisonOperator.NotEqualTo: return column(CommonID) + " <> " + name;
				case ComparisonOperator.Like: return "CAST(" + column(CommonID) + " AS text) LIKE " + name;
				case ComparisonOperator.GreaterThanOrEqualTo: return column(CommonID) + " >= " + name;
				case ComparisonOperator.LessThanOrEqualTo: return column(CommonID) + " <= " + name;
				default: return column(CommonID) + " = " + name;
			}
		}
	}

	/// <summary>A bracketed group: its items joined by Inner, the group joined to what precedes it by Outer.</summary>
	public class IDOpNestCollection : DBOperative
	{
		public DBOperativeCollection Operatives { get; }
		public Concatinator Inner { get; }
		public Concatinator Outer { get; }

		public IDOpNestCollection(DBOperativeCollection operatives, Concatinator inner, Concatinator outer)
		{
			Operatives = operatives; Inner = inner; Outer = outer;
		}

		public override string Render(Func<string, string> column, List<object> parameters)
		{
			return "(" + Operatives.Render(column, parameters, Inner) + ")";
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	using System;
	using System.Collections.Generic;
	using System.Data;

	public enum OrderByDirection { Ascending, Descending }

	public class SortField
	{
		public string Field { get; set; }
		public OrderByDirection Direction { get; set; }
	}

	public class PagerEventArgs : EventArgs
	{
		public object Pager { get; }
		public PagerEventArgs(object pager) { Pager = pager; }
	}

	/// <summary>Runs "select from WHERE where orderBy" a page at a time.</summary>
	public class FreeFormPager
	{
		private readonly string m_Select, m_From, m_Where;
		private readonly DataProvider m_Provider;

		public string OrderBy { get; set; }
		public SortField[] CurrentSort { get; set; }
		public DataTable DataTable { get; private set; }
		public int PageSize { get; set; } = 50;
		public int CurrentPage { get; private set; }
		public bool AutoPage { get; private set; }
		/// <summary>Name/value pairs for parameters that the WHERE text names.</summary>
		public List<object> Parameters { get; } = new List<object>();

		public event EventHandler<PagerEventArgs> BeforePage;
		public event EventHandler<PagerEventArgs> AfterPage;

		public FreeFormPager(string select, string from, string where, string orderBy, DataProvider provider)
		{
			m_Select = select; m_From = from; m_Where = where; OrderBy = orderBy; m_Provider = provider;
		}

		public void EnableAutoPage() { AutoPage = true; }

		public int TotalCount()
		{
			return Convert.ToInt32(m_Provider.Scalar("select count(*) " + m_From + " WHERE " + m_Where, Parameters.ToArray()));
		}

		public DataTable Fetch(int page)
		{
			CurrentPage = page;
			BeforePage?.Invoke(this, new PagerEventArgs(this));
			DataTable = m_Provider.Query(m_Select + " " + m_From + " WHERE " + m_Where + " " + OrderBy
				+ " LIMIT " + PageSize + " OFFSET " + page * PageSize, Parameters.ToArray());
			AfterPage?.Invoke(this, new PagerEventArgs(this));
			return DataTable;
		}
	}
}
