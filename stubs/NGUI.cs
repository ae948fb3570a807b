// Stand-in for NGUI's widgets: what a label says and which sprite a sprite shows. Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string			text;
}

public class UISprite : MonoBehaviour
{
	public string			spriteName;
}
