/*
 * Holds the state shared by the battle attack effects: a playing flag, the two root objects and
 * the cached attack and damage objects. Setup must supply the roots before a subclass plays, and
 * IsPlaying reports the flag that the subclasses set and clear.
 */
using UnityEngine;
public class EffectAttackBase
{
	protected bool		m_bPlay; // 演出中？

	protected GameObject	m_attackRootObj;	// 攻撃オブジェクトを持つ親オブジェクトキャッシュ
	protected GameObject	m_damageRootObj;	// ダメージオブジェクトを持つ親オブジェクトキャッシュ
	protected GameObject	m_attackObj;		// 攻撃オブジェクトキャッシュ
	protected GameObject	m_damageObj;		// ダメージオブジェクトキャッシュ

	public EffectAttackBase(){}

	// 初期セットアップ
	public void Setup(GameObject i_attackRootObj, GameObject i_damageRootObj)
	{
		m_attackRootObj = i_attackRootObj;
		m_damageRootObj = i_damageRootObj;
	}

	// 演出中かどうか
	public bool IsPlaying()
	{
		return m_bPlay;
	}
}
