using UnityEngine;

public class LifeBar : MonoBehaviour
{

	public float timeBloodAnimation = 0.5f;		//血条变化动画时间
	public float timeNuqiAnimation = 0.8f;		//怒气变化动画时间

	public int segmentBlood = 25;				//表示变色的血量

	/// <summary>
	/// 当前感觉到掉血的血值
	/// </summary>
	public float curSlowBlood = 0;

	/// <summary>
	/// 当前的血值
	/// </summary>
	public int curBlood = 100;

	/// <summary>
	/// 血条sprite
	/// </summary>
	public UISprite spriteBar;

	/// <summary>
	/// 血条缓慢掉的 sprite
	/// </summary>
	public UISprite spriteSlowBar;

	/// <summary>
	/// 上一次要缓慢掉的量
	/// </summary>
	public float lastSlowfillAmount = 1;

	/// <summary>
	/// 最大血值 
	/// </summary>
	public int maxBlood = 100;

	/// <summary>
	/// 刻度的父节点
	/// </summary>
	public Transform tickScaleParent;


	/// <summary>
	/// 怒气条挂载点transform
	/// </summary>
	public Transform angerMounter;

	/// <summary>
	/// 怒气值
	/// </summary>
	public float curAngleVal = 0;

	/// <summary>
	/// 怒气条变化条
	/// </summary>
	public UISprite spriteAngerBar;

	/// <summary>
	/// 怒气条滞后变化条
	/// </summary>
	public UISprite spriteAngerSlowBar;

	/// <summary>
	/// 怒气条特效
	/// </summary>
	public Transform transNuqiEff;

	private BloodType bloodType;


	public float scaleX = 1;

	public float scaleY = 1;

	public float segPercentage2 = 0.21f;
	public float segPercentage1 = 0.51f;

	[ContextMenu("50")]
	public void TestCur()
	{

		curBlood = 10;
		SetMaxBloodVal(200);
		SetAngerVal(0.7f);
	}


	[ContextMenu("ChangeCamp")]
	public void ChangeCampTest()
	{

		SetBloodSpritePic();
	}


	/// <summary>
	/// 创建血条 
	/// 
	/// </summary>
	/// <param name="cur">Current.</param>
	/// <param name="max">Max.</param>
	/// <param name="anger">Anger.</param>
	/// <param name="isEnemy">If set to <c>true</c> is enemy.</param>
	/// <param name="bSuccor">If set to <c>true</c> b succor.</param>
	public void CreateLifeBar(int cur = 100, int max = 200, float anger = 0, bool isEnemy = true,
		bool bSuccor = false, bool bAngerActive = true)
	{
		// maxBlood and the side must be set before SetBloodVal, because it divides by maxBlood and
		// ends by choosing sprites from bloodType.
		maxBlood = max;
		SetTickScale(max);

		SetBloodType(isEnemy, bSuccor);
		SetBloodVal(cur, true);


		// The mounter is activated first, because SetAngerVal ignores the value while the mounter
		// is inactive.
		angerMounter.gameObject.SetActive(bAngerActive);
		if (bAngerActive)
		{
			SetAngerVal(anger);
		}
	}

	/// <summary>
	/// 设置缩放
	/// </summary>
	/// <param name="scaleX">Scale x.</param>
	/// <param name="scaleY">Scale y.</param>
	public void SetScale(float scaleX, float scaleY)
	{
		this.scaleX = scaleX;
		this.scaleY = scaleY;
		transform.localScale = new Vector3(scaleX, scaleY, 1);
	}

	/// <summary>
	/// 获取血值
	/// </summary>
	/// <returns>The blood value.</returns>
	public int GetBloodVal()
	{

		return curBlood;
	}

	/// <summary>
	/// Sets the blood value.  设置血值
	/// </summary>
	/// <param name="val">Value.</param>
	public void SetBloodVal(int val, bool immediately = false)
	{
		curBlood = val;
		float tempFill = (float)val / maxBlood;
		lastSlowfillAmount = tempFill;
		// The main bar jumps at once and only the trailing bar animates.
		spriteBar.fillAmount = lastSlowfillAmount;
		if (immediately)
			spriteSlowBar.fillAmount = lastSlowfillAmount;
		// curSlowBlood holds the missing health and is kept at 0 when curBlood exceeds maxBlood.
		curSlowBlood = maxBlood - curBlood > 0 ? maxBlood - curBlood : 0;

		{
			float percentrage = Mathf.Abs(tempFill - spriteSlowBar.fillAmount);
			//双井字， 要是血量发生变化， 则渐减， 否则立即变化
			if (percentrage > 0)
			{
				// The trailing bar tweens from its current fill to the new one, and iTween calls
				// SetBloodSpriteValue and SetBloodSpritePic by name, so renaming either breaks the
				// animation. For example, with maxBlood 200, going from 150 to 50 moves it from
				// 0.75 to 0.25 over timeBloodAnimation.
				iTween.ValueTo(gameObject, iTween.Hash("from", spriteSlowBar.fillAmount,
					"to", tempFill, "time", timeBloodAnimation, "oncomplete", "SetBloodSpritePic",
					"onupdate", "SetBloodSpriteValue"));
			}
			else
			{
				SetBloodSpritePic();
			}
		}
	}

