// Stand-in for ExitGames.Client.Photon's EventData and SendOptions (Photon is not available here).
namespace ExitGames.Client.Photon
{
	public class EventData
	{
		public byte Code;
		public object CustomData;
	}

	public struct SendOptions
	{
		public bool Reliability;
	}
}
