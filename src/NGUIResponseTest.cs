using ga;
using UnityEngine;

/// <summary>
/// NGUIのコンポーネントのリアクション受け取りテストクラス.
/// </summary>
public class NGUIResponseTest : BaseMonoBehaviour
{
	/// <summary>
	/// 開始.
	/// </summary>
	protected override void _Start()
	{
	}
	
	/// <summary>
	/// 終了.
	/// </summary>
	protected override void _OnDestroy()
	{
	}

	/// <summary>
	/// 更新.
	/// </summary>
	protected override void _Update()
	{
	}
	
	/// <summary>
	/// 固定時間更新.
	/// </summary>
	protected override void _FixedUpdate()
	{
	}
	
	/// <summary>
	/// 後更新.
	/// </summary>
	protected override void _LateUpdate()
	{
	}

	/// <summary>
	/// ホバー
	/// </summary>
	public void OnHover (bool i_isOver)
	{
		// NGUI sends these messages by name, so renaming a method stops it from being called.
		Debug.Log("OnHover");
	}
	
	/// <summary>
	/// オンプレス
	/// </summary>
	protected void OnPress (bool i_isDown)
	{

		Debug.Log("OnPress");
	}

	/// <summary>
	/// ダブルクリック
	/// </summary>
	protected void OnDoubleClick ()
	{
		Debug.Log("DoubleClick");
	}

	/// <summary>
	/// スタートドラッグ
	/// </summary>
	protected void OnDragStart ()
	{
		Debug.Log("OnDragStart");
	}
	
	/// <summary>
	/// ドラッグ中
	/// </summary>
	protected void OnDrag (UnityEngine.Vector2 i_delta)
	{
		Debug.Log("OnDrag");
	}
	
	/// <summary>
	/// マウスがオーバー時
	/// </summary>
	protected void OnDragOver (UnityEngine.GameObject i_object)
	{
		// Logs the name of the other object in the drag.
		Debug.Log("OnDragOver:"+i_object.name);
	}
	
	/// <summary>
	/// マウスアウト時
	/// </summary>
	protected void OnDragOut (UnityEngine.GameObject i_object)
	{
		Debug.Log("OnDragOut:"+i_object.name);
	}
	
	/// <summary>
	/// ドラッグ終了
	/// </summary>
	protected void OnDragEnd ()
	{
		Debug.Log("OnDragEnd");
	}

	/// <summary>
	/// 長押し
	/// </summary>
	protected void OnToolTip (bool i_isShow)
	{
		Debug.Log("OnToolTip");
	}

	/// <summary>
	/// スクロール
	/// </summary>
	protected void OnScroll (float i_delta)
	{
		Debug.Log("OnScroll");
	}
	
	/// <summary>
	/// キー
	/// </summary>
	protected void OnKey (UnityEngine.KeyCode i_key)
	{
		Debug.Log("OnKey");
	}
}
