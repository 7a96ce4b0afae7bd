// Stand-in for the Unity engine (not rebuilt here): a text or bytes file of the game's resources.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(string name, byte[] data)
		{
			this.name = name;
			this.data = data ?? new byte[0];
		}

		public byte[] bytes { get { return (byte[])data.Clone(); } }

		// The bytes read as UTF-8, without a leading byte-order mark.
		public string text { get { return Assets.DecodeText(data); } }

		public override string ToString() { return text; }
	}
}
