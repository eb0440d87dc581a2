/// <summary>
/// One service's application id and secret, as kept in GameSocialData. m_name is the service the
/// pair belongs to ("tapjoy").
/// </summary>
[System.Serializable]
public class AppId
{
	public string m_name = string.Empty;
	public string m_id = string.Empty;
	public string m_secret = string.Empty;
}
