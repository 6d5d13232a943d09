/*
 * Six enum values stored in one byte and numbered 0 to 5 in declared order, so reordering them
 * changes their stored values.
 */
namespace Cynelor.LorviRex.Messages {
	public enum RelationalOperator : byte {
		EQ,
		NE,
		LT,
		GT,
		LE,
		GE,
	}
}