	/// <summary>
	/// Gets the slow blood value. 获取渐变血值
	/// </summary>
	/// <returns>The slow blood value.</returns>
	public float GetSlowBloodVal()
	{
		return curSlowBlood;
	}

	/// <summary>
	///	 Sets the slow blood value. 设置渐变血值
	/// </summary>
	/// <param name="val">Value.</param>
	public void SetSlowBloodVal(float val)
	{

		// This subtracts from the missing amount, so a positive val raises the fill. With maxBlood
		// 200, curSlowBlood 80 and val 20, the fill becomes (200 - 60) / 200 = 0.7.
		curSlowBlood -= val;
		curSlowBlood = curSlowBlood > maxBlood ? maxBlood : curSlowBlood;

		float tempFill = (maxBlood - curSlowBlood) / maxBlood;
		float percentrage = Mathf.Abs(tempFill - lastSlowfillAmount);

		//双井字， 要是血量发生变化， 则渐减， 否则立即变化
		if (percentrage > 0)
		{
				iTween.ValueTo(gameObject, iTween.Hash("from", spriteBar.fillAmount,
					"to", tempFill, "time", 0.00001f, "oncomplete", "SetBloodSpritePic",
					"onupdate", "SetSlowBloodSpriteValue"));
		}
		else
		{
			SetBloodSpritePic();
		}
	}

	/// <summary>
	/// 设置显示的 血条 填充值， 实际值并未改变
	/// </summary>
	/// <param name="value">Value.</param>
	void SetSlowBloodSpriteValue(float value)
	{
		spriteBar.fillAmount = value;
	}

	/// <summary>
	/// 设置显示的 血条 填充值， 实际值并未改变
	/// </summary>
	/// <param name="value">Value.</param>
	public void SetBloodSpriteValue(float value)
	{
		spriteSlowBar.fillAmount = value;
	}

	/// <summary>
	/// 设置怒气值
	/// </summary>
	/// <param name="val">Value.</param>
	public void SetAngerVal(float val)
	{
		// While the mounter is inactive in the hierarchy, the value is not even stored.
		if (angerMounter != null && angerMounter.gameObject.activeInHierarchy)
		{

			curAngleVal = val;

			spriteAngerBar.fillAmount = curAngleVal;
			// The glow is updated now and again when the tween completes; it shows only at 1 or
			// above.
			iTween.ValueTo(gameObject, iTween.Hash("from", spriteAngerSlowBar.fillAmount,
				"to", curAngleVal, "time", timeNuqiAnimation, "oncomplete", "SetNuqiEff",
				"onupdate", "SetAngerSpriteValue"));
		
			///“怒气已满”特效播放/////////////////
			SetNuqiEff();
		}
	}

	/// <summary>
	/// 设置怒气条填充值
	/// </summary>
	/// <param name="value">Value.</param>
	public void SetAngerSpriteValue(float value)
	{
		spriteAngerSlowBar.fillAmount = value;

	}

	/// <summary>
	/// 设置怒气特效是否展示 
	/// </summary>
	void SetNuqiEff()
	{
		if (transNuqiEff != null)
		{
			transNuqiEff.gameObject.SetActive(curAngleVal>=1);
		}
	}

	/// <summary>
	/// 初始化 血条
	/// </summary>
	/// <param name="max">Max.</param>
	public void SetMaxBloodVal(int max)
	{
		maxBlood = max;
		SetTickScale(max);
		// This redraws with the new maximum and keeps the current health.
		SetBloodVal(curBlood);
	}

	/// <summary>
	/// Sets the active.设置状态是否为激活状态
	/// </summary>
	/// <param name="bActive">If set to <c>true</c> b active.</param>
	public void SetActive(bool bActive)
	{

		this.gameObject.SetActive(bActive);
	}

	void SetBloodType(bool isEnemy, bool bSuccor)
	{
		// Enemy takes precedence over bSuccor.
		if (isEnemy)
		{
			bloodType = BloodType.Enemy;

		}
		else if (bSuccor)
		{
			bloodType = BloodType.Succor;
		}
		else
		{
			bloodType = BloodType.Player;
		}
	}

	void SetBloodSpritePic()
	{

		// Enemy bars keep one colour whatever their health.
		if (bloodType == BloodType.Enemy)
		{
			spriteBar.spriteName = "hp_pure1";
			spriteSlowBar.spriteName = "hp_pure2";
		}
		else
		{
			// Thresholds are fractions of maxBlood: 0.51 or more is green, 0.21 or more is yellow,
			// anything lower is red. 100 of 200 gives 0.5, which is yellow.
			float tempRate = (float)curBlood / maxBlood;

			if (tempRate >= 0.51f)
			{
				spriteBar.spriteName = "hp_green1";
				spriteSlowBar.spriteName = "hp_green2";
			}
			else if (tempRate >= 0.21f)
			{
				spriteBar.spriteName = "hp_yellow1";
				spriteSlowBar.spriteName = "hp_yellow2";
			}
			else
			{
				spriteBar.spriteName = "hp_red1";
				spriteSlowBar.spriteName = "hp_red2";
			}
		}
	}


	void SetTickScale(int maxVal)
	{

	}

	/// <summary>
	/// 设置物体材质alpha
	/// </summary>
	/// <param name="m">M.</param>
	/// <param name="alpha">Alpha.</param>
	void SetObjAlpha(Material m, float alpha)
	{
		Color c = m.color;
		c.a = alpha;
		m.color = c;

	}
}
