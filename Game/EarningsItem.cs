using UnityEngine;

/// <summary>
/// One row of the score screen: a quantity and the gold it earns at m_valuePerUnit each. Setting
/// Quantity works out Earnings; rows showing a total set Earnings directly. Both labels are
/// optional.
/// </summary>
public class EarningsItem : MonoBehaviour
{
	[SerializeField]
	private TextMesh m_quantityText = null;

	[SerializeField]
	private TextMesh m_earningsText = null;

	// Gold for each unit of the quantity.
	[SerializeField]
	private int m_valuePerUnit = 0;

	// Appended to the quantity, for example "%".
	[SerializeField]
	private string m_units = string.Empty;

	private int m_quantity;
	private int m_earnings;

	public int Quantity
	{
		get
		{
			return m_quantity;
		}
		set
		{
			m_quantity = value;
			if (m_quantityText != null)
			{
				m_quantityText.text = m_quantity.ToString("#,##0") + m_units;
			}
			Earnings = m_quantity * m_valuePerUnit;
		}
	}

	public int Earnings
	{
		get
		{
			return m_earnings;
		}
		set
		{
			m_earnings = value;
			if (m_earningsText != null)
			{
				m_earningsText.text = m_earnings.ToString("#,##0");
			}
		}
	}
}
