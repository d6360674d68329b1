/*
 * Apple sign-in contract: an availability flag, a credential state lookup by user ID, and sign-in
 * returning an AppleAccount.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Toolbox.AppleSignIn {
	public interface IAppleSignInService {
		bool IsAvailable { get; }

		Task<AppleSignInCredentialState> GetCredentialStateAsync(string userId);

		Task<AppleAccount> SignInAsync();
	}
}
