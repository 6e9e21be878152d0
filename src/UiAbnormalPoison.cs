/*
 * Binds the poison status UI to the root's "Poison" child and runs the shared setup on that child.
 */
using UnityEngine;

public class UiAbnormalPoison : UiAbnormalBase
{
	public UiAbnormalPoison()
	{
	}

	public override void Setup( GameObject i_uiRoot )
	{
		m_ui = i_uiRoot.transform.FindChild( "Poison" ).gameObject;
		base.Setup( m_ui );
	}
}
