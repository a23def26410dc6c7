/*
 * Stores a profile's options under a named subkey of a given registry root, using Profile's
 * reflection helpers to write and read each property.
 */
using Microsoft.Win32;

namespace PocketLib2.User
{
	public abstract class RegistryProfile<T> : Profile<T> where T : ProfileOptions {
		readonly RegistryKey root;
		readonly string saveKeyName;

		protected RegistryProfile(RegistryKey root, string saveKeyName, T options)
			: base(options) {
			this.root = root;
			this.saveKeyName = saveKeyName;
		}

		public RegistryKey Root {
			get { return root; }
		}
		/// <summary>
		/// Each read calls CreateSubKey, which creates the subkey if it is absent and returns a new
		/// handle.
		/// </summary>
		public RegistryKey SaveKey {
			get {
				return root.CreateSubKey(saveKeyName);
			}
		}
		public string SaveKeyName { get { return saveKeyName; } }

		protected override void save() {
			RegistryKey k = root.CreateSubKey(saveKeyName);
			SaveABeanToRegistry(k, options);
			k.Close();
		}
		/// <summary>
		/// A missing subkey leaves the options unchanged and adds no error; a conversion failure
		/// adds at most one Error.
		/// </summary>
		protected override void load() {
			RegistryKey k = root.OpenSubKey(saveKeyName);
			if (k != null) {
				Error error = Profile<T>.LoadABeanFromRegistry(k, options);
				if (error != null) {
					addError(error);
				}
				k.Close();
			}
		}
	}
}
