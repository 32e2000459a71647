/*
 * Represents one tail cell on the character screen. initTailCell stores the tail ID and a
 * selection callback, picks the locked or unlocked icon and sets the highlight. onSelectTail then
 * sends the stored tail ID back through that callback.
 */
using UnityEngine;
using System;

public class CharacterTailCellManager : MonoBehaviour 
{
	public GameObject	cell;
	public GameObject	cellOn;
	public GameObject	tailIcon;

	public GameObject	levelText;
	public GameObject	levelLabel;

	private GameData.TAIL_ID	_tailID;
	private bool				_isActiveCell;
	private bool				_isLock;
	private Action<GameData.TAIL_ID>	_selectTail;

//////////////////////////////////////////

	#region PUBLIC_FUNCTION

	public void initTailCell(GameData.TAIL_ID tailID, bool isLock, bool isSelected, Action<GameData.TAIL_ID> selectTail)
	{
		levelText.SetActive(false);
		levelLabel.SetActive(false);

		cellOn.SetActive(false);
		_selectTail = selectTail;

		_tailID = tailID;
		_selectTail = selectTail;

		if(isLock)
		{
			tailIcon.GetComponent<UISprite>().spriteName = "ui_tail_icon_" + tailID.ToString() + "_off";
		}
		else
		{
			tailIcon.GetComponent<UISprite>().spriteName = "ui_tail_icon_" + tailID.ToString();
		}

		updateTailCell(isSelected);
	}

	/// <summary>
	/// A selected cell uses the tail_off frame and an unselected one uses the tail_lock frame,
	/// whatever the tail's lock state.
	/// </summary>
	public void updateTailCell(bool isSelected)
	{
		if(isSelected)
		{
			cell.GetComponent<UISprite>().spriteName = "ui_character_info_tail_off";
		}
		else
		{
			cell.GetComponent<UISprite>().spriteName = "ui_character_info_tail_lock";
		}
	}

	/// <summary>
	/// initTailCell must run before this, because the callback is set only there.
	/// </summary>
	public void onSelectTail()
	{
		_selectTail(_tailID);
	}

	#endregion
}
