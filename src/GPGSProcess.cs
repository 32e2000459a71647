/*
 * Runs the PvP connection handshake and match loop from Unity's per-frame Update, reading and
 * advancing the pvpState held by the GPGSManager singleton. Once per REQUEST_DELAY, the current
 * state issues its request; most of these sends are skipped once that state's SEND_OK flag in
 * connectStepList is set. When both SEND_OK and RECEIVE_OK for the current state are true, a
 * per-state completion step runs, both flags are cleared and the state usually moves to the next
 * enum value. Two timers that tick every frame drop a connection stuck in CONNECTING after 60
 * seconds and disconnect the enemy after 7.5 seconds during play.
 */
using System;
using UnityEngine;

public class GPGSProcess : MonoBehaviour {

    /// <summary>
    /// Seconds since the last request tick. It is reset after each tick, so the state machine below
    /// runs once per REQUEST_DELAY rather than once per frame.
    /// </summary>
    float _nowTime = 0;

    void Start () {

    }

    /// <summary>
    /// Times out a connection that stays in CONNECTING: once connectTime reaches 60 seconds it
    /// disconnects and zeroes the counter. The counter grows in every state and is only reset here,
    /// so time already accumulated before CONNECTING counts toward the 60 seconds.
    /// </summary>
    void _checkConnecting () {

        if (GPGSManager.getInstance().pvpData.pvpState == GPGSManager.PVP_STATE.CONNECTING) {

            if (GPGSManager.getInstance().pvpData.connectTime >= 60f) {
                GPGSManager.getInstance().GPGSDisconnect();
                GPGSManager.getInstance().pvpData.connectTime = 0;
            }
        }

        GPGSManager.getInstance().pvpData.connectTime += Time.deltaTime;
    }

