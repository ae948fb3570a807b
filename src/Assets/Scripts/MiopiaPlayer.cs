using UnityEngine;

[RequireComponent (typeof (Rigidbody2D))]
public class MiopiaPlayer : SingletonMonoBehaviour<MiopiaPlayer> 
{
	public int currSpeedLevel { get; set; }
	public int currAbsorbLevel { get; set; }
	public bool hasBoost { get; set; }

	public int nutrientsCollected { get; set; }
	public int nextSpeedCost { get; set; }
	public int nextAbsorbCost { get; set; }
	public int nextBoostCost { get; set; }

	public float desiredScale { get; set; }

	public void SetupGame()
	{
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		rigidbody2D.velocity = Vector2.zero;
		desiredScale = 1;

		currSpeedLevel = 1;
		currAbsorbLevel = 1;
		hasBoost = false;

		nutrientsCollected = 0;
		nextSpeedCost = 3;
		nextAbsorbCost = 3;
		nextBoostCost = 5;

		UpdateHUD();
	}

	public void BuySpeed()
	{
		nutrientsCollected -= nextSpeedCost;
		currSpeedLevel++;
		nextSpeedCost *= 2;
		UpdateHUD();
	}

	public void BuyAbsorb()
	{
		nutrientsCollected -= nextAbsorbCost;
		currAbsorbLevel++;
		nextAbsorbCost *= 2;
		UpdateHUD();
	}

	public void BuyBoost()
	{
		nutrientsCollected -= nextBoostCost;
		hasBoost = true;
		nextBoostCost *= 2;
		UpdateHUD();
	}

	void UpdateHUD()
	{
		HUDManager.instance.UpdateNutrientCount();
		HUDManager.instance.UpdateActiveUpgrades();
	}
}
