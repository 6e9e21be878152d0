/*
 * Binds the darkness status UI to the root's "Darkness" child and runs the shared setup on that
 * child.
 */
using UnityEngine;

public class UiAbnormalDarkness : UiAbnormalBase
{
	public UiAbnormalDarkness()
	{
	}

	public override void Setup( GameObject i_uiRoot )
	{
		m_ui = i_uiRoot.transform.FindChild( "Darkness" ).gameObject;
		base.Setup( m_ui );
	}
}
