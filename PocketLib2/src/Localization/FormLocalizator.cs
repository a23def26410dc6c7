/*
 * Applies strings from a Locale to a form. The form's caption is looked up by the form's Name,
 * menu items by their field names, and other controls by their Tag text. The controls are found by
 * reflection over the non-public instance fields of the form's type, so a control is reached only
 * if such a field holds it.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace PocketLib2.Localization {
	///<summary>
	/// A helper class to localize forms. 
	///</summary>
	///<remarks>
	/// Make sure, that all controls that you wish to localize, especially <see lang="MenuItem" /> items, are declared private!
	///</remarks>
	public class FormLocalizator {
		public static void LocalizeForm(Form form, Locale locale) {
			string formText = locale[form.Name];
			if (formText != null) {
				form.Text = formText;
			}

			foreach (FieldInfo field in form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)) {
				if (typeof(MenuItem).IsAssignableFrom(field.FieldType)) {
					string menuItemText = locale[field.Name];
					if (menuItemText != null) {
						MenuItem mi = (MenuItem)field.GetValue(form);
						mi.Text = menuItemText;
					}
				} else {
					Control c = field.GetValue(form) as Control;
					if (c != null) {
						if (c.Tag != null) {
							string s = locale[c.Tag.ToString()];
							if (s != null) {
								if (c is ComboBox) {
									ComboBox cb = c as ComboBox;
									// The string for a combo box is split on semicolons to rebuild
									// its item list, and the previous SelectedIndex is applied
									// again, so the position is kept rather than the selected
									// text.
									string[] items = s.Split(';');

									int selIndex = cb.SelectedIndex;
									cb.BeginUpdate();
									cb.Items.Clear();
									foreach (string item in items)
										cb.Items.Add(item);
									cb.SelectedIndex = selIndex;
									cb.EndUpdate();
								} else {
									c.Text = s;
								}
							}
						}
					}
				}
			}

			form.Invalidate();
			form.Update();
		}
	}
}
