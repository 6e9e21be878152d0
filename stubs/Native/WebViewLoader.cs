// Stand-in for the native web view plugin (WebViewLoader) that shows the help, terms and contact pages: plain,
// draws nothing; keeps the URL, its history for back, and whether it is shown.
using System.Collections.Generic;
using UnityEngine;

public class WebViewLoader : MonoBehaviour
{
	public GameObject rootObj;

	readonly List<string> m_history = new List<string>();
	bool m_shown;

	public string url { get { return m_history.Count > 0 ? m_history[m_history.Count - 1] : null; } }
	public bool isShown { get { return m_shown; } }

	public void load(string i_url) { m_history.Add(i_url); }

	public void back() { if (m_history.Count > 1) m_history.RemoveAt(m_history.Count - 1); }

	public void show() { m_shown = true; }

	public void hide() { m_shown = false; }
}
