// Stand-in for the game engine's UI kit (UnityEngine.UI): the components and members the scripts use.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Slider : Behaviour
	{
		public float maxValue = 1;
		public float value;
	}

	// Taps reach a canvas's contents only while its raycaster is enabled.
	public class GraphicRaycaster : Behaviour
	{
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
	}
}
