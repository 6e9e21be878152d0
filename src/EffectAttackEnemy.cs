/*
 * Plays an enemy's turn as a state machine that Update advances once per frame. PlayAnim picks a
 * state from the action id. Id 1 and the preemptive or weak-point ids only hold the play flag for
 * a fixed time. Any other id starts an attack clip, indexed by the action data's effect id. When
 * that clip passes the index's offset, Update shows the damage effect, shakes the objects at the
 * listed scene paths and plays a hit sound. It then waits for the damage clip and every shake to
 * finish before hiding both objects and clearing the flag.
 */
using UnityEngine;
using ga;

public class EffectAttackEnemy : EffectAttackBase {
    //アニメSE関連------------------------
    string[] AttackEffectNameArray = new string[] 
	{
		"EAttack01",	// 伸ばす
		"EAttack02",	// 回転
		"EAttack03",	// 上から
	};

	/// <summary>
	/// Indexed by m_effectId like AttackEffectNameArray and DamageEffectOffsetArray, so the three
	/// arrays must keep the same order and length.
	/// </summary>
	string[] DamageEffectNameArray = new string[] 
	{
		"PDamage01",	// 伸ばす
		"PDamage01",	// 回転
		"PDamage01",	// 上から
	};

    // 攻撃ヒットからダメージエフェクトを開始する間隔
    float[] DamageEffectOffsetArray = new float[] 
	{
		0.25f,		// 伸ばす
		0.38f,		// 回転
		0.88f,		// 上から
	};

    // ダメージエフェクト時に移動するオブジェクトパス
	string[] ShakeObjectPathArray = new string[] 
	{
		"UiCommon/panelUi/UITop/StatusBase",
		"Battle/Parts",
		"Move/Parts",
	};

    //---------------------------------

	private eState m_state;			// 現在のステート
	/// <summary>
	/// Zero-based index into the effect arrays; it is only set for normal actions, so the timed
	/// states keep whatever value the last attack left.
	/// </summary>
	private int m_effectId;
	private int m_damage;
	/// <summary>
	/// Seconds counted in WAIT and PREEMPTIVE_ATTACK; zeroed both when entering and when leaving
	/// those states.
	/// </summary>
	private float m_timerTotal;
	/// <summary>
	/// Allocated on the first damage with one slot per entry in ShakeObjectPathArray, kept across
	/// plays, and a slot is looked up by path only while it is still null.
	/// </summary>
	private GameObject[] m_damageShakeObj; // ダメージを受けた時に揺らすオブジェクトキャッシュ

	//-------------------------------------------------
	// アニメ開始
	public void PlayAnim(int i_actionId, int i_damage)
	{
		m_bPlay = true;

		if (i_actionId == 1)//待機状態
		{
			m_timerTotal = 0.0f;
			m_state = eState.WAIT;
		}
		else if(i_actionId == DungeonDefine.ENEMY_ACTION_ID_PREEMPTIVE_ATTACK)//先制攻撃
		{
			m_timerTotal = 0.0f;
			m_state = eState.PREEMPTIVE_ATTACK;
		}
		else if(i_actionId == DungeonDefine.ENEMY_ACTION_ID_WEAKPOINT_RESET)//弱点リセット
		{
			m_timerTotal = 0.0f;
			SoundUtil.RequestSe("se_026");
			m_state = eState.PREEMPTIVE_ATTACK;
		}
		else//通常行動
		{
			// 戦闘アクションでmater3は、0から始まるのでm_atkEffectId - 1をする
			MonsterActionData.Param actionData = SingletonMono<MonsterDataManager>.instance.GetMonsterActionData(i_actionId);
			// The data value must be 1 to 3; for example m_atkEffectId 3 gives index 2, selecting
			// "EAttack03", "PDamage01" and the 0.88 s offset.
			m_effectId = actionData.m_atkEffectId - 1;

			m_damage = i_damage;

			string animName = AttackEffectNameArray[m_effectId];
			m_attackObj = m_attackRootObj.transform.FindChild(animName).gameObject;
			m_attackObj.SetActive(true);
			// Rewinds the clip so a replay starts from the beginning instead of where the previous
			// play stopped.
			m_attackObj.transform.animation[animName].time = 0.0f;
			m_attackObj.transform.animation.Play(animName);

			// 攻撃エフェクトの再生
			m_state = eState.ATTACK;

			// 攻撃エフェクトのSE再生 攻撃SEは20番台
			int seCodeNo = 20 + actionData.m_atkSeId - 1;
			// Example: m_atkSeId 2 gives 20 + 2 - 1 = 21 and the code "se_021"; the fixed "se_0"
			// prefix expects a two-digit number.
			string seCode = string.Format("se_0{0}", seCodeNo);
			SoundUtil.RequestSe(seCode);
		}
	}

