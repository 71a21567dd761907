// Stand-in for FullSerializer: [fsObject], marks a type as serialized; it changes nothing here.
using System;

namespace FullSerializer {
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public sealed class fsObjectAttribute : Attribute {
		public fsObjectAttribute() { }
	}
}
