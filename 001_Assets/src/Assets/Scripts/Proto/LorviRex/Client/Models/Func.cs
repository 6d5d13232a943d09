/*
 * One-argument delegate; IRoom's predicate parameters resolve to this type, not to System.Func.
 */
namespace Cynelor.LorviRex.Client.Models {
	public delegate TResult Func<T1, TResult>(T1 param);
}
