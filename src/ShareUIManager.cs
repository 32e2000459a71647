using UnityEngine;

/// <summary>
/// The frame drawn over the game screen for a moment while the share picture is taken: the
/// score, whose best it is (the player's or the train's) and the train.
/// </summary>
public class ShareUIManager : MonoBehaviour
{
	public UILabel				scoreLabel;
	public UISprite				bestSprite;
	public UISprite				titleSprite;
	public tk2dSpriteAnimator	train;

	#region PUBLIC_FUNCTION

	public void initShareUI(bool isCharacterBest, int score)
	{
		string languageSuffix = LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN ? "_kr" : "_en";
		GameData.TRAIN_ID trainID = GameData.getInstance().selectedTrain;

		scoreLabel.text = score.ToString();
		bestSprite.spriteName = (isCharacterBest ? "ui_share_best_train" : "ui_share_best") + languageSuffix;
		titleSprite.spriteName = "ui_share_title" + languageSuffix;
		train.Play("train_" + trainID.ToString() + "_left");
	}

	#endregion
}
