/*
 * Base profile settings: a language id that defaults to "en", and a registration code.
 */
namespace PocketLib2.User {
	public class ProfileOptions {
		string languageId = "en";
		string code;

		public string Language {
			get { return languageId; }
			set { languageId = value; }
		}
		public string Code {
			get {return code;}
			set { code = value; }
		}
	}
}
