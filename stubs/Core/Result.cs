// Stand-in for the Welririx platform: the result of an applet or component call.
namespace Welririx.Core
{
	/// <summary>How serious a result is; Error and worse are failures.</summary>
	public enum ResultSeverity
	{
		Success,
		Information,
		Debug,
		Warning,
		Error,
		ERROR = Error,
		Stop,
		Critical,
		Fatal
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

		/// <summary>A result raised by an exception.</summary>
		public Result(long code, ResultSeverity severity, string message, System.Exception exception) : this(code, severity, message + ": " + exception.Message)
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
		public bool HasFailed { get { return !IsSuccess; } }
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

	/// <summary>An exception that carries a result.</summary>
	public class ResultException : System.Exception
	{
		public ResultException(string message, Result result) : base(message + (result == null ? "" : " (" + result + ")"))
		{
			Result = result;
		}

		public Result Result { get; private set; }
	}

	/// <summary>The platform's result codes.</summary>
	public enum CoreResult
	{
		InvalidProcessParameter = 30100
	}

	/// <summary>The error codes of node handling.</summary>
	public enum ErrorCodes
	{
		BadNodeSelection = 30200
	}

	/// <summary>The access ids of the suite's features.</summary>
	public enum Feature
	{
		WORKFLOWDETAILS = 1700,
		INSPECTION = 1701,
		REVIEW = 1702
	}

	/// <summary>The access ids of the Planning administration's features.</summary>
	public enum ApplicationFeature
	{
		PlanAdminAddApplicationType = 1710,
		PlanAdminAccessStage = 1711,
		PlanAdminDeleteStage = 1712,
		PlanAdminAccessStatusCheck = 1713
	}
}
