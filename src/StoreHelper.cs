/*
 * Chooses the store controller once in Init: Kongregate's when onKong is set, else RenroMex's when
 * onNK is set, else the StoreController singleton.
 */
using Renromex.Framework.IAP;
using Renromex.LiNK.Errors;

public class StoreHelper {

	public static ITKStoreController storeController;

	public static void Init() {
		if (TKProfileService.onKong)
			storeController = KongregateStoreController.Instance ();
		else if (TKProfileService.onNK)
			storeController = RenroMexStoreController.Instance ();
		else
			storeController = StoreController.getSingleton ();
	}
}
