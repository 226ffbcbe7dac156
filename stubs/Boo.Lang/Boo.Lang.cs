// A small replacement for the Boo.Lang runtime library, with only the members that the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang {
	/// <summary>A table of object keys to values; a missing key reads as null.</summary>
	public class Hash : Hashtable {
	}

	public class List : List<object> {
		public List() {
		}

		public List(object[] items, bool takeOwnership) : base(items) {
		}

		/// <summary>The items from begin to the end.</summary>
		public List GetRange(int begin) {
			return new List(GetRange(begin, Count - begin).ToArray(), true);
		}
	}
}

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		/// <summary>null, false, a zero number and an empty string are false; anything else is true.</summary>
		public static bool ToBool(object value) {
			if (value == null) return false;
			if (value is bool b) return b;
			if (value is string s) return s.Length != 0;
			TypeCode code = Convert.GetTypeCode(value);
			if (code >= TypeCode.SByte && code <= TypeCode.Decimal) return Convert.ToDouble(value) != 0;
			return true;
		}
	}
}
