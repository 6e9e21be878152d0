/*
 * Wraps the four option flags of Param behind get and set properties that read and write the
 * fields directly. Each flag starts false, since Param sets no defaults.
 */
using UnityEngine;

public class OptionData
{

	[System.Serializable]
	public class Param{

		public bool m_enableBGM;

		public bool m_enableSE;

		public bool m_enablePerspectiveCamera;

		public bool m_enableStoryRead;

	}


	// オプションデータ
	private Param m_param = new Param();

	// 有効にするものを決める
	public bool EnableBGM{
		get{ return m_param.m_enableBGM; }
		set{ m_param.m_enableBGM = value; }
	}

	public bool EnableSE{
		get{ return m_param.m_enableSE; }
		set{ m_param.m_enableSE = value; }
	}

	public bool EnablePerspectiveCamera{
		get{ return m_param.m_enablePerspectiveCamera; }
		set{ m_param.m_enablePerspectiveCamera = value; }
	}

	public bool EnableStoryRead{
		get{ return m_param.m_enableStoryRead; }
		set{ m_param.m_enableStoryRead = value; }
	}
}
