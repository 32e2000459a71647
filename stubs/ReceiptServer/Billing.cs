// Stand-in for the phone's billing service (the store's purchase sheet and purchase history). It
// answers unpaid: a purchase fails and a restore finds nothing, told to the scene's NativeConnect
// object the way the phone's messages reach it.
using System.Reflection;
using UnityEngine;

public static class Billing
{
	public static void Buy(int itemIndex)
	{
		Debug.Log("BILLING BUY ITEM " + itemIndex + " = NOT PAID");
		_sendNativeMessage("failedPurchaseItem", itemIndex.ToString());
	}

	public static void Restore()
	{
		Debug.Log("BILLING RESTORE = NO PURCHASES");
		_sendNativeMessage("restoreEmpty", string.Empty);
	}

	private static void _sendNativeMessage(string methodName, string message)
	{
		GameObject nativeObject = GameObject.Find("NativeConnect");
		if(nativeObject == null)
		{
			Debug.LogWarning("BILLING NO NativeConnect OBJECT FOR " + methodName);
			return;
		}

		MethodInfo method = typeof(NativeConnect).GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		method.Invoke(nativeObject.GetComponent<NativeConnect>(), new object[] { message });
	}
}
