/*
 * Plays frame-by-frame animations on a tk2d or NGUI sprite on the same object by swapping sprite
 * names over time. setAnimation registers a named frame list and per-frame time in _aniDic.
 * playAnimation or playAnimationLoop arms a countdown that Update lowers each frame, and
 * _runAnimation maps the remaining time to a frame. Only one animation plays at a time per
 * component.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationManager : MonoBehaviour
{
	public class AnimationInfo
	{
		private List<string> _aniList = new List<string>();
		private float _aniTime = 0;
		private float _maxAniTime = 0;
		private string _nowAniName;
		
		public List<string> aniList
		{
			get
			{
				return _aniList;
			}
			
			set
			{
				_aniList = value;
			}
		}
		
		public float aniTime
		{
			get
			{
				return _aniTime;
			}
			set
			{
				_aniTime = value;
			}
		}
		
		public float maxAniTime
		{
			get
			{
				return _maxAniTime;
			}
			set
			{
				_maxAniTime = value;
			}
		}
		
		public string nowAniName
		{
			get
			{
				return _nowAniName;
			}
			set
			{
				_nowAniName = value;
			}
		}
	}
	
	public enum SPRITE_TYPE
	{
		TK2D,
		NGUI,
	}

	private System.Action _completeAnimation;
	private Dictionary<string, AnimationInfo> _aniDic = new Dictionary<string, AnimationInfo>();
	
	private float _nowAniTime = 0;
	private bool _isPlayAnimation = false;
	private bool _isPlayLoop = false;
	
	private string _currentAnimationName;
	
	private SPRITE_TYPE _spriteType;
	
	// Use this for initialization
	void Start()
	{
	}

	public bool existAnimationName(string aniName)
	{
		if (_aniDic.ContainsKey(aniName))
		{
			return true;
		}
		return false;
	}

	// 임시 애니메이션 추가 (임시 만들어 놓은것)
	public void setAnimation(SPRITE_TYPE spriteType, string aniName, int frameCount, float speed, bool isAddStartFrame = true)
	{
		_spriteType = spriteType;
		
		// A repeated call with the same name appends frames to the existing list instead of
		// replacing it, which is why callers test existAnimationName first.
		if (! _aniDic.ContainsKey(aniName))
		{
			_aniDic[aniName] = new AnimationInfo();
		}

		// Registering stops whatever is playing; the sprite type is shared by every animation on
		// this component, and the last call sets it.
		_isPlayLoop = false;
		_nowAniTime = 0;
		_isPlayAnimation = false;
		
		if (isAddStartFrame)
		{
			// With isAddStartFrame and frameCount 3 for "walk", the list becomes walk1, walk3,
			// walk2, walk1; playback walks it from the end, so the shown order is walk1, walk2,
			// walk3, walk1.
			_aniDic[aniName].aniList.Add(aniName + "1");
		}
		
		for (int i = 0; i < frameCount; i++)
		{
			_aniDic[aniName].aniList.Add(aniName + (frameCount - i));
		}
		
		_aniDic[aniName].aniTime = speed;
		_aniDic[aniName].maxAniTime = _aniDic[aniName].aniList.Count * speed;
	}

	void Update()
	{
		if (_isPlayAnimation)
		{
			_nowAniTime -= Time.deltaTime;

			if (_nowAniTime <= 0)
			{
				_nowAniTime = 0;
				if (_isPlayLoop)
				{
					// Looping restarts the countdown, and no frame is drawn on this tick.
					_nowAniTime = _aniDic[_currentAnimationName].maxAniTime;
				}
				else
				{
					_isPlayAnimation = false;
					
					if (_completeAnimation != null)
					{
						_completeAnimation();
						_completeAnimation = null;
					}
				}
			}
			else
			{
				_runAnimation();
			}
		}
	}
	
	private void _runAnimation()
	{
		for (int i = _aniDic[_currentAnimationName].aniList.Count - 1; i >= 0; i--)
		{
			// Picks the highest index whose start time the remaining time has reached; with 4
			// frames at 0.25 s, 0.9 s left gives index 3, the list's last entry, and 0.3 s gives
			// index 1.
			if (_nowAniTime >= (i * _aniDic[_currentAnimationName].aniTime))
			{
				string aniName = _aniDic[_currentAnimationName].aniList[i];

				// The name last pushed for this animation is cached so an unchanged frame is not
				// set again.
				if (_aniDic[_currentAnimationName].nowAniName != aniName)
				{
					_setSprite(aniName);
					
					_aniDic[_currentAnimationName].nowAniName = aniName;
				}
				break;
			}
		}
	}
	
	private void _setSprite(string aniName)
	{
		if (_spriteType == SPRITE_TYPE.TK2D)
		{
			GetComponent<tk2dSprite>().SetSprite(aniName);
		}
		else
		{
			GetComponent<UISprite>().spriteName = aniName;	
		}
	}
	
	public void updateAnimationSpeed(string aniName, float speed)
	{
		if (_aniDic.ContainsKey(aniName))
		{
			_aniDic[aniName].aniTime = speed;
			_aniDic[aniName].maxAniTime = _aniDic[aniName].aniList.Count * speed;
		}
	}
	
	public void playAnimation(string aniName, bool isFirstFrame = false, System.Action completeAnimation = null)
	{
		_isPlayLoop = false;
		_completeAnimation = completeAnimation;
		
		if(isFirstFrame)
		{
			// The list's last entry is the first frame shown, so it appears at once instead of on
			// the next Update.
			_setSprite(_aniDic[aniName].aniList[_aniDic[aniName].aniList.Count - 1]);
		}
		
		_playAnimation(aniName);
	}
	
	public void setFrame(string aniName, int frameIndex)
	{
		// frameIndex counts into the stored list, whose index 0 is the frame shown last.
		_setSprite(_aniDic[aniName].aniList[frameIndex]);
	}
	
	private void _playAnimation(string aniName)
	{
		_currentAnimationName = aniName;
		_nowAniTime = _aniDic[_currentAnimationName].maxAniTime;
		_isPlayAnimation = true;
	}
	
	public void playAnimationLoop(string aniName)
	{
		_isPlayLoop = true;
		_playAnimation(aniName);
	}
	
	public void stopAnimation()
	{
		// Leaves the current sprite in place and does not call the completion callback.
		_isPlayAnimation = false;
	}
}
