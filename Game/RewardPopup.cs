/*
 * Popup that offers gold for a social action. The configured reward and text id are shown on the
 * popup. Accepting logs the event, opens the chosen URL when social data exists, timestamps the
 * event and credits the reward at most once. Declining only timestamps the event, and both choices
 * close the panel.
 */
using UnityEngine;

public class RewardPopup : MonoBehaviour
{
	[SerializeField]
	private RewardPopup.UrlDestination m_url;

	[SerializeField]
	private WordWrapScript m_content;

	[SerializeField]
	private GoldValue m_gold;

	[SerializeField]
	private GoldValue m_goldShadow;

	[SerializeField]
	private string m_contentId;

	[SerializeField]
	private string m_event = "like";

	[SerializeField]
	private int m_reward = 1000;

	private FrontEndPanel m_panel;

	private void Awake()
	{
		this.m_panel = base.gameObject.GetComponent<FrontEndPanel>();
		this.m_gold.Value = this.m_reward;
		this.m_goldShadow.Value = this.m_reward;
		this.m_content.TextID = this.m_contentId;
	}

	private void OnEnable()
	{
		// Repeats the Awake setup each time the popup is enabled again.
		this.m_panel = base.gameObject.GetComponent<FrontEndPanel>();
		this.m_gold.Value = this.m_reward;
		this.m_goldShadow.Value = this.m_reward;
		this.m_content.TextID = this.m_contentId;
	}

	private void OnNotNow(FrontEndItem item)
	{
		Settings.SetTimestamp(this.m_event);
		this.m_panel.goBack();
	}

	private void OnOk(FrontEndItem item)
	{
		AnalyticManager.logEvent(this.m_event);
		// Without social data no URL is opened, but the timestamp and reward below still apply.
		if (GameSocial.SocialData != null)
		{
			if (this.m_url == RewardPopup.UrlDestination.Facebook)
			{
				Application.OpenURL(GameSocial.SocialData.FacebookUrl);
			}
			else if (this.m_url == RewardPopup.UrlDestination.Store)
			{
				Application.OpenURL(GameSocial.SocialData.StoreUrl);
			}
			else if (this.m_url == RewardPopup.UrlDestination.Rate)
			{
				Application.OpenURL(GameSocial.SocialData.RateUrl);
			}
			else if (this.m_url == RewardPopup.UrlDestination.GooglePlus)
			{
				Application.OpenURL(GameSocial.SocialData.GooglePlusUrl);
			}
		}
		Settings.SetTimestamp(this.m_event);
		// Only "rated", "liked" and "googled" grant gold. Any other event name is just
		// timestamped.
		if (this.m_event == "rated")
		{
			// The flag check makes the reward one-time, so accepting again only reopens the page.
			if (!Settings.Rated)
			{
				Settings.TotalEarnings += this.m_reward;
			}
			Settings.Rated = true;
		}
		else if (this.m_event == "liked")
		{
			if (!Settings.Liked)
			{
				Settings.TotalEarnings += this.m_reward;
			}
			Settings.Liked = true;
		}
		else if (this.m_event == "googled")
		{
			if (!Settings.Googled)
			{
				Settings.TotalEarnings += this.m_reward;
			}
			Settings.Googled = true;
		}
		this.m_panel.goBack();
	}

	private enum UrlDestination
	{
		Facebook,
		Store,
		Rate,
		GooglePlus
	}
}
