// Stand-in for the StandaloneFileBrowser (SFB) system file dialog: a dialog answers with the next
// path queued by QueuePick (the host's "pick PATH" command), or is cancelled when none is queued.
using System.Collections.Generic;

namespace SFB
{
	public struct ExtensionFilter
	{
		public string Name;
		public string[] Extensions;

		public ExtensionFilter(string filterName, params string[] filterExtensions)
		{
			Name = filterName;
			Extensions = filterExtensions;
		}
	}

	public class StandaloneFileBrowser
	{
		static readonly Queue<string> picks = new Queue<string>();

		public static void QueuePick(string path) { picks.Enqueue(path); }
		public static void ClearPicks() { picks.Clear(); }

		public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect) { return Answer(); }
		public static string[] OpenFolderPanel(string title, string directory, bool multiselect) { return Answer(); }

		static string[] Answer() { return picks.Count > 0 ? new[] { picks.Dequeue() } : new string[0]; }
	}
}
