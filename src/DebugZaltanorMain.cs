using UnityEngine;

/**
 * デバッグ専用、メインプログラム
 */
public class DebugZaltanorMain : BaseMonoBehaviour {

	//初期化.
	protected override void _Start() {

	}
	
	//終了破棄.
	protected override void _OnDestroy() {
		
	}
	
	//逐次更新.
	protected override void _Update() {
	}
	
	//逐次更新.
	protected override void _FixedUpdate() {
		
	}
	
	//逐次更新.
	protected override void _LateUpdate() {
		
	}
}