    void Update () {

        _checkConnecting ();

        // 게임중 적팀 접속 체크
        if (GPGSManager.getInstance().pvpData.pvpState == GPGSManager.PVP_STATE.PLAY_GAME) {
            // Watchdog for the running match: when checkDisconnectTime reaches 7.5 seconds, the
            // timeout is logged to analytics as pvp_overtime and the enemy is disconnected. The
            // counter only advances while in PLAY_GAME and is zeroed on READY_GAME entry and
            // completion.
            if (GPGSManager.getInstance().checkDisconnectTime >= 7.5f) {   
                AnalyticsManager.getInstance().sendGoogleAnalytics (AnalyticsManager.ANALYTICS_CATEGORY.pvp, 
                                                                    AnalyticsManager.ANALYTICS_ACTION.pvp_connect, 
                                                                    AnalyticsManager.ANALYTICS_LABEL.pvp_overtime);
                GPGSManager.getInstance().disconnectEnemy ();
            }

            GPGSManager.getInstance().checkDisconnectTime += Time.deltaTime;
        }

        // Request tick. For example, with a REQUEST_DELAY of 0.5, the switch and completion check
        // run on the first frame after at least half a second has accumulated.
        if (_nowTime >= GPGSManager.getInstance().REQUEST_DELAY) {

            switch (GPGSManager.getInstance().pvpData.pvpState) {

            // CONNECTING and COMPLETE_RESULT_POPUP send nothing on the tick, but the completion
            // check below still runs for them.
            case GPGSManager.PVP_STATE.CONNECTING:
                break;

            case GPGSManager.PVP_STATE.INSERT_ROOM:
                _sendInsertRoom ();
                break;

            case GPGSManager.PVP_STATE.CHECK_FIRST:
                _sendCheckFirst ();
                break;

            case GPGSManager.PVP_STATE.FIX_FIRST:
                _sendFixFirst ();
                break;

            case GPGSManager.PVP_STATE.READY_GAME:
                // On the first READY_GAME tick, checkDisconnectTime is zeroed. isInitConnectTime
                // keeps later ticks in the same state from resetting it again, and READY_GAME
                // completion clears the flag for the next match.
                if (!GPGSManager.getInstance().isInitConnectTime) {
                    GPGSManager.getInstance().checkDisconnectTime = 0;
                    GPGSManager.getInstance().isInitConnectTime = true;
                }
                _sendReadyGame ();
                break;

            case GPGSManager.PVP_STATE.PLAY_GAME:
                // Only the first player reports the result, and only after isConclusionResult is
                // set. isClear is read with .Value, so it must hold a value by then.
                // _sendCheckEnemy has no SEND_OK guard and is sent on every PLAY_GAME tick.
                if (GPGSManager.getInstance().playerInfo.isFirst && 
                    GPGSManager.getInstance().playerInfo.isConclusionResult) {
                    _sendPlayGameResult (GPGSManager.getInstance().playerInfo.isClear.Value);
                }
                _sendCheckEnemy ();
                break;

            case GPGSManager.PVP_STATE.RESULT_POPUP:
                _sendResultPopup ();
                break;

            case GPGSManager.PVP_STATE.COMPLETE_RESULT_POPUP:
                break;

            case GPGSManager.PVP_STATE.REQUEST_REMATCH:
                _sendRequestRematch ();
                break;

            case GPGSManager.PVP_STATE.COMPLETE_REQUEST_REMATCH:
                Debug.Log ("GPGS PROCESS COMPLETE REQUEST REMATCH");
                // Unlike the guarded helpers, this rematch send repeats on every tick while in
                // COMPLETE_REQUEST_REMATCH.
                _sendRematch ();
                break;
            }

            GPGSManager.PVP_STATE pvpState = GPGSManager.getInstance().pvpData.pvpState;
            // The enum's integer value is the index into connectStepList, so PVP_STATE values must
            // line up with that list's entries.
            int pvpStateIndex = Convert.ToInt32 (pvpState);
            // A step completes only when this side has sent and has received the peer's reply for
            // the same state.
            if (GPGSManager.getInstance().connectStepList[pvpStateIndex][GPGSManager.REQUEST_STATE.RECEIVE_OK] && 
                GPGSManager.getInstance().connectStepList[pvpStateIndex][GPGSManager.REQUEST_STATE.SEND_OK]) {

                Debug.Log ("GPGS PROCESS NOW STATE = " + pvpState.ToString());

                bool isNextStep = true;

                if (pvpState == GPGSManager.PVP_STATE.CHECK_FIRST) {
                    // The enemy gets the opposite value, so exactly one side is marked first on
                    // this client.
                    bool isFirst = _getIsFirstPlayer ();
                    Debug.Log ("GPGS PROCESS CHECHK IS FIRST PLAYER = " + isFirst);
                    GPGSManager.getInstance().playerInfo.isFirst = isFirst;
                    GPGSManager.getInstance().enemyInfo.isFirst = !isFirst;

                } else if (pvpState == GPGSManager.PVP_STATE.FIX_FIRST) {
                    Debug.Log ("GPGS PROCESS FIX FIRST");

                } else if (pvpState == GPGSManager.PVP_STATE.READY_GAME) {

                    // isUsePvpTicket keeps the ticket from being spent twice. It is set even for
                    // friend matches, where _usePvpTicket returns without spending.
                    if (!GPGSManager.getInstance().pvpData.isUsePvpTicket) {
                        _usePvpTicket ();
                        GPGSManager.getInstance().pvpData.isUsePvpTicket = true;
                    }

                    GameData.getInstance().playData.pvpPlayCount++;
                    GPGSManager.getInstance().isInitConnectTime = false;
                    GPGSManager.getInstance().checkDisconnectTime = 0;

                    // Starts the game through the main UI's start button handler after the play
                    // count and disconnect timer are updated.
                    GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().onSelectStartButton();
                    Debug.Log ("GPGS PROCESS READY GAME");

                } else if (pvpState == GPGSManager.PVP_STATE.RESULT_POPUP) {

                    // +1 인 이유는 다음 매치부터 표시되기 때문
                    int playCount = GPGSManager.getInstance().pvpData.playCount + 1;
                    bool isWin = GPGSManager.getInstance().pvpData.isWin;   

                    // The popup is activated before initPvpResultPopup so its component is live
                    // when initialised.
                    GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().pvpResultUI.SetActive(true);
                    GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().pvpResultUI.GetComponent<PvpResultPopupManager>().initPvpResultPopup(playCount, isWin, false, false);

                } else if (pvpState == GPGSManager.PVP_STATE.COMPLETE_RESULT_POPUP) {
                   // Completing the result popup triggers the rematch request but does not advance
                   // the state; isNextStep stays false and only the flags below are cleared.
                   GPGSManager.getInstance().sendRematch ();
                   isNextStep = false;
                }

                // Clearing both flags for this state's index lets the state's sends run again if
                // the same state is reached in a later match.
                GPGSManager.getInstance().connectStepList[pvpStateIndex][GPGSManager.REQUEST_STATE.RECEIVE_OK] = false;
                GPGSManager.getInstance().connectStepList[pvpStateIndex][GPGSManager.REQUEST_STATE.SEND_OK] = false;

                // Advances by enum order, for example CHECK_FIRST + 1 is FIX_FIRST, so the
                // handshake depends on the declaration order of PVP_STATE.
                if (isNextStep) {
                    GPGSManager.getInstance().pvpData.pvpState = 
                        GPGSManager.getInstance().pvpData.pvpState + 1;
                }
            }

            // The timer is reset on every tick, whether or not a step completed.
            _nowTime = 0;
        }

        _nowTime += Time.deltaTime;
    }