	// 攻撃ダメージアニメ開始
	void PlayAnimDamage()
	{
		string animName = DamageEffectNameArray[m_effectId];
		m_damageObj = m_damageRootObj.transform.FindChild(animName).gameObject;
		m_damageObj.SetActive(true);
		//ダメージ数値をセット
		m_damageObj.transform.FindChild("TxtPDamage").transform.
		         	GetComponent<UILabel>().text = m_damage.ToString();
		m_damageObj.transform.animation[animName].time = 0.0f;
		m_damageObj.transform.animation.Play(animName);

		string shakeMotionName = "PDamageMove";

		int shakeObjectPathNum = ShakeObjectPathArray.Length;
		if (m_damageShakeObj == null)
		{
			m_damageShakeObj = new GameObject[shakeObjectPathNum];
		}
		for (int i = 0; i < shakeObjectPathNum; ++i)
		{
			if (m_damageShakeObj[i] == null)
			{
				m_damageShakeObj[i] = GameObject.Find(ShakeObjectPathArray[i]);
			}
			m_damageShakeObj[i].transform.animation[shakeMotionName].time = 0.0f;
			m_damageShakeObj[i].transform.animation.Play(shakeMotionName);
		}

        UserData userdata = SingletonMono<GameManager>.instance.UserData;
		// Damage as a fraction of the player's maximum HP, for example 30 against 100 gives 0.3;
		// at or above the big-damage border the heavier sound replaces se_025.
		float damageRate = (float)m_damage / (float)userdata.HpMax;

		// プレイヤー被ダメージSE再生
		string damageSeCode = "se_025";
		if (damageRate >= DungeonDefine.DAMAGE_BORDER_BIG)
		{
			damageSeCode = "se_026";
		}
		SoundUtil.RequestSe(damageSeCode);
	}

	// 更新処理
	public void Update()
	{
		switch (m_state)
		{
		case eState.NONE:
			break;

		case eState.WAIT:
			// Keeps the flag on for just over one second before going idle; PREEMPTIVE_ATTACK does
			// the same for 1.5 seconds.
			m_timerTotal += Time.deltaTime;
			if(m_timerTotal > 1.0f)
			{
				m_timerTotal = 0.0f;
				m_bPlay = false;		// 演出フラグオフ
				m_state = eState.NONE;
			}
			break;
		case eState.PREEMPTIVE_ATTACK:
			m_timerTotal += Time.deltaTime;
			if(m_timerTotal > 1.5f)
			{
				m_timerTotal = 0.0f;
				m_bPlay = false;		// 演出フラグオフ
				m_state = eState.NONE;
			}
			break;

		case eState.ATTACK:
         	// Stays in ATTACK until the attack clip's time exceeds this effect's offset, for
         	// example 0.38 s for index 1, so the damage appears partway through the attack.
         	if (m_attackObj.transform.animation[AttackEffectNameArray[m_effectId]].time <= DamageEffectOffsetArray[m_effectId])
         	{
				break;
			}
			PlayAnimDamage();
			m_state = eState.DAMAGE;
			break;

		case eState.DAMAGE:
			if (m_damageObj.transform.animation.isPlaying)
			{
				break;
			}
			//モンスタが背景に潰されているので、ダメージ再生終了をモンスタが動き終わるまで待つようにする
			if(IsPlayingDamageShake())
			{
				break;
			}
			m_attackObj.transform.animation.Stop();
			m_attackObj.SetActive(false);
			m_damageObj.transform.animation.Stop();
			m_damageObj.SetActive(false);
			m_bPlay = false;		// 演出フラグオフ
			m_state = eState.NONE;
			break;
		}
	}

	// ダメージモーションを再生中かどうか
	bool IsPlayingDamageShake()
	{
		// Null until the first damage effect has run, so no shake can be playing yet; empty slots
		// are skipped.
		if(m_damageShakeObj == null)
		{
			return false;
		}

		int num = ShakeObjectPathArray.Length;
		for(int i = 0; i < num; ++i)
		{
			if(m_damageShakeObj[i] == null)
			{
				continue;
			}
			if(m_damageShakeObj[i].transform.animation.isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	// アニメ停止
	public void StopAnim()
	{
		if(m_attackObj != null)
		{
			m_attackObj.transform.animation.Stop();
			m_attackObj.SetActive(false);
		}
        
		if(m_damageObj != null)
		{
			m_damageObj.transform.animation.Stop();
			m_damageObj.SetActive(false);
		}

		if(m_damageShakeObj != null)
		{
			int num = ShakeObjectPathArray.Length;
			for(int i = 0; i < num; ++i)
			{
				if(m_damageShakeObj[i] != null)
				{
					m_damageShakeObj[i].transform.animation.Stop();
				}
			}
		}
		m_timerTotal = 0.0f;
		m_bPlay = false;
	}

	// ステート
	enum eState
	{
		NONE = 0,
		WAIT,
		ATTACK,
		DAMAGE,
		PREEMPTIVE_ATTACK
	}




}
