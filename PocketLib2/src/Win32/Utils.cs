using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;

namespace PocketLib2.Win32 {
    public class Utils {
        private Utils() { }

        /// <summary>
        /// Gets the name (owner) out of the pocket PC's settings
        /// </summary>
        public static string OwnerName {
            get {
                //HKEY_CURRENT_USER\ControlPanel\Owner "Name"
                RegistryKey key = Registry.CurrentUser.OpenSubKey("ControlPanel\\Owner");
                if (key != null) {
                    // Returns null when the value is missing, and also when the Owner key itself
                    // does not exist.
                    string name = (string)key.GetValue("Name",null);
                    key.Close();
                    return name;
                }
                return null;
            }
        }

        /// <summary>
        /// This gets all the unicode out of a string that must be limited to 
        /// 5 ASCII characters. '?' characters, when encoded, are HTML encoded.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>Short byte representation of byte.</returns>
        public static byte[] GetNameHash(string name) {
            char[] chars = name.ToCharArray();
            // ASCII gives one byte per char and turns every non-ASCII char into '?'.
            byte[] bytes = Encoding.ASCII.GetBytes(chars);

            List<byte> output = new List<byte>();

            for (int i = 0; i < bytes.Length; i++ ) {
                byte b = bytes[i];
                if (b == '?') {
                    char c = chars[i];
                    // Only chars above 255 become a numeric reference; for example, code 1000
                    // becomes "&#1000;". Chars 128 to 255 stay as '?', as does a literal '?'.
                    if (c > 255) {
                        output.Add((byte)'&');
                        output.Add((byte)'#');

                        output.AddRange(Encoding.ASCII.GetBytes(((int)c).ToString()));

                        output.Add((byte)';');
                        continue;
                    }
                }
                output.Add(b);
            }

            //DMI names are limited to 5 text characters...
            //not sure what encoding makes this a max of 5 characters...
            //but this chops it down
            if (output.Count > 10)
                output.RemoveRange(5, output.Count - 10);

            return output.ToArray();
        }
    }
}
