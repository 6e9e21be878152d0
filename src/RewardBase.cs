/*
 * Base for rewards. By default a reward is absent and returns no reward data and no text, so
 * subclasses override these.
 */
using UnityEngine;

public class RewardBase {
	protected RewardData.Param m_rewardData = new RewardData.Param();

	// コンストラクタ.
	public RewardBase()
	{
	}

	public virtual void Init()
	{
	}

	public virtual bool IsPresent()
	{
		return false;
	}

	public virtual RewardData.Param GetReward()
	{
		return null;
	}

	public virtual DialogWindow.TextData GetTextData()
	{
		return null;
	}

}
