// Stand-in for the Welririx platform: Converter, NullDefault and the schedule date extension.
namespace Welririx.Core
{
	using System;
	using System.Globalization;

	/// <summary>Casts loosely typed values; null, DBNull and text that does not parse give the null defaults.</summary>
	public static class Converter
	{
		public static string CastToString(object value)
		{
			if (value == null || value is DBNull) return Business.NullDefault.StringDefault;
			if (value is IFormattable formattable && !(value is Enum)) return formattable.ToString(null, CultureInfo.InvariantCulture);
			return value.ToString();
		}

		public static int CastToInt(object value)
		{
			if (value == null || value is DBNull) return Business.NullDefault.IntDefault;
			if (value is string text)
				return decimal.TryParse(text.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal parsed) ? (int)parsed : Business.NullDefault.IntDefault;
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public static double CastToDouble(object value)
		{
			if (value == null || value is DBNull) return Business.NullDefault.DoubleDefault;
			if (value is string text)
				return double.TryParse(text.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out double parsed) ? parsed : Business.NullDefault.DoubleDefault;
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}
	}
}

namespace Welririx.Core.Business
{
	using System;

	/// <summary>The values that stand for "not set".</summary>
	public static class NullDefault
	{
		public const string StringDefault = "";
		public static readonly DateTime DateTimeDefault = DateTime.MinValue;
		public const int IntDefault = 0;
		public const double DoubleDefault = 0d;
		public const decimal DecimalDefault = 0m;
		public const bool BoolDefault = false;
	}
}

namespace Welririx.Core.Extensions
{
	using System;

	public static class DateTimeExtensions
	{
		/// <summary>Fails for a day already past; a time earlier today is moved up to now.</summary>
		public static Result VerifyScheduleDate(this DateTime date, ref DateTime scheduleDate)
		{
			DateTime now = AppServer.Current.GetDateNow();
			if (scheduleDate.Date < now.Date)
				return new Result(null, 1, ResultSeverity.Error, "The schedule date " + scheduleDate.ToShortDateString() + " has already passed.");
			if (scheduleDate < now)
				scheduleDate = now;
			return Result.Success;
		}
	}
}
