/*
 * Holds typed options and the errors from the last save or load. Public Save and Load clear the
 * error list, then call the subclass's save or load, which reports failures through addError. The
 * static helpers copy each public property of T to and from a registry key by property name. The
 * registered name comes from the device owner stored in the registry, and the code comes from the
 * options.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using Microsoft.Win32;

using PocketLib2.Localization;

namespace PocketLib2.User {
	public abstract class Profile<T> where T : ProfileOptions {
		readonly List<Error> errors = new System.Collections.Generic.List<Error>();

		protected T options;

		protected Profile(T options) {
			this.options = options;
		}

		public T Options {
			get { return options; }
		}

		protected void clearErrors() {
			errors.Clear();
		}
		protected void addError(Error e) {
			errors.Add(e);
		}
		public Error[] Errors {
			get { return errors.ToArray(); }
		}

		/// <summary>
		/// The errors are cleared first, so Errors reflects only the most recent Save or Load.
		/// </summary>
		public void Save() {
			clearErrors();
			save();
		}
		public void Load() {
			clearErrors();
			load();
		}

		protected string OwnerName {
			get {
				// see: http://social.msdn.microsoft.com/Forums/en-US/embeddedce/thread/74d45660-eacd-4f29-884b-cec346b4538d
				RegistryKey k = Registry.CurrentUser;
				if (k != null) {
					RegistryKey k2 = k.OpenSubKey(@"ControlPanel\Owner", false);
					if (k2 != null) {
						byte[] o = (byte[])k2.GetValue("Owner", null);
						if (o != null) {
							// Only the first 36 bytes (18 UTF-16 characters) are decoded, and
							// trailing null characters are trimmed.
							return Encoding.Unicode.GetString(o, 0, 36).TrimEnd('\0');
						}
					}
				}

				return null;
			}
		}

		public abstract Localization.Locale Locale { get; }

		protected abstract bool checkRPN(string name, string code);
		/// <summary>
		/// Returns false when either the name or the code is null or empty, without calling the
		/// subclass check.
		/// </summary>
		public bool CheckRPN() {
			string name = RegisteredName;
			string code = RegisteredCode;

			return
				!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(code) &&
				checkRPN(name, code);
		}

		protected abstract void save();
		protected abstract void load();

		public string RegisteredName {
			get {
				return OwnerName;
			}
		}
		public string RegisteredCode {
			get {
				return options.Code;
			}
			set {
				options.Code = value;
			}
		}

		/// <summary>
		/// Each public property of T is written under its own name. A null property deletes the
		/// value instead, and a value that is already missing is ignored.
		/// </summary>
		public static void SaveABeanToRegistry(RegistryKey key, T o) {
			Type t = typeof(T);

			foreach (PropertyInfo pi in t.GetProperties()) {
				object v = pi.GetValue(o, null);
				if (v != null) {
					key.SetValue(pi.Name, v);
				} else {
					key.DeleteValue(pi.Name, false);
				}
			}
		}
		/// <summary>
		/// Stops at the first property that fails to convert and returns its Error. Enum names are
		/// matched case-insensitively, and null is returned when every property converts.
		/// </summary>
		public static Error LoadABeanFromRegistry(RegistryKey key, T o) {
			Type t = typeof(T);

			foreach (PropertyInfo pi in t.GetProperties()) {
				object v = key.GetValue(pi.Name, null);
				try {
					object v2 = pi.PropertyType.IsEnum ? Enum.Parse(pi.PropertyType, v.ToString(), true) : Convert.ChangeType(v, pi.PropertyType, null);
					pi.SetValue(o, v2, null);
				} catch (Exception ex) {
					return new Error(pi.Name, ex.Message);
				}
			}

			return null;
		}
	}
}
