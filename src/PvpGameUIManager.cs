/*
 * Builds the in-match PvP header and a ready panel that shows whose turn it is, keeping the game
 * paused through GameData.isPause until a countdown in Update calls pvpStart. initPvpGameUI reads
 * both players' info from GPGSManager. The side marked isFirst gets the arrow, the PLAY badge and
 * the ready panel's icon and name. The other side's badge shows its earlier clear or fail result,
 * or is hidden if it has none. The countdown is 2 seconds, or 3 when the enemy goes first.
 */
using UnityEngine;

public class PvpGameUIManager : MonoBehaviour {

    /// <summary>
    /// Badge states; any value other than PLAY or CLEAR shows the failed sprite.
    /// </summary>
    public enum PVP_RESULT {

        PLAY,
        CLEAR,
        FAILED
    }

    public UILabel stageLabel;
    public UISprite playerIcon;
    public GameObject playerArrow;
    public UILabel playerNameLabel;
    public UISprite playerResult;

    public UISprite enemyIcon;
    public GameObject enemyArrow;
    public UILabel enemyNameLabel;
    public UISprite enemyResult;

    public GameObject enemyTurnPanel;
    public GameObject enemyTurnOn;

    public GameObject readyPanel;
    public UISprite readyBg;
    public UISprite readyIcon;
    public UILabel readyLabel;
    public UILabel readyStageLabel;

    /// <summary>
    /// Countdown state: armed by initPvpGameUI, disarmed after pvpStart fires.
    /// </summary>
    bool _isCheckTime;
    float _nowTime;
    float _maxTime;

    void Update () {

        if (_isCheckTime) {
            // _nowTime is incremented after the check, so pvpStart runs on the first frame that
            // begins with at least _maxTime accumulated, then the countdown disarms.
            if (_nowTime >= _maxTime) {
                pvpStart ();
                _nowTime = 0;
                _isCheckTime = false;
            }

            _nowTime += Time.deltaTime;
        }
    }

    public void setPlayerResult (PVP_RESULT pvpResult) {

        if (pvpResult == PVP_RESULT.PLAY) {
            playerResult.spriteName = "ui_pvp_text_play";

        } else if (pvpResult == PVP_RESULT.CLEAR) {
            playerResult.spriteName = "ui_pvp_text_clear";

        } else {
            playerResult.spriteName = "ui_pvp_text_failed";
        }
    }

    public void setEnemyResult (PVP_RESULT pvpResult) {

        if (pvpResult == PVP_RESULT.PLAY) {
            enemyResult.spriteName = "ui_pvp_text_play";

        } else if (pvpResult == PVP_RESULT.CLEAR) {
            enemyResult.spriteName = "ui_pvp_text_clear";

        } else {
            enemyResult.spriteName = "ui_pvp_text_failed";
        }
    }

    public void initPvpGameUI () {

        readyPanel.SetActive (true);
        enemyTurnPanel.SetActive (false);
        // Only Korean gets the _kr sprites; every other language falls back to the _en ones.
        if (LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN) {
            enemyTurnPanel.GetComponent<UISprite>().spriteName = "ui_pvp_text_rivalturn_kr";
            enemyTurnOn.GetComponent<UISprite>().spriteName = "ui_pvp_text_rivalturn_on_kr";
        } else {
            enemyTurnPanel.GetComponent<UISprite>().spriteName = "ui_pvp_text_rivalturn_en";
            enemyTurnOn.GetComponent<UISprite>().spriteName = "ui_pvp_text_rivalturn_on_en";
        }

        // Both arrows are hidden first and exactly one is re-shown in the branch below.
        playerArrow.SetActive (false);
        enemyArrow.SetActive (false);

        _nowTime = 0;
        _isCheckTime = true;
        _maxTime = 2f;

        // The extra second when the enemy starts gives more time to read the rival-turn ready
        // screen.
        if (GPGSManager.getInstance().enemyInfo.isFirst) {
            _maxTime = 3f;
        }

        Debug.Log ("GPGS UI SHOW TOP");

        // Game logic stays paused until pvpStart clears this flag.
        GameData.getInstance().isPause = true;

        GPGSManager.PlayerInfo playerInfo = GPGSManager.getInstance().playerInfo;
        GPGSManager.PlayerInfo enemyInfo = GPGSManager.getInstance().enemyInfo;

        // Round number shown is playCount + 1, the same offset the result popup uses.
        int playCount = GPGSManager.getInstance().pvpData.playCount + 1;
        stageLabel.text = playCount.ToString();
        readyStageLabel.text = playCount.ToString();

        playerIcon.spriteName = "ui_character_icon_" + GameData.getInstance().selectedTrain.ToString();
        enemyIcon.spriteName = "ui_character_icon_" + enemyInfo.trainID.ToString();

        playerNameLabel.text = playerInfo.name;
        enemyNameLabel.text = enemyInfo.name;

        // Both badges are re-enabled first, so a badge hidden for a null result in the previous
        // round comes back.
        playerResult.enabled = true;
        enemyResult.enabled = true;

        if (playerInfo.isFirst) {
            
            playerArrow.SetActive (true);
            readyBg.spriteName = "ui_pvp_in_ready_bg";

            setPlayerResult (PVP_RESULT.PLAY);

            readyIcon.spriteName = "ui_character_icon_" + GameData.getInstance().selectedTrain.ToString();
            readyLabel.text = playerInfo.name;

            // isClear is nullable: null hides the opponent's badge, true shows CLEAR and false
            // shows FAILED.
            if (enemyInfo.isClear == null) {
                enemyResult.enabled = false;
            } else if (enemyInfo.isClear == true) {
                setEnemyResult (PVP_RESULT.CLEAR);
            } else {
                setEnemyResult (PVP_RESULT.FAILED);
            }

        } else {

            enemyArrow.SetActive (true);
            // The rival-turn panel is shown only when the enemy moves first.
            enemyTurnPanel.SetActive (true);
            readyBg.spriteName = "ui_pvp_in_ready_bg_enemy";

            setEnemyResult (PVP_RESULT.PLAY);

            readyIcon.spriteName = "ui_character_icon_" + enemyInfo.trainID.ToString();
            readyLabel.text = enemyInfo.name;

            if (playerInfo.isClear == null) {
                playerResult.enabled = false;
            } else if (playerInfo.isClear == true) {
                setPlayerResult (PVP_RESULT.CLEAR);
            } else {
                setPlayerResult (PVP_RESULT.FAILED);
            }
        }
    }

    /// <summary>
    /// Unpauses the game and hides the ready panel; called by the Update countdown.
    /// </summary>
    public void pvpStart () {
        GameData.getInstance().isPause = false;
        readyPanel.SetActive (false);
    }
}
