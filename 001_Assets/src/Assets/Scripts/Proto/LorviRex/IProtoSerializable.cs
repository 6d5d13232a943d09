/*
 * Serializable payload that also reports which MessageId it carries.
 */
using Cynelor.LorviRex.Messages;

namespace Cynelor.LorviRex {
	public interface IProtoSerializable : IBinarySerializable {
		MessageId MessageId { get; }
	}
}
