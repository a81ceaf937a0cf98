// Stand-in for the host platform (Welririx.Core): the result of an operation, as src/ combines and compares it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Welririx.Core
{
	public enum ResultSeverity { Informational, Information = Informational, Warning, Error, Critical }

	/// <summary>Outcome of a call: success, success with no data found, or failure with messages.</summary>
	public class Result
	{
		private enum Outcome { Success, NoDataFound, Failed }
		private readonly Outcome outcome;
		public readonly List<string> Messages = new List<string>();
		/// <summary>The gravest severity reported: a failure is at least an error.</summary>
		public ResultSeverity Severity { get; private set; }

		private Result(Outcome outcome, string message = null, ResultSeverity severity = ResultSeverity.Informational)
		{
			this.outcome = outcome;
			Severity = outcome == Outcome.Failed && severity < ResultSeverity.Error ? ResultSeverity.Error : severity;
			if (message != null) Messages.Add(message);
		}

		/// <summary>An outcome reported by a source with a code: an error fails, anything else succeeds.</summary>
		public Result(object source, long code, ResultSeverity severity, string message) : this(severity >= ResultSeverity.Error ? Outcome.Failed : Outcome.Success, message, severity) { }
		public Result(long code, ResultSeverity severity, Exception error) : this(severity >= ResultSeverity.Error ? Outcome.Failed : Outcome.Success, error.Message, severity) { }

		public static Result Success { get { return new Result(Outcome.Success); } }
		public static Result NoDataFound { get { return new Result(Outcome.NoDataFound); } }
		public static Result Failure { get { return new Result(Outcome.Failed); } }
		public static Result Fail(string message) { return new Result(Outcome.Failed, message); }
		public static Result Fail(Exception error) { return new Result(Outcome.Failed, error.Message); }

		/// <summary>The outcome as a number: 0 success, 1 no data found, 2 failed.</summary>
		public long Code { get { return (long)outcome; } }
		public bool IsSuccess { get { return outcome != Outcome.Failed; } }
		public bool HasFailed { get { return outcome == Outcome.Failed; } }
		public bool IsNoDataFound { get { return outcome == Outcome.NoDataFound; } }
		public string Description { get { return string.Join("; ", Messages); } }

		/// <summary>A failure wins; otherwise "no data found" is kept once either side has it.</summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b; if (b == null) return a;
			Outcome o = a.outcome == Outcome.Failed || b.outcome == Outcome.Failed ? Outcome.Failed
				: a.outcome == Outcome.NoDataFound || b.outcome == Outcome.NoDataFound ? Outcome.NoDataFound : Outcome.Success;
			Result r = new Result(o, null, a.Severity > b.Severity ? a.Severity : b.Severity);
			r.Messages.AddRange(a.Messages); r.Messages.AddRange(b.Messages);
			return r;
		}

		public static bool operator ==(Result a, Result b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
			return a.outcome == b.outcome;
		}
		public static bool operator !=(Result a, Result b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj as Result; }
		public override int GetHashCode() { return (int)outcome; }
		public override string ToString() { return outcome + (Messages.Count > 0 ? ": " + string.Join("; ", Messages) : ""); }
	}

	public class ResultException : Exception
	{
		public Result Result { get; private set; }
		public ResultException(Result result) : base(result == null ? "Failed" : result.ToString()) { Result = result; }
	}

	/// <summary>Lenient conversions between stored, posted and typed values.</summary>
	public static class Converter
	{
		public static int CastToInt(object value)
		{
			if (value == null || value is DBNull) return 0;
			if (value is int) return (int)value;
			if (value is bool) return (bool)value ? 1 : 0;
			string s = value.ToString().Trim();
			if (s.Length == 0) return 0;
			double d;
			return double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
		}

		public static double CastToDouble(object value)
		{
			if (value == null || value is DBNull) return 0;
			double d;
			return double.TryParse(value.ToString().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		public static string CastToString(object value)
		{
			return value == null || value is DBNull ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>Into the type of the given name ("System.Int32").</summary>
		public static object StringToObject(object value, string typeName) { return StringToObject(value, Type.GetType(typeName)); }
		public static bool StringToBoolean(object value) { return (bool)StringToObject(value, typeof(bool)); }
		public static short ConvertToInt16(object value) { return (short)CastToInt(value); }

		/// <summary>Turns a value into the given type: posted text into numbers, dates and flags.</summary>
		public static object StringToObject(object value, Type type)
		{
			if (type == typeof(string)) return CastToString(value);
			if (value == null || value is DBNull) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			if (type == typeof(int)) return CastToInt(value);
			if (type == typeof(double)) return CastToDouble(value);
			if (type == typeof(decimal)) return (decimal)CastToDouble(value);
			if (type == typeof(long)) return (long)CastToDouble(value);
			if (type == typeof(bool))
			{
				string s = value.ToString().Trim().ToUpperInvariant();
				return s == "Y" || s == "TRUE" || s == "ON" || s == "1" || s == "YES";
			}
			if (type == typeof(char)) { string s = value.ToString(); return s.Length > 0 ? s[0] : ' '; }
			if (type == typeof(DateTime))
			{
				DateTime d;
				return DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : Business.NullDefault.DateTimeDefault;
			}
			if (type.IsEnum) return Enum.Parse(type, value.ToString());
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
