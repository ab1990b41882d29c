/*
 * Animates sprites by setting every sprite in spriteList to prefix plus a number, stepping from
 * suffixBegin to suffixEnd one frame each updateTime seconds. Names are built once into
 * cacheFrameStrings and looked up by offset. Past the last frame it wraps to the first, pausing
 * delayTime seconds if set, or, with playOnceOnEnable, shows the first frame and deactivates the
 * object until PlayOnce restarts it. suffixBegin must not exceed suffixEnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AFFrameAnimation : MonoBehaviour
{
	public List<UISprite> spriteList;
	public string prefix;
	public int suffixBegin;
	public int suffixEnd;
	public float updateTime;
	public float delayTime;
	[HideInInspector] public bool isRandom;
	public bool playOnceOnEnable;

	float time;
	float doDelayTime;
	int suffixNow;
	string[] cacheFrameStrings;
	/// <summary>
	/// Shared by every instance: with isRandom each new animation starts one frame after the
	/// previous one, wrapping into range, so for begin 1 and end 3 the starts go 1, 2, 3, 1.
	/// </summary>
	static int randomSeed = -1;

	void Start()
	{
		this.SetupCacheFrameStrings();
		this.suffixNow = this.GetBegin();
		this.SetAllSprite();
	}

	public void ChangeAnimation(string prefix, int suffixBegin, int suffixEnd, float updateTime)
	{
		this.prefix = prefix;
		this.suffixBegin = suffixBegin;
		this.suffixEnd = suffixEnd;
		this.updateTime = updateTime;
		// The cache is cleared first because SetupCacheFrameStrings rebuilds only when the length
		// changes, so a new prefix with the same frame count would keep the old names.
		this.cacheFrameStrings = null;
		this.SetupCacheFrameStrings();
		this.suffixNow = this.suffixBegin;
		this.SetAllSprite();
	}

	int GetBegin()
	{
		if (!this.isRandom)
		{
			return this.suffixBegin;
		}
		if (randomSeed < this.suffixBegin || randomSeed > this.suffixEnd)
		{
			randomSeed = this.suffixBegin;
		}
		return randomSeed++;
	}

	void SetupCacheFrameStrings()
	{
		// For prefix "fx" with begin 1 and end 3 the cache holds fx1, fx2, fx3.
		var count = this.suffixEnd - this.suffixBegin + 1;
		if (this.cacheFrameStrings == null || this.cacheFrameStrings.Length != count)
		{
			this.cacheFrameStrings = new string[count];
			for (var i = 0; i < count; ++i)
			{
				this.cacheFrameStrings[i] = this.prefix + (i + this.suffixBegin);
			}
		}
	}

	public void PlayOnce()
	{
		this.SetupCacheFrameStrings();
		this.suffixNow = this.suffixBegin;
		this.SetAllSprite();
		this.gameObject.SetActive(true);
	}

	void Update()
	{
		if (this.doDelayTime > 0f)
		{
			this.doDelayTime -= Time.deltaTime;

			return;
		}
		this.time += Time.deltaTime;

		if (this.time >= this.updateTime)
		{
			// The timer resets to zero instead of keeping the overshoot, so at most one frame
			// advances per Update.
			this.time = 0f;
			this.UpdateFrame();
		}
	}

	void UpdateFrame()
	{
		this.suffixNow++;
		if (this.suffixNow > this.suffixEnd)
		{
			if (this.playOnceOnEnable)
			{
				this.suffixNow = this.suffixBegin;
				this.SetAllSprite();
				this.gameObject.SetActive(false);

				return;
			}
			this.suffixNow = this.suffixBegin;
			if (this.delayTime > 0f)
			{
				this.doDelayTime = this.delayTime;
			}
		}
		this.SetAllSprite();
	}

	string GetNowSpriteName()
	{
		// Offset into the cache: suffixNow 7 with suffixBegin 5 reads entry 2.
		return this.cacheFrameStrings[this.suffixNow - this.suffixBegin];
	}

	void SetAllSprite()
	{
		string nowSpriteName = this.GetNowSpriteName();

		for (int j = this.spriteList.Count, i = 0; i < j; i++)
		{
			this.spriteList[i].spriteName = nowSpriteName;
		}
	}
}
