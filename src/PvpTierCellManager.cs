/*
 * Fills one row of the tier list with three consecutive tier icons, using index*3+1 to index*3+3:
 * row 0 shows levels 1–3, row 1 shows 4–6, and so on.
 */
using UnityEngine;

public class PvpTierCellManager : MonoBehaviour {
	public UISprite icon1;
	public UISprite icon2;
	public UISprite icon3;

	//==================================================
	// METHOD
	//==================================================
	public void initPvpTierCell(int index) {
		int icon1Index = index * 3 + 1;
		int icon2Index = index * 3 + 2;
		int icon3Index = index * 3 + 3;

		icon1.spriteName = "ui_pvp_level" + icon1Index;
		icon2.spriteName = "ui_pvp_level" + icon2Index;
		icon3.spriteName = "ui_pvp_level" + icon3Index;
	}
}
