/*
 * Delegate signatures for channel change and message events, plus enums naming feed format,
 * enclosure media kind, read state and thread lifecycle.
 */
namespace RALVOVIA.NewsAgent.NewsEngine {

	public delegate void ChannelEventDelegate(NewsChannel sender, bool changed);
	public delegate void NewMessageEventDelegate(string message);

	public enum ChannelType { Unknown, RSS, Atom, RDF, }
	public enum EnclosureType { Unknown, Text, Image, Audio, Video, Application, 
		Url, Message, Model, Multipart}
	/// <summary>
	/// Explicit values fix the stored numbers even if members are reordered.
	/// </summary>
	public enum NewsState { New = 0, Browsed = 1, };
	public enum ThreadState {
		Aborted = 0,
		Running = 1,
		Stopped = 2,
		Suspended = 3,
		Unstarted = 4,
	};
}
