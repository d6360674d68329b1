namespace Toolbox.AppleSignIn {
	/// <summary>
	/// The account Sign in with Apple returns. Name and Email come only on the first sign-in.
	/// </summary>
	public class AppleAccount {
		public string UserId { get; set; }
		public string Name { get; set; }
		public string Email { get; set; }
	}
}
