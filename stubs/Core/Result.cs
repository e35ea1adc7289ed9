// Stand-in for the Welririx platform: the result of an applet or component call.
namespace Welririx.Core
{
	/// <summary>How serious a result is; Error and worse are failures.</summary>
	public enum ResultSeverity
	{
		Success,
		Information,
		Warning,
		Error
	}

	/// <summary>A code, a severity and a message; "+" keeps the more serious of two results.</summary>
	public class Result
	{
		public static readonly Result Success = new Result(0, ResultSeverity.Success, "");
		public static readonly Result NoDataFound = new Result(100, ResultSeverity.Information, "No data found.");
		public static readonly Result Failure = new Result(-1, ResultSeverity.Error, "Failure.");

		public Result(long code, ResultSeverity severity, string message)
		{
			Code = code;
			Severity = severity;
			Message = message;
		}

		/// <summary>A result raised by <paramref name="source"/>, the component it concerns.</summary>
		public Result(object source, long code, ResultSeverity severity, string message) : this(code, severity, message)
		{
		}

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Message { get; private set; }

		/// <summary>The message, as the suite's results describe themselves.</summary>
		public string Description
		{
			get { return Message; }
		}

		public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
		public bool IsNoDataFound { get { return this == NoDataFound; } }

		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b;
			if (b == null) return a;
			return b.Severity > a.Severity ? b : a;
		}

		public static bool operator ==(Result a, Result b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
			return a.Code == b.Code && a.Severity == b.Severity;
		}

		public static bool operator !=(Result a, Result b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj as Result;
		}

		public override int GetHashCode()
		{
			return Code.GetHashCode();
		}

		public override string ToString()
		{
			return Severity + " " + Code + ": " + Message;
		}
	}

	/// <summary>The values that stand for "no value".</summary>
	public static class NullDefault
	{
		public const string StringDefault = "";
		public const int IntDefault = 0;
	}
}
