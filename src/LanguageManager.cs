/*
 * Holds one lazily created instance that returns every player-facing text through _text, which
 * picks the Korean or the English argument by languageType. Simple messages pass fixed pairs.
 * getMissionText builds its pair from a mission's type, condition and count, and looks train and
 * map names up in GameData's dictionaries. Both strings are built on every call, and only the
 * chosen one is returned.
 */
using UnityEngine;

/// <summary>
/// The game's texts in Korean and English. The language follows the phone's: Korean for a Korean
/// system language, English otherwise.
/// </summary>
public class LanguageManager
{
	public enum LANGUAGE_TYPE
	{
		KOREAN,
		ENGLISH,
	}

	/// <summary>
	/// This field is public and starts as ENGLISH, so every text is English until setLanguage runs
	/// or other code assigns it.
	/// </summary>
	public LANGUAGE_TYPE languageType = LANGUAGE_TYPE.ENGLISH;

	private static LanguageManager _instance;

	#region INSTANCE

	/// <summary>
	/// Creates the instance on the first call and keeps it in a static field; as a plain class
	/// rather than a component, it is not tied to any scene.
	/// </summary>
	public static LanguageManager getInstance()
	{
		if(_instance == null)
		{
			_instance = new LanguageManager();
		}
		return _instance;
	}

	#endregion

	#region PUBLIC_FUNCTION

	public void setLanguage(SystemLanguage language)
	{
		// Only Korean maps to KOREAN; any other value, such as SystemLanguage.Japanese or Unknown,
		// falls to ENGLISH.
		languageType = language == SystemLanguage.Korean ? LANGUAGE_TYPE.KOREAN : LANGUAGE_TYPE.ENGLISH;
	}

	public string getMissionBest(int score)
	{
		// Example: score 500 gives "Unlocks at a best score of 500" in English.
		return _text("최고 점수 " + score + "점 달성 시 해금", "Unlocks at a best score of " + score);
	}

	public string getStageModeClear(int stage)
	{
		return _text("스테이지 모드 " + stage + "단계 클리어 시 해금", "Unlocks when stage " + stage + " is cleared");
	}

	public string getAttendReward(int days)
	{
		return _text(days + "일 출석 시 해금", "Unlocks after " + days + " days of attendance");
	}

	public string getUnlockDownload()
	{
		return _text("연계 게임을 설치하면 해금", "Unlocks when the partner game is installed");
	}

	public string getPossibleUnlockCoinDescription()
	{
		return _text("코인으로 해금할 수 있습니다", "Can be unlocked with coins");
	}

	public string getTailUnlock(string trainName, int level)
	{
		return _text(trainName + " 레벨 " + level + " 달성 시 해금", "Unlocks when " + trainName + " reaches level " + level);
	}

	public string getMissionMapTotal(GameData.MAP_ID mapID, int totalScore)
	{
		return _text("누적 점수 " + totalScore + "점 달성 시 해금", "Unlocks at a total score of " + totalScore);
	}

	public string getStageMode()
	{
		return _text("스테이지 모드", "Stage Mode");
	}

	public string getStageAllClear()
	{
		return _text("모든 스테이지를 클리어했습니다!\n새로운 스테이지를 기대해 주세요", "All stages cleared!\nNew stages are coming soon");
	}

	public string getIsBuy()
	{
		return _text("구매하시겠습니까?", "Do you want to buy this?");
	}

	public string getTipTurn()
	{
		return _text("모퉁이에서 화면을 밀어 방향을 바꾸세요", "Swipe at a corner to turn");
	}

	public string getTipDouble()
	{
		return _text("모퉁이가 두 번 연달아 나옵니다", "Two corners come one after another");
	}

	public string getTipTriple()
	{
		return _text("모퉁이가 세 번 연달아 나옵니다", "Three corners come one after another");
	}

	public string getConnectingRoom()
	{
		return _text("상대를 찾는 중입니다...", "Looking for an opponent...");
	}

	public string getFriendPvpDescription()
	{
		return _text("친구와 같은 방 이름을 입력하세요", "Enter the same room name as your friend");
	}

	public string getPlayerLeaveRoom()
	{
		return _text("대전에서 나갔습니다", "You left the match");
	}

