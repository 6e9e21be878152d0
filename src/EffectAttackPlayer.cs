/*
 * Plays the player's attack on a monster as a two-step state machine that Update advances each
 * frame. PlayAnim picks one of three attack clips from the battle history's hit and graze counts.
 * It also chooses the monster-hit sound from the damage-to-max-HP ratio, starts the clip and shows
 * the paralysis text when that state is active. Once the clip passes its offset, Update shows the
 * damage number, shakes the monster object and plays the chosen sound. It then waits for the
 * damage and shake clips to end before hiding everything and turning off every abnormal-state
 * text.
 */
using UnityEngine;

public class EffectAttackPlayer : EffectAttackBase {
	//アニメSE関連------------------------
	string[] AttackEffectNameArray = new string[] 
	{
		"PAttack01",	// ミス・回避・スカ
		"PAttack02",	// ヒットあり
		"PAttack03",	// 連撃時
	};

	string[] DamageEffectNameArray = new string[] 
	{
		"EDamage01",	// ミス・回避・スカ
		"EDamage01",	// ヒットあり
		"EDamage01",	// 連撃時
	};

    // 攻撃ヒットからダメージエフェクトを開始する間隔
    float[] DamageEffectOffsetArray = new float[] 
	{
		0.15f,	// ミス・回避・スカ
		0.15f,	// ヒットあり
		0.15f,	// 連撃時
	};

	/// <summary>
	/// Overwritten on each PlayAnim and only played later in PlayAnimDamage, so the sound is fixed
	/// when the attack starts.
	/// </summary>
	string m_damageSeCode = "se_017C";
	//---------------------------------

	private eState m_state;			// 現在のステート
	private int     m_effectId;
	private int     m_damage;		// ダメージ値
	private GameObject m_damageShakeObj;		// モンスターステータス揺らす用オブジェクトキャッシュ
	private AbnormalManager m_abnormalManager;

	// アニメ開始
	public void PlayAnim(BattleHistory i_bh, int i_damage, EnemyData i_enemyData)
	{
		int deckDataNum = i_bh.GetDeck.Count;
		int grazeNum = i_bh.GetGrazeNum;
		int hitNum = i_bh.GetHitNum;
		m_damage = i_damage;
		// Index 1 is the default for any hit or graze; for example with a deck of 3, no hits and
		// no grazes give 0, 3 hits give 2, and 1 hit gives 1.
		m_effectId = 1;

		// かすりと命中が無し
		if (hitNum == 0 && grazeNum == 0 ) 
		{m_effectId = 0;}
		// 命中がすべて
		else if (hitNum == deckDataNum) 
		{m_effectId = 2;}

		float damageRate = (float)m_damage / (float)i_enemyData.BaseParam.m_hpMax;

		//バトルプレイヤー被ダメージエフェクトSE再生
		m_damageSeCode = "se_018C";
		// Three bands: below the middle border plays se_017C, at or above the big border plays
		// se_019B, and anything between keeps se_018C.
		if(damageRate < DungeonDefine.DAMAGE_BORDER_MIDDLE)
		{
			m_damageSeCode = "se_017C";
		}
		else if(damageRate >= DungeonDefine.DAMAGE_BORDER_BIG)
		{
			m_damageSeCode = "se_019B";
		}

		string animName = AttackEffectNameArray[m_effectId];
		m_attackObj = m_attackRootObj.transform.FindChild(animName).gameObject;
		m_attackObj.SetActive(true);
		m_attackObj.transform.animation[animName].time = 0.0f;
		m_attackObj.transform.animation.Play(animName);

		//バトルプレイヤー攻撃アニメSE再生
		SoundUtil.RequestSe("se_016");
		
		if (m_abnormalManager == null)
		{
			// Fetched once and cached; Update also uses it when the DAMAGE state ends, so it must
			// be set by PlayAnim before then.
			m_abnormalManager = DungeonUtil.GetAbnormalManager();
		}

		// 麻痺しているならテキストを再生
		if(m_abnormalManager.CheckAbnormalState(AppDefine.ABNORMAL_STATE_ID_PARALYSIS) == true)
		{
			m_abnormalManager.SetVisibleTextAction(AppDefine.ABNORMAL_STATE_ID_PARALYSIS, true);
		}

		m_bPlay = true;			// 演出フラグオン
		m_state = eState.ATTACK;				// 攻撃エフェクト再生
	}

	// ダメージアニメ開始
	void PlayAnimDamage()
	{
		string animName = DamageEffectNameArray[m_effectId];
		m_damageObj = m_damageRootObj.transform.FindChild(animName).gameObject;

		m_damageObj.SetActive(true);

		//ダメージ数値をセット
		m_damageObj.transform.FindChild("TxtEDamage").transform.
		         	GetComponent<UILabel>().text = m_damage.ToString();

		m_damageObj.transform.animation[animName].time = 0.0f;
		m_damageObj.transform.animation.Play(animName);

		
		string damageShakeMotionName = "EDamageMove";
		if(m_damageShakeObj == null)
		{
			// Looked up on the first damage and kept for later plays.
			m_damageShakeObj = GameObject.Find("Battle/Monster/MonsterNull");
		}
		m_damageShakeObj.transform.animation[damageShakeMotionName].time = 0.0f;
		m_damageShakeObj.transform.animation.Play(damageShakeMotionName);
		

		//バトルプレイヤー被ダメージエフェクトSE再生
		SoundUtil.RequestSe(m_damageSeCode);
	}

	// 更新処理
	public void Update()
	{
		switch(m_state)
		{
		case eState.NONE:
			break;
		case eState.ATTACK:
			if(m_attackObj.transform.animation[AttackEffectNameArray[m_effectId]].time <= DamageEffectOffsetArray[m_effectId])
			{
				break;
			}
			PlayAnimDamage();
			m_state = eState.DAMAGE;
			break;
		case eState.DAMAGE:
			if(m_damageObj.transform.animation.isPlaying)
			{
				break;
			}
			// Also waits for the monster shake, so the effect ends only after both clips have
			// stopped.
			if(m_damageShakeObj.transform.animation.isPlaying)
			{
				break;
			}
			m_attackObj.transform.animation.Stop();
			m_attackObj.SetActive(false);
			
			m_damageObj.transform.animation.Stop();
			m_damageObj.SetActive(false);

			// Hides the text for every abnormal state, not just paralysis, covering ids 1 through
			// ABNORMAL_STATE_ID_NUM.
			for(int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; ++i)
			{
				// 麻痺している演出終了
				m_abnormalManager.SetVisibleTextAction(i + 1, false);	// 状態異常IDは1始まり
			}

			// 演出終了
			m_state = eState.NONE;
			m_bPlay = false;
			break;

		}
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
			m_damageShakeObj.transform.animation.Stop();
		}

		m_bPlay = false;
	}

	// ステート
	enum eState
	{
		NONE = 0,
		ATTACK,
		DAMAGE
	}
}
