// Stand-in for Energy Bar Toolkit's meter.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
	public int	valueCurrent;
}