	public string getEnemyLeaveRoom()
	{
		return _text("상대가 대전에서 나갔습니다", "Your opponent left the match");
	}

	public string getRequestRematch()
	{
		return _text("상대에게 재대결을 요청했습니다", "Rematch requested");
	}

	public string getResponseRematch()
	{
		return _text("상대가 재대결을 원합니다", "Your opponent wants a rematch");
	}

	public string getQuitGame()
	{
		return _text("게임을 종료하시겠습니까?", "Do you want to quit the game?");
	}

	public string getReview()
	{
		return _text("게임이 재미있으셨나요?\n리뷰를 남겨 주세요!", "Enjoying the game?\nPlease leave a review!");
	}

	public string getAttendDay(int day)
	{
		// Example: day 3 gives "Day 3".
		return _text(day + "일차", "Day " + day);
	}

	/// <summary>What a mission asks, with the train or map it names.</summary>
	public string getMissionText(GameData.MissionInfo missionInfo)
	{
		int count = missionInfo.conditionCount;
		switch(missionInfo.type)
		{
			case GameData.MISSION_TYPE.TRAIN_BEST:
				// The mission's int condition is cast to TRAIN_ID, and its enum name is the
				// dictionary key; the indexer throws KeyNotFoundException when no train is stored
				// under that name.
				string train = GameData.getInstance().trainInfoDic[((GameData.TRAIN_ID)missionInfo.condition).ToString()].getNameText();
				return _text(train + "(으)로 최고 점수 " + count + "점", "Best " + count + " with " + train);
			case GameData.MISSION_TYPE.MAP_TOTAL:
				string map = GameData.getInstance().mapInfoDic[((GameData.MAP_ID)missionInfo.condition).ToString()].getNameText();
				return _text(map + "에서 누적 " + count + "점", "Total " + count + " on " + map);
			case GameData.MISSION_TYPE.MEDAL_TOTAL:
				// The medal's enum name is used as it stands in the English text and is passed to
				// _medalKo for the Korean one; with count 3 and a name of gold, the English text
				// is "3 gold medals or better".
				string medal = ((GameData.MEDAL_TYPE)missionInfo.condition).ToString();
				return _text(_medalKo(medal) + " 이상 메달 " + count + "개", count + " " + medal + " medals or better");
			case GameData.MISSION_TYPE.PVP_WIN:
				return _text("대전 " + count + "회 승리", "Win " + count + " PvP");
		}
		// A mission type with no case here yields an empty string rather than an error.
		return string.Empty;
	}

	public string getTranslateMessage(GameData.TRANSLATE_MESSAGE_TYPE type)
	{
		switch(type)
		{
			case GameData.TRANSLATE_MESSAGE_TYPE.PURCHASE_COMPLETE:
				return _text("구매가 완료되었습니다", "Purchase complete");
			case GameData.TRANSLATE_MESSAGE_TYPE.PURCHASE_FAILED:
				return _text("구매에 실패했습니다", "Purchase failed");
			case GameData.TRANSLATE_MESSAGE_TYPE.RESTORE_EMPTY:
				return _text("복원할 구매 내역이 없습니다", "There are no purchases to restore");
			case GameData.TRANSLATE_MESSAGE_TYPE.EXIT_USER:
				return _text("대전을 시작하지 못해 방에서 나왔습니다", "The match could not start, so you left the room");
			case GameData.TRANSLATE_MESSAGE_TYPE.INPUT_ERROR:
				return _text("방 이름은 20자 이하로 입력해 주세요", "The room name must be 20 characters or fewer");
		}
		// Message types not listed give an empty string.
		return string.Empty;
	}

	#endregion

	#region PRIVATE_FUNCTION

	/// <summary>
	/// The caller has already built both arguments; this only picks one.
	/// </summary>
	private string _text(string korean, string english)
	{
		return languageType == LANGUAGE_TYPE.KOREAN ? korean : english;
	}

	private string _medalKo(string medal)
	{
		// Matches only the lowercase names bronze, silver and gold; any other name, including a
		// differently cased one, comes back unchanged and so shows untranslated in the Korean
		// text.
		switch(medal)
		{
			case "bronze": return "동";
			case "silver": return "은";
			case "gold": return "금";
		}
		return medal;
	}

	#endregion
}
