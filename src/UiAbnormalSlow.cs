/*
 * Binds the slow status UI to the root's "Slow" child and runs the shared setup on that child.
 */
using UnityEngine;

public class UiAbnormalSlow : UiAbnormalBase
{
	public UiAbnormalSlow()
	{
	}

	public override void Setup( GameObject i_uiRoot )
	{
		m_ui = i_uiRoot.transform.FindChild( "Slow" ).gameObject;
		base.Setup( m_ui );
	}
}
