using UnityEngine;

/// <summary>
/// The station the run leaves from: it stands by in the look of the selected map until the train
/// has pulled out, then plays its departure (the signal and the flag).
/// </summary>
public class StationManager : MonoBehaviour
{
	#region public methods.
	//a new run: the station of the selected map, standing by
	public void updateStationAnimation()
	{
		GetComponent<tk2dSpriteAnimator>().Play("station_" + GameData.getInstance().selectedMap.ToString());
	}

	//the train has left the station
	public void startStationAnimation()
	{
		GetComponent<tk2dSpriteAnimator>().Play("station_" + GameData.getInstance().selectedMap.ToString() + "_start");
	}
	#endregion
}
