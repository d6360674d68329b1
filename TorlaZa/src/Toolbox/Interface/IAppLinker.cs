/*
 * Contract for opening an app by link schema and package ID, plus a store version lookup.
 */
namespace Toolbox.Interface {
    public interface IAppLinker {
		void AppLinkByUrl (string linkSchema, string packageID, string linkMessage = "");
		void GetStoreNewVersion (string packageID);
    }
}
