/*
 * Writes any string passed to CallFromAndorid to the Unity log.
 */
using UnityEngine;

public class AndroidNative : MonoBehaviour {
	
	public void CallFromAndorid(string message)
	{
		Debug.Log(message);
	}
}
