using Cynelor.LorviRex.Proto;

namespace Cynelor.LorviRex.Client.Core {
	/// <summary>
	/// The interface has no access modifier, so it is internal to this assembly.
	/// </summary>
	interface IMessageHandler {

		/// <summary>
		/// When <see cref="Message"/> recieved, this method will be invoked.<br/>
		/// Do not return the <see cref="Message"/> instance in this method,
		/// or it will cause unknown errors.
		/// </summary>
		/// <param name="message"></param>
		void OnMessage(Message message);
	}
}
