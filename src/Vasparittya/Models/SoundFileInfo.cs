/*
 * Immutable path and volume of one sound file, each with a generated unique name.
 */
namespace Vasparittya.Models
{
	public class SoundFileInfo
	{
		public string UniqueName { get; }
		public string AbsolutePath { get; }
		public float Volume { get; }


		public SoundFileInfo(string absolutePath, float volume)
		{
			this.AbsolutePath = absolutePath;
			this.Volume = volume;
			// Names run snd_0, snd_1 and so on in construction order.
			this.UniqueName = string.Format("snd_{0}", _uniqueIndex++);
		}

		private static int _uniqueIndex;
	}
}
