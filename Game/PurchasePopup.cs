using UnityEngine;

/// <summary>
/// Popup panel for a locked court: unlock it with gold, or buy it from the store. The play menu
/// sets Location before opening the panel. Its buttons are FrontEndButtons named UnlockWithCoins,
/// UnlockPurchase and Cancel, whose release messages ("On" + name) reach the handlers below.
/// Every choice goes back to the previous panel; a store purchase unlocks the court later, when
/// the play menu hears of it.
/// </summary>
public class PurchasePopup : MonoBehaviour
{
	[SerializeField]
	private TextMesh m_title = null;

	[SerializeField]
	private TextMesh m_description = null;

	[SerializeField]
	private GoldValue m_coinPrice = null;

	// The gold button, shown only while the player has enough gold.
	[SerializeField]
	private GameObject m_coinsButton = null;

	private LocationLock m_location;

	public LocationLock Location
	{
		get
		{
			return m_location;
		}
		set
		{
			m_location = value;
			Refresh();
		}
	}

	private void Update()
	{
		if (m_location != null && m_coinsButton.activeSelf != m_location.CanUnLock)
		{
			m_coinsButton.SetActive(m_location.CanUnLock);
		}
	}

	private void Refresh()
	{
		ProductData product = m_location.Product;
		m_title.text = product.title;
		m_description.text = product.description;
		m_coinPrice.Value = product.virtualPrice;
		m_coinsButton.SetActive(m_location.CanUnLock);
	}

	private void OnUnlockWithCoins(FrontEndItem item)
	{
		if (m_location.BuyWithCoins())
		{
			item.goBack();
		}
	}

	private void OnUnlockPurchase(FrontEndItem item)
	{
		m_location.Purchase();
		item.goBack();
	}

	private void OnCancel(FrontEndItem item)
	{
		item.goBack();
	}
}
