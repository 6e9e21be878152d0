/*
 * Singleton that drives the shared status bar: name, gem and money counts, the HP label and gauge
 * with a low-HP alert, the time limit gauge with its own alert, and five rune counters.
 * initializeSingleton caches the labels and gauges and hides the bar, so it must run before any
 * setter. UpdateStatus copies every value from the user data at once, while the setters each
 * update one part. SetHp stores the HP maximum that PlayHpAnim later reuses.
 */
using UnityEngine;

public class UiStatusBar : ga.SingletonMono<UiStatusBar> {
	public GameObject          m_statusBarObj;							/* 共通ステータスバー */
	private UiHpGauge          m_hpGauge;								/* HPゲージ */
	private int                m_hpMax;									/* HP最大値(アニメーション時用で保存しとく) */
	private UiHpGauge          m_timeGauge;								/* 制限時間ゲージ */
	private GameObject         m_hpAlertObj;							/* HPアラートオブジェクト */
	private GameObject         m_timeAlertObj;							/* 制限時間アラートオブジェクト */
	/// <summary>
	/// Indexed by the LABEL_ constants. The five rune labels take indexes 3 to 7, between
	/// LABEL_MONEY and LABEL_TIME.
	/// </summary>
	private UILabel[]          m_label = new UILabel[LABEL_NUM];		/* ラベル */
	private static readonly int LABEL_NAME = 0;							/* 名前部分ラベル */
	private static readonly int LABEL_HP   = 1;							/* HP部分ラベル */
	private static readonly int LABEL_MONEY = 2;						/* Money部分ラベル */
	private static readonly int LABEL_RUNE00 = 3;						/* 魔法石赤部分ラベル */
	private static readonly int LABEL_TIME   = 8;						/* 制限時間ラベル */
	private static readonly int LABEL_TIME_INFINITY = 9;				/* 制限時間無制限ラベル */
	private static readonly int LABEL_GEM   = 10;						/* ジェムHPゲージ部分ラベル */
	private static readonly int LABEL_NUM = 11;
	private int[] m_runeHaveNum = new int[AppDefine.RUNE_COLOR_NUM];	/* 魔法石の保持数 */

	protected override void initializeSingleton () {
		/* ラベル保持 */
		string[] labelName = {"LabelName", "LabelHP", "LabelMoney", "LabelRune00", "LabelRune01", "LabelRune02", "LabelRune03", "LabelRune04", "LabelTime", "InfinityTime", "LabelGem"};
		for(int i = 0; i < LABEL_NUM; i++) {
			m_label[i] = m_statusBarObj.transform.FindChild(labelName[i]).GetComponent<UILabel>();
		}
		
		/* HPゲージのオブジェクト保持 */
		m_hpGauge = base.gameObject.GetComponent<UiHpGauge>();
		m_hpGauge.MinSize = 0.01f;
		m_hpGauge.Setup();

		/* アラートオブジェクトの取得 */
		m_hpAlertObj = m_statusBarObj.transform.FindChild("HpAlert").gameObject;
		m_hpAlertObj.SetActive(false);

		m_timeAlertObj = m_statusBarObj.transform.FindChild("TimeAlert/TimeRed").gameObject;
		m_timeAlertObj.SetActive(false);

		/* 制限時間ゲージの取得 */
		m_timeGauge = m_statusBarObj.transform.FindChild("TimeColor").GetComponent<UiHpGauge>();
		m_timeGauge.MinSize  = 0.01f;
		// Unlike the HP gauge, the time gauge's MoveTime is set to 0.
		m_timeGauge.MoveTime = 0f;
		m_timeGauge.Setup();

		/* 非表示にしとく */
		m_statusBarObj.SetActive(false);
	}	

	public void UpdateStatus()
	{
		UserData userData = GameManager.instance.UserData;
		/* 名前設定 */
		SetName(userData.Name);
		
		/* 魔法石ジェム設定 */
		SetVirtualMoney(userData.VirtualMoney);
		
		/* 所持金設定 */
		SetMoney(userData.GameMoney);

		/* HP設定 */
		SetHp(userData.Hp, userData.HpMax);
		
		/* 魔法石所持数の更新 */
		SetRuneHaveNum(userData.RuneDataArray);
	}

	/* 名前設定(userdata書き換わらない) */
	public void SetName(string i_name)
	{
		m_label[LABEL_NAME].text = i_name;
	}
	
	/* 魔法石ジェム設定 */
	public void SetVirtualMoney(int i_vmoeny)
	{
		// The #,0 format groups thousands, so 1234567 shows as 1,234,567 with the current
		// culture's separator.
		m_label[LABEL_GEM].text = string.Format("{0:#,0}", i_vmoeny);
	}

	/* 所持金設定 */
	public void SetMoney(int i_money)
	{
		m_label[LABEL_MONEY].text = string.Format("{0:#,0}", i_money);
	}

	/* HP設定 */
	public void SetHp(int i_hp, int i_hpMax)
	{
		PlayHpAleart(i_hp, i_hpMax);

		// HPラベル更新
		m_label[LABEL_HP].text = string.Format("{0}/{1}", i_hp, i_hpMax);
		// HPゲージ更新
		m_hpGauge.Set(i_hp, i_hpMax);

		// Saved for PlayHpAnim, which takes no maximum of its own, so SetHp must be called first.
		this.m_hpMax = i_hpMax;
	}

