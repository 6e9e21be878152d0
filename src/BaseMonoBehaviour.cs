/*
 * Forwards Unity's Start, OnDestroy, Update, FixedUpdate and LateUpdate messages to protected
 * virtual hooks, so subclasses override _Start and the others instead of declaring the messages
 * themselves.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviourの基本クラス
/// </summary>
public class BaseMonoBehaviour : MonoBehaviour
{
	// Start
	private void Start()
	{
		_Start();
	}

	// OnDestroy
	private void OnDestroy()
	{
		_OnDestroy();
	}

	// Update
	private void Update()
	{
		_Update();
	}


	// FixedUpdate
	private void FixedUpdate()
	{
		_FixedUpdate();
	}

	// LateUpdate
	private void LateUpdate()
	{
		_LateUpdate();
	}


	// override用の関数　※単独でのprivate宣言不可
	protected virtual void _Start(){}
	/// <summary>
	/// The hooks are empty by default; the Unity messages still run every frame and call them.
	/// </summary>
	protected virtual void _OnDestroy(){}
	protected virtual void _Update(){}
	protected virtual void _FixedUpdate(){}
	protected virtual void _LateUpdate(){}

}
