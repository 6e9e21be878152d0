/*
 * Binds the paralysis status UI to the root's "Palsy" child and runs the shared setup on that
 * child.
 */
using UnityEngine;

public class UiAbnormalParalysis : UiAbnormalBase
{
	public UiAbnormalParalysis()
	{
	}

	public override void Setup( GameObject i_uiRoot )
	{
		m_ui = i_uiRoot.transform.FindChild( "Palsy" ).gameObject;
		base.Setup( m_ui );
	}
}
