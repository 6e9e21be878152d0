// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems), written for this project's build.
// These hold their values and draw nothing.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public class Text : EventSystems.UIBehaviour
	{
		public string text = "";
	}

	public class Button : EventSystems.UIBehaviour { }
}
