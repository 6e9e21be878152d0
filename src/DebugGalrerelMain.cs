using ga;

/// <summary>
/// Debug scene component with no behavior; every lifecycle override is empty.
/// </summary>
public class DebugGalrerelMain : BaseMonoBehaviour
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
}
