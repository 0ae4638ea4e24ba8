/*
 * Describes a sign-in view model's bindable state: the display texts, the username, a signed-in
 * flag, and relay commands for signing in and out.
 */
using WPFCommonViewModel.Command;

namespace OutputCommon.UI
{
    public interface ISignInViewModel
    {
        string SignedInAsText { get; set; }
        string NotSignedInText { get; set; }
        string Username { get; set; }
        bool IsSignedIn { get; set; }
        RelayCommand SignInCommand { get; }
        RelayCommand SignOutCommand { get; }
        string SignInButtonText { get; set; }
        string SignOutButtonText { get; set; }
    }
}
