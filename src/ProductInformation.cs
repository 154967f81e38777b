/*
 * Collects the identifiers under which one purchasable product is known. The neuron's name becomes
 * the internal id, and each per-store id child with non-empty text is added. Lookups then check a
 * given id against one store or against all of them.
 */
using UnityEngine;
using System.Collections.Generic;
using DeepThought;

public class ProductInformation
{
	public int productNumber;
	private Dictionary<PurchasePlatformId, string> productIds;
	public string title;
	public string description;
	public string currencyCode;
	public string price;
	public bool hasExternalData;
	public bool isOwned;

	public ProductInformation (Neuron purchaseIdentifier)
	{
		productNumber = (int) purchaseIdentifier.Number;
		
		productIds = new Dictionary<PurchasePlatformId, string>();
		productIds.Add(PurchasePlatformId.Internal, purchaseIdentifier.getName());
		
		addPlatform(PurchasePlatformId.Android, "androidId", purchaseIdentifier);
		addPlatform(PurchasePlatformId.iOS, "iOSId", purchaseIdentifier);
		addPlatform(PurchasePlatformId.Windows, "windowsId", purchaseIdentifier);
		addPlatform(PurchasePlatformId.SamsungStore, "samsungId", purchaseIdentifier);
		addPlatform(PurchasePlatformId.AmazonStore, "amazonId", purchaseIdentifier);
	}

	/// <summary>
	/// This id is always present, since the constructor adds it first.
	/// </summary>
	public string internalProductId { get { return productIds[PurchasePlatformId.Internal]; } }

	private void addPlatform(PurchasePlatformId platform, string neuronName, Neuron productNeuron)
	{
		Neuron platformProductNeuron = productNeuron.tryGetNeuron(neuronName);
		// A missing child or empty text is skipped, so hasID returns false for that store.
		if (platformProductNeuron == null || platformProductNeuron.Text == null || platformProductNeuron.Text.Length == 0)
			return;

		productIds.Add(platform, platformProductNeuron.Text);
	}


	public bool hasID(PurchasePlatformId platform)
	{
		return productIds.ContainsKey(platform);
	}

	/// <summary>
	/// Returns an empty string, not null, for a store without an id.
	/// </summary>
	public string getID(PurchasePlatformId platform)
	{
		if (productIds.ContainsKey(platform))
			return productIds[platform];
		else
			return string.Empty;
	}

	/// <summary>
	/// Checks every stored id, the internal one included.
	/// </summary>
	public bool doesMatchId(string unIdentifiedId)
	{
		foreach (string id in productIds.Values)
		{
			if (unIdentifiedId == id)
				return true;
		}

		return false;
	}

	public bool doesMatchId(string unIdentifiedId, PurchasePlatformId platform)
	{
		return productIds.ContainsKey(platform) && productIds[platform] == unIdentifiedId;
	}
}
