using UnityEngine;

namespace Seltemex.Libs
{
	public static class Logger
	{
		/// <summary>
		/// Prints the message to the console; the optional values follow it, comma separated.
		/// </summary>
		public static void Log(object message, object arg1 = null, object arg2 = null)
		{
			string text = message == null ? "null" : message.ToString();
			if(arg1 != null) text += ", " + arg1;
			if(arg2 != null) text += ", " + arg2;
			Debug.Log(text);
		}
	}
}
