/*
 * Fills the match-wait screen. initPvpMatch shows the local player's icon, name, win count and
 * tier, puts an animated placeholder in the opponent slot, and picks a title sprite by language
 * and pvpLevel. Friend matches replace that title, shift the layout and show the room name.
 * updateEnemyInfo swaps the placeholder for the opponent's details and then calls the callback
 * stored by initPvpMatch, so initPvpMatch must run first.
 */
using System;
using UnityEngine;

public class PvpPopupMatchManager : MonoBehaviour {

    public GameObject worldMatchPanel;
    public GameObject friendMatchPanel;
    public UILabel friendRoomNameLabel;
    public UISprite matchTitle;

    public UISprite playerIcon;
    public GameObject playerTier;
    public UILabel playerNameLabel;
    public UISprite playerResult;
    public UILabel playerWinLabel;

    public UISprite enemyIcon;
    public GameObject enemyTier;
    public GameObject enemyEmptyIcon;
    public UILabel enemyNameLabel;
    public UISprite enemyResult;
    public UILabel enemyWinLabel;

    public UILabel descriptionLabel;

    /// <summary>
    /// Callback from the lobby, called at the end of updateEnemyInfo.
    /// </summary>
    System.Action _activeMatching;

    public void initPvpMatch (System.Action activeMatching, bool isFriendPvp = false, string roomName = "") {

        GPGSManager.PlayerInfo playerInfo = GPGSManager.getInstance().playerInfo;

        _activeMatching = activeMatching;

        playerIcon.spriteName = "ui_character_icon_" + GameData.getInstance().selectedTrain.ToString();
        playerNameLabel.text = playerInfo.name;
        playerWinLabel.text = GameData.getInstance().playData.pvpWinCount.ToString();

        enemyNameLabel.enabled = false;
        enemyWinLabel.text = "0";
        enemyTier.SetActive (false);

        // The tier sprite name is ui_pvp_level followed by the level GPGSManager computes from the
        // win count.
        int pvpTierLevel = GPGSManager.getInstance().getPvpTierLevel(GameData.getInstance().playData.pvpWinCount);
        playerTier.GetComponent<UISprite>().spriteName = "ui_pvp_level" + pvpTierLevel.ToString ();

        string emptyIconAniName = "ui_pvp_empty_";
        enemyEmptyIcon.SetActive (true);
        // The placeholder animation is registered once, with 12 frames at 0.1 seconds each, then
        // looped on every init.
        if (!enemyEmptyIcon.GetComponent<AnimationManager>().existAnimationName(emptyIconAniName)) {
            enemyEmptyIcon.GetComponent<AnimationManager>().setAnimation(AnimationManager.SPRITE_TYPE.NGUI, emptyIconAniName, 12, 0.1f, false);
        }
        enemyEmptyIcon.GetComponent<AnimationManager>().playAnimationLoop(emptyIconAniName);

        descriptionLabel.text = LanguageManager.getInstance().getConnectingRoom();

        GPGSManager.PVP_LEVEL pvpLevel = GPGSManager.getInstance().pvpData.pvpLevel;
        // Any level other than EASY or NORMAL uses the higher title.
        if (LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN) {
            if (pvpLevel == GPGSManager.PVP_LEVEL.EASY) {
                matchTitle.spriteName = "ui_pvp_match_text_beginner_kr";
            } else if (pvpLevel == GPGSManager.PVP_LEVEL.NORMAL) {
                matchTitle.spriteName = "ui_pvp_match_text_middle_kr";
            } else {
                matchTitle.spriteName = "ui_pvp_match_text_higher_kr";
            }
        } else {
            if (pvpLevel == GPGSManager.PVP_LEVEL.EASY) {
                matchTitle.spriteName = "ui_pvp_match_text_beginner_en";
            } else if (pvpLevel == GPGSManager.PVP_LEVEL.NORMAL) {
                matchTitle.spriteName = "ui_pvp_match_text_middle_en";
            } else {
                matchTitle.spriteName = "ui_pvp_match_text_higher_en";
            }
        }

        // Friend matches override the level title chosen above and move the title and world panel.
        if (isFriendPvp) {

            matchTitle.transform.localPosition = new Vector3 (0, 53, 0);
            worldMatchPanel.transform.localPosition = new Vector3 (0, -3, 0);

            if (LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN) {
                matchTitle.spriteName = "ui_pvp_match_text_match_kr";
            } else {
                matchTitle.spriteName = "ui_pvp_match_text_match_en";
            }

            friendMatchPanel.SetActive (true);
            friendRoomNameLabel.text = roomName;

        } else {

            matchTitle.transform.localPosition = new Vector3 (0, 45, 0);
            worldMatchPanel.transform.localPosition = new Vector3 (0, 0, 0);

            friendMatchPanel.SetActive (false);
        }
    }

    public void updateEnemyInfo () {

        GPGSManager.PlayerInfo enemyInfo = GPGSManager.getInstance().enemyInfo;

        enemyEmptyIcon.SetActive (false);

        enemyNameLabel.enabled = true;
        enemyTier.SetActive (true);

        int pvpTierLevel = GPGSManager.getInstance().getPvpTierLevel(GPGSManager.getInstance().enemyInfo.winCount);
        enemyTier.GetComponent<UISprite>().spriteName = "ui_pvp_level" + pvpTierLevel.ToString ();

        if (LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN) {
            // Only Korean shows a waiting message; other languages clear the label.
            descriptionLabel.text = "상대방 입장중...";
        } else {
            descriptionLabel.text = string.Empty;
        }

        enemyIcon.spriteName = "ui_character_icon_" + enemyInfo.trainID.ToString();
        enemyNameLabel.text = enemyInfo.name;
        enemyWinLabel.text = enemyInfo.winCount.ToString();

        // Signals the lobby that an opponent is shown, which hides its close button.
        _activeMatching ();
    }
}
