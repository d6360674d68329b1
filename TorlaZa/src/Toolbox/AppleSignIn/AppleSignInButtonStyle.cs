/*
 * Visual styles for an Apple sign-in button: black, white, or white with an outline.
 */
namespace Toolbox.AppleSignIn {
	public enum AppleSignInButtonStyle {
		Black,
		White,
		WhiteOutline,
	}
}
