// Stand-in for FullSerializer: fsResult, the outcome of a (de)serialization step with its messages.
using System.Collections.Generic;

namespace FullSerializer {
	/// <summary>
	/// Success unless some step failed; results added together keep every message. The default value is a success.
	/// </summary>
	public struct fsResult {
		bool failed;
		List<string> messages;

		public static readonly fsResult Success = new fsResult();

		public static fsResult Fail(string message) {
			return new fsResult { failed = true, messages = new List<string> { message } };
		}

		public bool Failed { get { return failed; } }
		public bool Succeeded { get { return !failed; } }

		public IEnumerable<string> RawMessages {
			get { return messages ?? (IEnumerable<string>)new string[0]; }
		}

		public string FormattedMessages {
			get { return string.Join(", ", RawMessages); }
		}

		public static fsResult operator +(fsResult a, fsResult b) {
			var result = new fsResult { failed = a.failed || b.failed };
			if (a.messages != null || b.messages != null) {
				result.messages = new List<string>(a.RawMessages);
				result.messages.AddRange(b.RawMessages);
			}
			return result;
		}
	}
}
