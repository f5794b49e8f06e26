using System;
using Renromex.Framework.IAP;

/// <summary>
/// Interface for all store controllers.
/// </summary>
public interface ITKStoreController
{

	/// <summary>
	/// Load and initialise the store controller.
	/// </summary>
	void Load();

	/// <summary>
	/// Determine whether this store controller is initialised.
	/// </summary>
	/// <returns><c>true</c> if this store controller is initialised; otherwise, <c>false</c>.</returns>
	bool IsInitialized();

	/// <summary>
	/// Gets the purchase-able store item with the given unique id.
	/// </summary>
	/// <returns>The store item.</returns>
	/// <param name="uuid">Uuid.</param>
	StoreItem GetStoreItem(string uuid);

	/// <summary>
	/// Try to make a purchase of the store item with the given unique id.
	/// </summary>
	/// <param name="uid">Uid.</param>
	/// <param name="callback">Callback.</param>
	void TryPurchaseItem(int uid, Action<bool, string> callback);

}
