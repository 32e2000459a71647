/*
 * Shows the player's current PvP tier, progress toward the next tier, and a scrolling list of tier
 * icons. While enabled, the popup registers PVP_TIER in GameData.popupTypeList and removes it on
 * disable. initPvpTierPopup must run first: it stores the close callback, fills the gauge from the
 * win count and builds five three-icon rows, covering levels 1–15, only once. onClose invokes that
 * callback and destroys the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvpTierPopupManager : MonoBehaviour {
	public GameObject cellPrefab;
	public GameObject cellPanel;
	public GameObject grid;
	public GameObject scrollView;
	public GameObject scrollBar;
	public GameObject nowTierIcon;
	public GameObject nextTierIcon;
	public UISprite nowTierGauge;
	public UILabel nowTierLabel;

	//==================================================
	// VARIABLE
	//==================================================
	private System.Action _closePvpTierPopup;
	/// <summary>
	/// Holds the created rows. A non-empty list stops later init calls from building duplicates.
	/// </summary>
	private List<GameObject> _cellList = new List<GameObject>();
	private readonly float PVP_TIER_CELL_SIZE = 125;
	//==================================================
	// METHOD
	//==================================================
	private void Start() {
	}

	/// <summary>
	/// Maps the scroll bar value onto y from 52 down to -320 every frame. For example, 0.5 gives 52
	/// - 372 × 0.5 = -134.
	/// </summary>
	private void Update() {
		float maxPosition = 52;
		float minPosition = -320;
		float dPosition = maxPosition - minPosition;

		float nowScrollBarValue = scrollBar.GetComponent<UIProgressBar>().value;
		scrollBar.transform.localPosition = new Vector3(255, maxPosition - dPosition * nowScrollBarValue, 0);
	}

	private void OnEnable() {
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.PVP_TIER)) {
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.PVP_TIER);
		}
	}

	private void OnDisable() {
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.PVP_TIER)) {
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.PVP_TIER);
		}
	}

	//==================================================
	// PUBLIC METHOD
	//==================================================
	public void initPvpTierPopup(System.Action closePvpTierPopup) {
		int nowTier = GPGSManager.getInstance().getPvpTierLevel(GameData.getInstance().playData.pvpWinCount);

		_closePvpTierPopup = closePvpTierPopup;

		// Tier 15 or higher shows a full gauge and hides the next-tier icon and the progress
		// label.
		if(nowTier >= 15) {
			nowTierIcon.GetComponent<UISprite>().spriteName = "ui_pvp_level" + nowTier;
			nowTierGauge.fillAmount = 1;
			nextTierIcon.SetActive(false);
			nowTierLabel.enabled = false;
		} else {
			int nextTier = nowTier + 1;

			nowTierIcon.GetComponent<UISprite>().spriteName = "ui_pvp_level" + nowTier;
			nextTierIcon.GetComponent<UISprite>().spriteName = "ui_pvp_level" + nextTier;

			// Progress is raw wins over the next tier's max exp. For example, 12 wins against 20
			// shows "12/20" and fills 0.6.
			int nowPvpExp = GameData.getInstance().playData.pvpWinCount;
			int nextPvpExp = GPGSManager.getInstance().getPvpTierMaxExp(nextTier);
			nowTierLabel.text = nowPvpExp + "/" + nextPvpExp;
			
			nowTierGauge.fillAmount = (float)nowPvpExp / (float)nextPvpExp;
		}

		float nextInitPositionY = 0;
		// Rows are stacked 125 apart, at y 0, -125, -250, -375 and -500.
		if(_cellList.Count == 0) {
			for(int i=0; i<5; i++) {
				GameObject cell = Instantiate(cellPrefab);
				cell.transform.parent = cellPanel.transform;
				cell.transform.localScale = new Vector3(4, 4, 1);
				cell.transform.localPosition = new Vector3(-25, 0 - nextInitPositionY, 0);
				cell.GetComponent<PvpTierCellManager>().initPvpTierCell(i);

				nextInitPositionY += PVP_TIER_CELL_SIZE;

				_cellList.Add(cell);
			}
		}

		// The scroll view is reset before the grid is repositioned.
		scrollView.GetComponent<UIScrollView>().ResetPosition();
		grid.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Throws if initPvpTierPopup never set the callback. Destroying the popup triggers OnDisable,
	/// which removes PVP_TIER.
	/// </summary>
	public void onClose() {
		_closePvpTierPopup.Invoke();
		Destroy(this.gameObject);
	}
}
