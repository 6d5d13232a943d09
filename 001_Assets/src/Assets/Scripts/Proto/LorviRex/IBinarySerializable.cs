/*
 * Contract for turning an object into bytes and rebuilding it from an ArraySegment slice.
 */
using System;

namespace Cynelor.LorviRex {
	public interface IBinarySerializable {
		ArraySegment<byte> Serialize();
		void Deserialize(ArraySegment<byte> buffer);
	}
}
