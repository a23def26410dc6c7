/*
 * Read-only record of one failure, naming the property involved and its message; Profile's Errors
 * list holds these.
 */
namespace PocketLib2.User {
	public class Error {
		readonly string propertyName;
		readonly string message;

		public Error(string propertyName, string message) {
			this.propertyName = propertyName;
			this.message = message;
		}
		public string PropertyName {
			get { return propertyName; }
		}
		public string Message {
			get { return message; }
		}
	}
}
