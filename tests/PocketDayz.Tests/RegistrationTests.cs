/*
 * Drives the About dialog's registration through the UI and checks that wrong, empty or cancelled
 * codes leave the profile unregistered. Each test hands Modal its steps in the order the modal
 * forms come to the top.
 */
using System;
using System.Windows.Forms;
using PocketLib2.Forms;
using PocketLib2.User;
using Xunit;

namespace PocketDayz.Tests {
  public class RegistrationTests : UiTest {
    /// <summary>
    /// Builds a step for the registration form: it checks the owner name shown, types the code,
    /// then closes the form with the given menu item.
    /// </summary>
    private static Action<Form> EnterCode(String owner, String code, String menuItem) {
      return r => {
        Assert.Equal(owner, Get<Label>(r, "lName").Text);
        Get<TextBox>(r, "tbCode").Text = code;
        Click(r, menuItem);
      };
    }

    [Fact]
    public void AboutShowsTheProgramAndStaysUnregisteredAfterAWrongOrEmptyCode() {
      SetOwner("Jane Doe");
      using (MainForm f = new MainForm()) {
        Profile profile = Get<Profile>(f, "profile");
        // Each miRegister click opens the registration form, which takes the next EnterCode step;
        // when it closes, About is topmost again and gets the step after.
        Modal(() => Click(f, "miAbout"),
          about => {
            about.Refresh();
            Assert.Equal("Pocket Dayz", Get<Label>(about, "lName").Text);
            Assert.Equal("v.1.0", Get<Label>(about, "lVersion").Text);
            Assert.NotNull(Get<PictureBox>(about, "pictureBox").Image);
            Click(about, "miRegister");
          },
          EnterCode("Jane Doe", "WRONG", "miOK"),
          about => {
            Assert.Equal("Unregistered!", Get<Label>(about, "lRegisteredName").Text);
            Assert.True(Get<MenuItem>(about, "miRegister").Enabled);
            Click(about, "miRegister");
          },
          EnterCode("Jane Doe", "", "miOK"),
          about => Click(about, "miRegister"),
          EnterCode("Jane Doe", "ANOTHER", "miCancel"),
          about => {
            Assert.Equal("Unregistered!", Get<Label>(about, "lRegisteredName").Text);
            Click(about, "miOK");
          });
        Assert.Equal("", profile.RegisteredCode);
        Assert.False(profile.CheckRPN());
      }
    }

    [Fact]
    public void RegisterShowsQuestionMarksWithoutAnOwner() {
      // No SetOwner call here, so the owner key deleted by the base constructor stays absent.
      using (AboutDlg<ProfileOptions> about = new AboutDlg<ProfileOptions>(new Profile(), "Pocket Dayz", "v.1.0")) {
        Modal(() => Click(about, "miRegister"), EnterCode("???", "CODE", "miOK"));
        Assert.Equal("Unregistered!", Get<Label>(about, "lRegisteredName").Text);
      }
    }
  }
}
