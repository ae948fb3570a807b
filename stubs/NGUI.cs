// Stand-in for NGUI's widgets.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string	text;
}

public class UISprite : MonoBehaviour
{
	public string	spriteName;
}
