/*
 * Turns the object about the vertical axis toward the object named "Camera3d", once at start and
 * again on every frame while it is active.
 */
using UnityEngine;

/// <summary>
/// Billboard版
/// </summary>
public class BillBoard : BaseMonoBehaviour 
{
	// -------------------------------------
	// private
	// -------------------------------------
	private Camera m_camera3d;
	
	// 初期化
	protected override void _Start()
	{
		// カメラオブジェクトの取得
		GameObject cameraObj = GameObject.Find( "Camera3d" );
		if( cameraObj != null )
		{
			m_camera3d = cameraObj.GetComponent<Camera>();
		}
		if( m_camera3d == null )
		{
			Debug.Log( "Camera3dオブジェクトが見つかりません" );
		}
		
		SetBillbord();
	}
	

	// Billboard設定（敵用）
	private void SetBillbord()
	{
		if( m_camera3d == null )
		{
			return;
		}
		
		// カメラのほうを向いたターゲット座標を設定
		var direction = (m_camera3d.transform.position - transform.position);
		// Zeroing y keeps the rotation to yaw only, so the object never tilts up or down.
		direction.y = 0;
		
		// A camera straight above or below leaves a zero direction, so the rotation is left as it
		// is.
		if( direction == Vector3.zero )
		{
			return;
		}
		transform.rotation = Quaternion.LookRotation( direction );
		
		// Quaternion-->Eulerへ変換してから向きの調整をし、再度Quaternionへ
		transform.rotation =
			Quaternion.Euler( 0, transform.rotation.eulerAngles.y + 180.0f, 0 );
	}
	
	
	protected override void _OnDestroy(){}
	
	protected override void _Update()
	{
		if( this.gameObject.activeSelf == false )
		{
			return;
		}
		
		SetBillbord();
	}
	
	protected override void _FixedUpdate(){}
	protected override void _LateUpdate(){}
}
