// Stand-in for Energy Bar Toolkit's EnergyBar, the heart meter: the value that it shows. Nothing is drawn.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
}