	/* HPアニメーション */
	public void PlayHpAnim(int i_hpPrev, int i_hpNext)
	{
		PlayHpAleart(i_hpNext, m_hpMax);

		m_hpGauge.Play(i_hpPrev, i_hpNext);
		m_label[LABEL_HP].text = string.Format("{0}/{1}", i_hpNext, m_hpMax);
	}
	
	/* 制限時間設定 */
	public void SetTime(int i_time, int i_timeMax)
	{
		int time    = i_time;
		int timeMax = i_timeMax;

		// A maximum of zero or less means no limit. The infinity label is shown, and the gauge and
		// alert are fed 1 of 1.
		if (i_timeMax > 0) {
			m_label[LABEL_TIME].gameObject.SetActive(true);
			m_label[LABEL_TIME_INFINITY].gameObject.SetActive(false);
			m_label[LABEL_TIME].text = string.Format("{0}/{1}", i_time, i_timeMax);             // 制限時間ラベル更新
		} else {
			// 制限時間ゲージは0になると非表示になるので、常に1/1の状態にしておく
			timeMax = 1;
			time    = 1;

			m_label[LABEL_TIME].gameObject.SetActive(false);
			m_label[LABEL_TIME_INFINITY].gameObject.SetActive(true);
		}

		m_timeGauge.Set(time, timeMax);		// 制限時間ゲージ更新

		PlayTimeAleart(time, timeMax);		// 制限時間アラートをチェック
	}

	/* Runeの保持数を取得 */
	public int[] RuneHaveNum{
		get { return this.m_runeHaveNum; }
		// The setter replaces the whole array; SetRuneHaveNum writes into whichever array is
		// current.
		set { this.m_runeHaveNum = value; }
	}

	/* Runeの保持数をUIに反映 */
	public void SetRuneHaveNum(UserData.RuneData[] i_runeData)
	{
		// i_runeData needs at least RUNE_COLOR_NUM entries, read in colour order.
		for(int i = 0; i < AppDefine.RUNE_COLOR_NUM; i++)
		{
			SetRuneHaveNum(i, i_runeData[i].ItemInfo.HaveNum);
		}
	}

	/* Runeの保持数をUIからセット */
	public void SetRuneHaveNum(int i_runeColor, int i_runeNum)
	{
		// Counts are clamped to 0..LIMIT_STOCK_ITEM_NUM and padded to three digits, so 7 shows as
		// 007.
		if(i_runeNum < 0) i_runeNum = 0;
		else if(i_runeNum > AppDefine.LIMIT_STOCK_ITEM_NUM) i_runeNum = AppDefine.LIMIT_STOCK_ITEM_NUM;
		
		m_runeHaveNum[i_runeColor] = i_runeNum;
		m_label[LABEL_RUNE00 + i_runeColor].text = string.Format("{0:D3}", i_runeNum);
	}

	/* 表示設定 */
	public void SetVisible(bool i_bVisible)
	{
		this.m_statusBarObj.SetActive(i_bVisible);
	}

	/* HPゲージが動いているか */
	public bool IsPlayingHpGauge()
	{
		return this.m_hpGauge.IsPlaying;
	}
	public float GetHpAleartTime()
	{
		// Returns 0 while the alert is hidden or has no HpAlert clip; otherwise returns the clip's
		// current play time.
		if (!m_hpAlertObj.activeSelf)                       return 0f;
		if (m_hpAlertObj.animation["HpAlert"] == null)      return 0f;
		return m_hpAlertObj.animation["HpAlert"].time;
	}

	/* HPアラート */
	private void PlayHpAleart(int i_hp, int i_hpMax)
	{
		// HPのパーセンテージ
		float rate = (float)i_hp / (float)i_hpMax;
		if(rate <= AppDefine.PLAYER_HP_ALERT_RATE) {
			// The isPlaying checks stop a running alert from restarting on each call and skip
			// stopping one that is already off.
			if(!m_hpAlertObj.animation.isPlaying) {
				m_hpAlertObj.SetActive(true);
				m_hpAlertObj.animation.wrapMode = WrapMode.Loop;
				m_hpAlertObj.animation.Play("HpAlert");
			}
		} else {
			if(m_hpAlertObj.animation.isPlaying) {
				m_hpAlertObj.animation.Stop();
				m_hpAlertObj.SetActive(false);
			}
		}
	}

	/* 制限時間アラート */
	private void PlayTimeAleart(int i_time, int i_timeMax) {
		// 制限時間のパーセンテージ
		float rate = (float)i_time / (float)i_timeMax;
		// Uses the same start-once, stop-once logic, here with the BlinkAnim on TimeAlert/TimeRed.
		if (rate <= AppDefine.PLAYER_TIME_ALERT_RATE) {
			BlinkAnim timeBlinkAnim = m_timeAlertObj.GetComponent<BlinkAnim>();
			if (!timeBlinkAnim.IsPlaying()) {
				m_timeAlertObj.SetActive(true);
				timeBlinkAnim.Play();
			}
		} else {
			BlinkAnim timeBlinkAnim = m_timeAlertObj.GetComponent<BlinkAnim>();
			if (timeBlinkAnim.IsPlaying()) {
				timeBlinkAnim.Stop();
				m_timeAlertObj.SetActive(false);
			}
		}
	}
}
