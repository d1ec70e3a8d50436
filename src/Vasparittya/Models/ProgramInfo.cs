/*
 * Holds the settings of one playback program: its title, sound files, playback flags, fade and
 * wait durations, and volume. Programs sort by SortingTitle and print a one-line summary.
 */
using System.Collections.Generic;


namespace Vasparittya.Models
{
	public class ProgramInfo : System.IComparable<ProgramInfo>
	{
		public string Title { get; set; }
		public string SortingTitle { get; set; }
		public List<SoundFileInfo> Files { get; set; }
		public bool Continuous { get; set; }
		public bool Overlap { get; set; }
		public bool Analog { get; set; }
		public bool Restart { get; set; }
		public string SourceFolder { get; set; }
		public double FadeIn { get; set; }
		public double FadeOut { get; set; }
		public double Wait { get; set; }
		public float Volume { get; set; }


		public int CompareTo(ProgramInfo obj)
		{
			// This is a culture-sensitive string comparison. A null SortingTitle on this instance
			// throws, while a null on obj makes this instance sort after it.
			return SortingTitle.CompareTo(obj.SortingTitle);
		}

		public override string ToString()
		{
			// Files is printed as its count, or "null" when unset, rather than listing its
			// entries.
			return
				"{" +
				"Title=" + Title + "; " +
				"Files[" + (Files == null ? "null" : Files.Count.ToString()) + "]; " +
				$"{nameof(Continuous)}={Continuous}; " +
				$"{nameof(Overlap)}={Overlap}; " +
				$"{nameof(Analog)}={Analog}; " +
				$"{nameof(Restart)}={Restart}; " +
				"SourceFolder=" + SourceFolder + "; " +
				$"{nameof(FadeIn)}={FadeIn}; " +
				$"{nameof(FadeOut)}={FadeOut}; " +
				$"{nameof(Wait)}={Wait}; " +
				$"{nameof(Volume)}={Volume}" +
				"}";
		}
	}
}
