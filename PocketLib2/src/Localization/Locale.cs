/*
 * Pairs a locale name with a ResourceManager; the indexer looks up a string by key, and
 * FormLocalizator skips keys that return null.
 */
using System.Text;
using System.Resources;

namespace PocketLib2.Localization {
	public class Locale {
		readonly string id;
		readonly ResourceManager resMan;

		public Locale(string id, ResourceManager resMan) {
			this.id = id;
			this.resMan = resMan;
		}
		public string Name {
			get { return id; }
		}
		public string this[string name] {
			get { return resMan.GetString(name); }
		}
	}
}
