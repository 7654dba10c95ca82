// Stands in for the Sony NP toolkit's Messages: the event handler type and the message an event
// carries.
namespace Sony.NP
{
	public class Messages
	{
		public delegate void EventHandler(PluginMessage msg);

		public class PluginMessage
		{
			public string Text;

			public PluginMessage(string text)
			{
				Text = text;
			}

			public override string ToString()
			{
				return Text;
			}
		}
	}
}
