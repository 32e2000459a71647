/*
 * Drives the PvP lobby popup across world, friend and match-wait panels. initPvp resets the
 * matching flags and opens the world panel. The buttons switch panels or start matching through
 * GPGSManager.startQuickGame, after which the match panel gets activeMatching as a callback that
 * hides the close button once opponent info arrives. While enabled the popup registers itself in
 * GameData.popupTypeList. The close button disconnects the player instead of hiding the popup once
 * matching has started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvpPopupManager : MonoBehaviour {

    public enum PVP_POPUP_TYPE {

        WORLD,
        FRIEND,
        MATCH,
    }

    public GameObject pvpTierPopupPrefab;

    public GameObject pvpWorldPanel;
    public GameObject pvpFriendPanel;
    public GameObject pvpTopPanel;
    public GameObject pvpMatchPanel;

    public GameObject pvpWorldButton;
    public GameObject pvpFriendButton;
    public GameObject closeButton;

    public GameObject pvpTierPopup;

    string _roomName;

    /// <summary>
    /// Set when a match request starts; decides whether the close button disconnects or just
    /// closes.
    /// </summary>
    bool _isStartMatching;
    public bool isStartMatching {
        get {
            return _isStartMatching;
        }
    }

    /// <summary>
    /// Set by the match panel's callback once the opponent is shown.
    /// </summary>
    bool _isActiveMatching;
    public bool isActiveMatching {
        get {
            return _isActiveMatching;
        }
    }

    void OnEnable () {
        // The Contains check keeps the entry unique, and OnDisable removes it, so the list
        // reflects whether this popup is open.
        if (!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.PVP_POPUP)) {
            GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.PVP_POPUP);
        }
    }

    void OnDisable () {
        if (GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.PVP_POPUP)) {
            GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.PVP_POPUP);
        }
    }

    public void initPvp () {

        _isActiveMatching = false;
        _isStartMatching = false;

        // Only the reference is cleared here; the tier popup object itself is not touched.
        pvpTierPopup = null;

        closeButton.SetActive (true);

        _activePvpPopup(PVP_POPUP_TYPE.WORLD);
    }

    void _activePvpPopup (PVP_POPUP_TYPE popupType) {
    
        // Every switch starts by hiding the match panel and showing the top bar; the MATCH branch
        // then reverses both.
        pvpMatchPanel.SetActive (false);
        pvpTopPanel.SetActive (true);

        if (popupType == PVP_POPUP_TYPE.WORLD) {
            
            pvpWorldPanel.SetActive (true);
            // The world panel is re-initialised with the selected train each time it is shown.
            pvpWorldPanel.GetComponent<PvpPopupWorldManager>().initWorldPvp (GameData.getInstance().selectedTrain);
            pvpFriendPanel.SetActive (false);

            pvpWorldButton.GetComponent<UISprite>().spriteName = "ui_pvp_button_world";
            pvpFriendButton.GetComponent<UISprite>().spriteName = "ui_pvp_button_friend_off";

        } else if (popupType == PVP_POPUP_TYPE.FRIEND) {
            
            pvpWorldPanel.SetActive (false);
            pvpFriendPanel.SetActive (true);
            pvpFriendPanel.GetComponent<PvpPopupFriendManager>().initPvpFriend ();

            pvpWorldButton.GetComponent<UISprite>().spriteName = "ui_pvp_button_world_off";
            pvpFriendButton.GetComponent<UISprite>().spriteName = "ui_pvp_button_friend";

        } else {
            
            pvpWorldPanel.SetActive (false);
            pvpFriendPanel.SetActive (false);
            pvpTopPanel.SetActive (false);
            pvpMatchPanel.SetActive (true);
            // activeMatching is passed as a callback for PvpPopupMatchManager.updateEnemyInfo to
            // invoke.
            pvpMatchPanel.GetComponent<PvpPopupMatchManager>().initPvpMatch (activeMatching, 
                GPGSManager.getInstance().pvpData.isFriendPvp, _roomName);
        }
    }

    public void activeMatching () {
        _isActiveMatching = true;
        closeButton.SetActive (false);
    }

    public void onSelectWorldButton () {
        _activePvpPopup (PVP_POPUP_TYPE.WORLD);
    }

    public void onSelectFriendButton () {
        _activePvpPopup (PVP_POPUP_TYPE.FRIEND);
    }

    void _showWorldMatchPopup(GPGSManager.PVP_LEVEL pvpLevel, uint roomNumber) {

        Debug.Log("GPGS WORLD MATCH ON PVP TICKET = " + GameData.getInstance().playData.pvpTicket);

        // World matches need at least one ticket. The ticket is spent later, when the game reaches
        // READY_GAME, not here.
        if (GameData.getInstance().playData.pvpTicket > 0) {
            _isStartMatching = true;
            GPGSManager.getInstance().startQuickGame (pvpLevel, roomNumber);
            // isFriendPvp must be set before _activePvpPopup, which reads it when building the
            // match panel.
            GPGSManager.getInstance().pvpData.isFriendPvp = false;
            _activePvpPopup(PVP_POPUP_TYPE.MATCH);
        } else {
            pvpWorldPanel.GetComponent<PvpPopupWorldManager>().runNeedPvpTicketAction ();
        }
    }

    void _showFriendMatchPopup(string roomName) {

        // An empty room name means nothing was entered, so the button does nothing.
        if (roomName == string.Empty) {
            return;
        }

        _isStartMatching = true;
        _roomName = roomName;

        // Friend matches always use NORMAL, with a room number computed by textToUInt from the
        // entered name.
        GPGSManager.getInstance().startQuickGame (GPGSManager.PVP_LEVEL.NORMAL, GPGSManager.getInstance().textToUInt (roomName));
        GPGSManager.getInstance().pvpData.isFriendPvp = true;
        _activePvpPopup(PVP_POPUP_TYPE.MATCH);
    }

    /// <summary>
    /// World levels map to fixed room numbers: EASY 3, NORMAL 4, HARD 5.
    /// </summary>
    public void onSelectWorldMatchEasyButton () {
        _showWorldMatchPopup (GPGSManager.PVP_LEVEL.EASY, 3u);
    }

    public void onSelectWorldMatchNormalButton () {
        _showWorldMatchPopup (GPGSManager.PVP_LEVEL.NORMAL, 4u);
    }

    public void onSelectWorldMatchHardButton () {
        _showWorldMatchPopup (GPGSManager.PVP_LEVEL.HARD, 5u);
    }

    public void onSelectFriendMatchButton () {

        string roomName = pvpFriendPanel.GetComponent<PvpPopupFriendManager>().roomName;
        _showFriendMatchPopup(roomName);
    }

    public void onSelectPvpTierPopupButton () {

        // The tier popup is parented to this popup at the origin with unit scale; its close
        // callback clears pvpTierPopup.
        GameObject pvpTierPopupObject = Instantiate (pvpTierPopupPrefab);
        pvpTierPopupObject.transform.parent = transform;
        pvpTierPopupObject.transform.localPosition = new Vector3 (0, 0, 0);
        pvpTierPopupObject.transform.localScale = new Vector3 (1, 1, 1);

        pvpTierPopupObject.GetComponent<PvpTierPopupManager>().initPvpTierPopup (_closePvpTierPopup);

        pvpTierPopup = pvpTierPopupObject;
    }

    void _closePvpTierPopup () {
        pvpTierPopup = null;
    }

    public void onSelectCloseButton () {

        if (_isStartMatching) {
            GPGSManager.getInstance().disconnectPlayer ();

        } else {

            onClose ();
        }
    }

    public void onClose () {

        // Leaving the lobby restores the previous mode if REALTIME was selected.
        if (GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME) {
            GameData.getInstance().selectedMode = GameData.getInstance().previousSelectMode;
        }
        gameObject.SetActive (false);
    }
}
