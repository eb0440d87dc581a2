/*
 * Plain holder for one store purchase, filled field by field from the billing JSON reply.
 */
using UnityEngine;

[System.Serializable]
public class PurchaseData
{
	public string orderId;
	public string packageName;
	public string productId;
	public long purchaseTime;
	public int state;
	public string payload;
	public string token;
}
