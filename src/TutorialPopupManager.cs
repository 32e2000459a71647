/*
 * Shows a pausing tutorial popup for turn, double or triple turns that can only be closed once its
 * opening has finished. initTutorialPopup activates the object, restarts the background tweens,
 * sets GameData.isPause, and chooses the animation, description sprite and tip text.
 * completeOpenTutorial must be called before onClose has any effect. While the popup is enabled,
 * it keeps a TUTORIAL entry in GameData.popupTypeList.
 */
using UnityEngine;

public class TutorialPopupManager : MonoBehaviour
{
	public enum TUTORIAL_TYPE
	{
		TURN,
		DOUBLE,
		TRIPLE,
	}
	
	public UISprite title;
	public UISprite description;
	public tk2dSpriteAnimator tutorialAnimation;
	public GameObject tutorialBg;
	public UILabel tipLabel;
	
	void OnEnable()
	{
		// The Contains check keeps a single TUTORIAL entry even if the object is enabled more than
		// once.
		if (!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.TUTORIAL))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.TUTORIAL);
		}
	}
	
	void OnDisable()
	{
		if (GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.TUTORIAL))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.TUTORIAL);
		}
	}
	
	// Close Tutorial Popup 이벤트 핸들
	private System.Action _completeClosePopup;
	
	// Open Tutorial 완료되었는지
	private bool _isCompleteOpenTutorial = false;
	
	public void initTutorialPopup(TUTORIAL_TYPE type, System.Action completeClosePopup = null)
	{
		gameObject.SetActive(true);
		_isCompleteOpenTutorial = false;
		_completeClosePopup = completeClosePopup;
		
		tutorialBg.GetComponent<TweenPosition>().enabled = true;
		// Resetting both tweens replays the opening motion and fade on every open of the reused
		// object.
		tutorialBg.GetComponent<TweenPosition>().ResetToBeginning();
		
		tutorialBg.GetComponent<TweenAlpha>().enabled = true;
		tutorialBg.GetComponent<TweenAlpha>().ResetToBeginning();
		
		// pause true
		GameData.getInstance().isPause = true;
		
		string titleSpriteName = string.Empty;
		string descriptionSpriteName = string.Empty;
		string tipText = string.Empty;
		
		if (type == TUTORIAL_TYPE.TURN)
		{
			tutorialAnimation.Play("tutorial_turn");
			descriptionSpriteName = "ui_in_stage_tutorial_text_turn";
			tipText = LanguageManager.getInstance().getTipTurn();
		}
		else if (type == TUTORIAL_TYPE.DOUBLE)
		{
			tutorialAnimation.Play("tutorial_double");
			descriptionSpriteName = "ui_in_stage_tutorial_text_doubleturn";
			tipText = LanguageManager.getInstance().getTipDouble();
		}
		else if (type == TUTORIAL_TYPE.TRIPLE)
		{
			tutorialAnimation.Play("tutorial_triple");
			descriptionSpriteName = "ui_in_stage_tutorial_text_tripleturn";
			tipText = LanguageManager.getInstance().getTipTriple();
		}
		
		if (LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN)
		{
			titleSpriteName = "ui_in_stage_tutorial_text_tutorial_kr";
		}
		else
		{
			titleSpriteName = "ui_in_stage_tutorial_text_tutorial_en";
			// Non-Korean languages use English sprites; only the description gets "_en" appended,
			// because each title name already carries its language.
			descriptionSpriteName += "_en";
		}
		
		title.spriteName = titleSpriteName;
		description.spriteName = descriptionSpriteName;
		tipLabel.text = tipText;
	}
	
	public void completeOpenTutorial()
	{
		_isCompleteOpenTutorial = true;
	}
	
	public void onClose() // 닫기버튼
	{
		// 애니메이션이 모두 완료 된후에 x버튼 클릭 가능
		if (_isCompleteOpenTutorial)
		{
			// The callback runs before the game is unpaused and before deactivation, and
			// deactivation removes the TUTORIAL entry through OnDisable.
			if (_completeClosePopup != null)
			{
				_completeClosePopup();
			}
			
			// pause false
			GameData.getInstance().isPause = false;
			
			gameObject.SetActive(false);
		}
	}
	
} // class
