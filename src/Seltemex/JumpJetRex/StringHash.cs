using System.Collections.Generic;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// A table of values by string key.
	/// </summary>
	public class StringHash<T> : Dictionary<string, T>
	{
		public bool HasKey(string key)
		{
			return ContainsKey(key);
		}
	}
}
