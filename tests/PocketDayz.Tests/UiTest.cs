using System;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PocketDayz.Tests {
  /// <summary>
  /// Starts each test from an empty profile and no device owner, and reaches the forms' private
  /// parts the way a user's taps, keys and menu clicks do.
  /// </summary>
  public abstract class UiTest {
    protected UiTest() {
      Registry.CurrentUser.DeleteSubKeyTree(@"Software\PocketDayz", false);
      Registry.CurrentUser.DeleteSubKeyTree(@"ControlPanel\Owner", false);
    }

    /// <summary>
    /// Writes the owner's name the way the device keeps it: UTF-16 in a fixed-size binary value.
    /// </summary>
    protected static void SetOwner(String name) {
      Registry.CurrentUser.CreateSubKey(@"ControlPanel\Owner")
        .SetValue("Owner", Encoding.Unicode.GetBytes(name.PadRight(18, '\0')), RegistryValueKind.Binary);
    }

    protected static T Get<T>(Object o, String name) {
      for (Type t = o.GetType(); t != null; t = t.BaseType) {
        FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
        if (f != null)
          return (T) f.GetValue(o);
      }
      throw new MissingFieldException(name);
    }

    protected static Object Call(Object o, String name, params Object[] args) {
      try {
        return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
      } catch (TargetInvocationException e) {
        throw e.InnerException;
      }
    }

    protected static void Click(Object form, String menuItem) {
      Get<MenuItem>(form, menuItem).PerformClick();
    }

    protected static void Tap(Control c, Int32 x, Int32 y) {
      MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
      Call(c, "OnMouseDown", e);
      Call(c, "OnMouseUp", e);
    }

    protected static void TapCell(DigitControl c, Int32 index, ClickedEvent half) {
      Rectangle r = (Rectangle) Call(c, "GetDigitRect", index);
      Tap(c, r.X + r.Width / 2, half == ClickedEvent.UP ? r.Top + 2 : r.Bottom - 2);
    }

    /// <summary>
    /// Runs open, which shows modal forms; each new topmost modal form is handed to the next step,
    /// from the form's own message loop. Every step must have run by the end.
    /// </summary>
    protected static void Modal(Action open, params Action<Form>[] steps) {
      Int32 next = 0;
      Form handled = null;
      using (Timer timer = new Timer()) {
        timer.Interval = 50;
        timer.Tick += delegate {
          FormCollection forms = Application.OpenForms;
          Form top = forms.Count > 0 ? forms[forms.Count - 1] : null;
          if (top != null && top != handled && top.Modal && top.Visible && next < steps.Length) {
            handled = top;
            top.BeginInvoke(steps[next++], top);
          }
        };
        timer.Start();
        open();
      }
      Assert.Equal(steps.Length, next);
    }

    /// <summary>
    /// A step that answers a message box, after checking its caption and text.
    /// </summary>
    protected static Action<Form> Answer(DialogResult answer, String caption, String text) {
      return box => {
        Assert.Equal(caption, box.Text);
        Assert.Equal(text, Get<String>(box, "msgbox_text"));
        box.DialogResult = answer;
      };
    }
  }
}
