/*
 * Three match modes stored in one byte: Partial is 0, Exact is 1 and Regex is 2.
 */
namespace Cynelor.LorviRex.Messages {
	public enum StringMatchType : byte {
		Partial,
		Exact,
		Regex,
	}
}
