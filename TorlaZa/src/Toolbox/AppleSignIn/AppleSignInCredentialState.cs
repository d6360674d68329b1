/*
 * Possible results of checking a user's Apple sign-in credential.
 */
namespace Toolbox.AppleSignIn {
	public enum AppleSignInCredentialState {
		Authorized,
		Revoked,
		NotFound,
		Unknown,
	}
}
