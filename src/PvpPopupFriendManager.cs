/*
 * Collects a friend-match room name through the on-screen touch keyboard. openKeyboard opens the
 * keyboard and sets a flag so Update polls it each frame. When the keyboard reports done, text of
 * up to 20 characters becomes roomName; longer text shows an input-error popup and keeps the
 * previous name.
 */
using UnityEngine;

public class PvpPopupFriendManager : MonoBehaviour {

    public UILabel descriptionLabel;
    public UILabel roomNameLabel;
    public UISprite matchLabel;

    /// <summary>
    /// True while a keyboard opened by openKeyboard has not reported done; gates polling in Update.
    /// </summary>
    bool _isOpenKeyboard;
    TouchScreenKeyboard _keyboard;

    string _roomName;
    public string roomName {
        get {
            return _roomName;
        }
    }

    void Update () {

        if (_isOpenKeyboard) {
            _updateKeyboard ();       
        }
    }

    public void initPvpFriend () {

        // Cleared on every init so a name from an earlier visit is not reused; the lobby ignores
        // an empty name when matching.
        _roomName = string.Empty;
        roomNameLabel.text = string.Empty;
        descriptionLabel.text = LanguageManager.getInstance().getFriendPvpDescription();
        if (LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN) {
            matchLabel.spriteName = "ui_pvp_button_text_match_kr";    
        } else {
            matchLabel.spriteName = "ui_pvp_button_text_match_en";
        }
    }

    void _updateKeyboard () {
        
        // Polling stops as soon as done is reported, whatever the text.
        if (_keyboard.done) {
            
            _isOpenKeyboard = false;

            string text = _keyboard.text;
            // 20 characters are accepted; 21 or more are rejected.
            if (text.Length <= 20) {
                roomNameLabel.text = text;
                _roomName = text;

            } else {
                GameData.getInstance().getMainGame().showPopup(
                    PopupManager.POPUP_TYPE.OK,
                    LanguageManager.getInstance().getTranslateMessage(GameData.TRANSLATE_MESSAGE_TYPE.INPUT_ERROR),
                    null,
                    null);
            }
        }
    }

    public void openKeyboard () {
        _keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
        _isOpenKeyboard = true;
    }
}
