/**
 *Camera2d.cs
 *@brief　カメラは6：4の比率で維持する
 *
 */ 
using UnityEngine;

//AndroidとiOSの最小公倍数の背景比率は3：2より6：4の方がよい。 
public class Camera2d : BaseMonoBehaviour 
{
	private UIRoot m_uiRoot;										// カメラ格納用
	private int m_baseWidth = (int)AppDefine.BASE_SCREEN_WIDTH; 	// 基準となるWidth
	private int m_baseHeight = (int)AppDefine.BASE_SCREEN_HEIGHT;	// 基準となるHeight

	// 初期化
	protected override void _Start()
	{
		// Runs once at start, so later resolution changes are not applied.
		m_uiRoot = this.GetComponent<UIRoot>();
		AdjustCamera();
	}

	// 更新
	protected override void _Update()
	{
	}

	// カメラ調整
	private void AdjustCamera()
	{
		// カメラが取得できなかったら適用しない
		if ((!m_uiRoot) || (m_baseWidth <= 0) || (m_baseHeight <= 0)) { return; }

		// 基本解像度の高さをセットしておく
		int adjHeightPx = m_baseHeight;

		// 解像度が基準解像度より縦に長い場合は高さを大きくする
		float condition = (float)(Screen.height * m_baseWidth) / (float)(Screen.width * m_baseHeight);
		// condition compares the screen's height-to-width ratio with the base ratio; for example,
		// a screen relatively twice as tall as the base gives 2.0 and doubles manualHeight, while
		// wider screens keep the base height. Both products are computed as int before the float
		// cast.
		if (condition > 1.0f) {
			adjHeightPx = (int)((float)adjHeightPx * condition);
		}

		// StyleがFixedSizeでなければ設定
		if(m_uiRoot.scalingStyle != UIRoot.Scaling.FixedSize) m_uiRoot.scalingStyle = UIRoot.Scaling.FixedSize;

		// HeightがadjHeightPxと異なれば更新する
		if(m_uiRoot.manualHeight != adjHeightPx) m_uiRoot.manualHeight = adjHeightPx;
	}
}
