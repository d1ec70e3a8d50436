/*
 * Shows Windows Forms message boxes whose text and caption are looked up by id in a
 * StringDictionary.
 */
using TorroLor.Common.Localization;
using System.Windows.Forms;

namespace Vasparittya.Extensions
{
	public static class StringDictionaryExtensions
	{
		public static DialogResult MessageBox(this StringDictionary strings, string id_text, string id_caption, MessageBoxButtons btn = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None) =>
			System.Windows.Forms.MessageBox.Show(strings[id_text], strings[id_caption], btn, icon);

		/// <summary>
		/// Text comes from strings.Get with the extra values. A call that passes no vars binds to
		/// the overload above, which indexes the dictionary directly.
		/// </summary>
		public static DialogResult MessageBox(this StringDictionary strings, string id_text, string id_caption, MessageBoxButtons btn = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, params string[] vars) =>
			System.Windows.Forms.MessageBox.Show(strings.Get(id_text, vars), strings[id_caption], btn, icon);
	}
}