    /// <summary>
    /// Spends one world-match ticket: it decrements the in-memory count, stores it as a string
    /// under PVP_TICKET and flushes with updateSaveData. Friend matches return early and cost
    /// nothing.
    /// </summary>
    void _usePvpTicket () {

        if (GPGSManager.getInstance().pvpData.isFriendPvp) {
            return;
        }

        Debug.Log ("GPGS USE PVP TICKET = " + GameData.getInstance().playData.pvpTicket);

        GameData.getInstance().playData.pvpTicket--;
        SaveData.getInstance().setData (SaveData.SAVE_DATA.PVP_TICKET, GameData.getInstance().playData.pvpTicket.ToString());
        SaveData.getInstance().updateSaveData();
    }

    /// <summary>
    /// Decides turn order with a tie-break cascade: higher randomCount goes first; if equal, higher
    /// PvP win count; if equal, the higher textToUInt value of the name; then of the userID. For
    /// example, random 4 vs 4 and wins 10 vs 7 returns true. Each client runs these comparisons
    /// from its own side, so the two results are opposite when both see the same values.
    /// </summary>
    bool _getIsFirstPlayer () {
        int playerRandomCount = GPGSManager.getInstance().playerInfo.randomCount;
        int enemyRandomCount = GPGSManager.getInstance().enemyInfo.randomCount;
        bool result = false;

        if (playerRandomCount == enemyRandomCount) {
            
            // The player's wins come from local GameData, while the enemy's come from the received
            // enemyInfo.
            int playerWinCount = GameData.getInstance().playData.pvpWinCount;
            int enemyWinCount = GPGSManager.getInstance().enemyInfo.winCount;

            Debug.Log ("GPGS CHECK FIRST EQUAL RANDOM COUNT " + "  PLAYER = " + playerRandomCount + "   ENEMY = " + enemyRandomCount);

            if (playerWinCount != enemyWinCount) {

                Debug.Log ("GPGS CHECK FIRST WIN COUNT " 
                    + "  PLAYER = " + playerWinCount + "   ENEMY = " + enemyWinCount);

                if (playerWinCount > enemyWinCount) {
                    result = true;
                }

            } else {

                string playerName = GPGSManager.getInstance().playerInfo.name;
                string enemyName = GPGSManager.getInstance().enemyInfo.name;

                uint playerNameCount = GPGSManager.getInstance().textToUInt (playerName);
                uint enemyNameCount = GPGSManager.getInstance().textToUInt (enemyName);

                Debug.Log ("GPGS CHECK NAME " 
                    + "  PLAYER = " + playerName + "   ENEMY = " + enemyName);
                
                Debug.Log ("GPGS CHECK NAME COUNT " 
                    + "  PLAYER = " + playerNameCount + "   ENEMY = " + enemyNameCount);
                
                if (playerNameCount != enemyNameCount) {
                    // Same comparison as the counts above; the side with the greater name value
                    // goes first.
                    if (GPGSManager.getInstance().textToUInt (playerName) > GPGSManager.getInstance().textToUInt (enemyName)) {
                        result = true;
                    }

                } else {

                    string playerUserID = GPGSManager.getInstance().playerInfo.userID;
                    string enemyUserID = GPGSManager.getInstance().enemyInfo.userID;

                    uint playerUserIDCount = GPGSManager.getInstance().textToUInt (playerUserID);
                    uint enemyUserIDCount = GPGSManager.getInstance().textToUInt (enemyUserID);

                    Debug.Log ("GPGS CHECK USER ID " 
                        + "  PLAYER = " + playerUserIDCount + "   ENEMY = " + enemyUserIDCount);

                    if (playerUserIDCount != enemyUserIDCount) {

                        if (GPGSManager.getInstance().textToUInt (playerUserID) > GPGSManager.getInstance().textToUInt (enemyUserID)) {
                            result = true;
                        }

                    } else {

                        // 위의 모든 조건이 같을수는 없지만 혹시나 같을 수도 있기 때문에 방 나가기
                        GPGSManager.getInstance().leaveRoom ();
                        GameData.getInstance().getMainGame().showPopup(
                            PopupManager.POPUP_TYPE.OK,
                            LanguageManager.getInstance().getTranslateMessage(GameData.TRANSLATE_MESSAGE_TYPE.EXIT_USER),
                            null,
                            null);
                    }
                }
            }

        } else if (playerRandomCount > enemyRandomCount){
            // Strictly higher random count goes first; a lower one leaves result false.
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Sent without a SEND_OK check; the caller repeats it every tick in COMPLETE_REQUEST_REMATCH.
    /// </summary>
    void _sendRematch () {
        GPGSManager.getInstance().sendRematch ();
    }

    /// <summary>
    /// This and the guarded helpers below resend on every tick while the current state's SEND_OK
    /// flag is false and stop once it is set.
    /// </summary>
    void _sendRequestRematch () {
        if (!GPGSManager.getInstance().connectStepList[Convert.ToInt32(GPGSManager.getInstance().pvpData.pvpState)][GPGSManager.REQUEST_STATE.SEND_OK]) {
            GPGSManager.getInstance().sendRequestRematch ();
        }
    }

    /// <summary>
    /// Unguarded; Update calls it on every PLAY_GAME tick.
    /// </summary>
    void _sendCheckEnemy () {
        GPGSManager.getInstance().sendCheckEnemy ();
    }

    void _sendInsertRoom () {
        if (!GPGSManager.getInstance().connectStepList[Convert.ToInt32(GPGSManager.getInstance().pvpData.pvpState)][GPGSManager.REQUEST_STATE.SEND_OK]) {
            GPGSManager.getInstance().sendInsertRoom ();
        }
    }

    void _sendCheckFirst () {
        if (!GPGSManager.getInstance().connectStepList[Convert.ToInt32(GPGSManager.getInstance().pvpData.pvpState)][GPGSManager.REQUEST_STATE.SEND_OK]) {
            GPGSManager.getInstance().sendCheckFirst ();
        }
    }

    void _sendFixFirst () {
        if (!GPGSManager.getInstance().connectStepList[Convert.ToInt32(GPGSManager.getInstance().pvpData.pvpState)][GPGSManager.REQUEST_STATE.SEND_OK]) {
            GPGSManager.getInstance().sendFixFirst ();
        }
    }

    void _sendReadyGame () {
        if (!GPGSManager.getInstance().connectStepList[Convert.ToInt32(GPGSManager.getInstance().pvpData.pvpState)][GPGSManager.REQUEST_STATE.SEND_OK]) {
            GPGSManager.getInstance().sendReadyGame ();
        }
    }

    /// <summary>
    /// isClear comes from playerInfo.isClear in Update and is sent only while this state's SEND_OK
    /// is false.
    /// </summary>
    void _sendPlayGameResult (bool isClear) {
        if (!GPGSManager.getInstance().connectStepList[Convert.ToInt32(GPGSManager.getInstance().pvpData.pvpState)][GPGSManager.REQUEST_STATE.SEND_OK]) {
            GPGSManager.getInstance().sendPlayGameResult (isClear);
        }
    }

    void _sendResultPopup () {
        if (!GPGSManager.getInstance().connectStepList[Convert.ToInt32(GPGSManager.getInstance().pvpData.pvpState)][GPGSManager.REQUEST_STATE.SEND_OK]) {
            GPGSManager.getInstance().sendResultPopup ();
        }
    }
}
