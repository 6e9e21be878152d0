/**
 *Camera3d.cs
 *@brief 3Dカメラの調整
 *
 */
using UnityEngine;

public class Camera3d : BaseMonoBehaviour
{
	public static readonly float ADJUST_BASE_WIDTH  = 640;				//バランスを取る画面の基本横幅
	public static readonly float ADJUST_BASE_HEIGHT = 1136;				//バランスを取る画面の基本立幅
	public static readonly float ADJUST_BASE_ASPECT = ADJUST_BASE_WIDTH / ADJUST_BASE_HEIGHT;	//バランスを取る画面のアスペクト比

	// 初期化
	protected override void _Start()
	{
		AdjustCamera();
	}

	// 更新
	protected override void _Update()
	{
	}



	/// <summary>
	/// カメラの調整
	/// </summary>
	private void AdjustCamera()
	{
		if(Screen.height <= 0) { return; }

		Camera cam = GetComponent<Camera>();
		if(cam == null) { return; }

		//0除算対策
		float _curAspect = (float)Screen.width / (float)Screen.height;
		if(_curAspect <= 0) { return; }

		//基準となる横幅、立幅の構築
		float _adjustWidth = ADJUST_BASE_WIDTH;
		// Example: a 1536x2048 screen has aspect 0.75 against the base 640/1136 (about 0.563), so
		// the ratio is about 1.33 and the width grows to about 852; the viewport then becomes
		// about 0.75 wide and centered at x about 0.125.
		float _adjustAspWidth = _curAspect / ADJUST_BASE_ASPECT;
		if(_adjustAspWidth > 1)
		{
			_adjustWidth = (int)(_adjustWidth * _adjustAspWidth);
		}
		float _adjustHeight = ADJUST_BASE_HEIGHT;
		float _adjustAspHeight = 1 / _adjustAspWidth;

		// Only one side grows: a taller screen such as 1080x2340 gives a ratio of about 0.82, so
		// the height grows to about 1386 and the viewport shrinks to about 0.82 high at y about
		// 0.09.
		if(_adjustAspHeight > 1)
		{
			_adjustHeight = (int)(_adjustHeight * _adjustAspHeight);
		}

		//カメラの横幅、立幅設定
		float _adjustCamWidth = ADJUST_BASE_WIDTH / _adjustWidth;
		float _adjustCamHeight = ADJUST_BASE_HEIGHT / _adjustHeight;

		// X,Y,Width,Heightの順
		Rect camRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		camRect.x = (1.0f - _adjustCamWidth) / 2.0f;
		camRect.width = _adjustCamWidth;
		camRect.y = (1.0f - _adjustCamHeight) / 2.0f;
		camRect.height = _adjustCamHeight;

		cam.rect = camRect;
	}

	//ダンジョン用のカメラ設定値に変更
	public void SetDungeonCamera()
	{
		camera.fieldOfView  = 70;
		camera.nearClipPlane = 0.6f;
		camera.farClipPlane = 30;
	}

	//デフォルトのカメラ設定値に戻す
	public void SetDefaultCamera()
	{
		// These are Unity's default camera field of view and clip plane values.
		camera.fieldOfView = 60;
		camera.nearClipPlane = 0.3f;
		camera.farClipPlane = 1000;
	}

}
