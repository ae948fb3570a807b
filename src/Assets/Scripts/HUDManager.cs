/*
 * Drives the HUD: title, game-over, instructions and evolve screens, plus the size readout,
 * nutrient counter and upgrade icon row. All values are read from MiopiaPlayer.instance. The
 * instructions and evolve screens pause the game by setting Time.timeScale to 0, and their Hide
 * methods set it back to 1. Each buy handler calls the matching player purchase and then closes
 * the evolve screen. The heart meter is hidden while the title or game-over screen shows.
 */
using UnityEngine;

public class HUDManager : SingletonMonoBehaviour<HUDManager> 
{
	public UILabel 			sizeLabel;
	public UILabel			nutrientCount;
	public UISprite			nutrientSprite;
	public UISprite[]		activeUpgradeSprites;
	public UILabel[]		upgradeDescriptions;
	public UILabel[]		upgradeCosts;

	public GameObject[]		upgradeChoices;
	public GameObject[]		upgradeButtons;

	public EnergyBar		heartMeter;
	public GameObject		titleScreen;
	public GameObject		gameOverScreen;
	public GameObject 		evolveScreen;
	public GameObject		instructionsScreen;

	public void Start()
	{
		// The fly-in nutrient sprite stays hidden until CollectNutrient runs.
		nutrientSprite.gameObject.SetActive(false);

		titleScreen.SetActive(true);
		heartMeter.gameObject.SetActive(false);
	}

	public void HideTitle()
	{
		titleScreen.SetActive(false);
		heartMeter.gameObject.SetActive(true);
	}

	public void ShowGameOver()
	{
		gameOverScreen.SetActive (true);
		heartMeter.gameObject.SetActive(false);
	}

	public void HideGameOver()
	{
		gameOverScreen.SetActive (false);
		heartMeter.gameObject.SetActive(true);
	}

	public void ShowInstructions()
	{
		Time.timeScale = 0;
		instructionsScreen.SetActive (true);
	}

	public void HideInstructions()
	{
		Time.timeScale = 1;
		instructionsScreen.SetActive (false);
	}

	public void ShowEvolve()
	{
		Time.timeScale = 0;
		evolveScreen.SetActive(true);

		// Speed and absorb choices disappear once their level reaches 3, and boost disappears once
		// owned.
		upgradeChoices[0].SetActive(MiopiaPlayer.instance.currSpeedLevel < 3);
		upgradeChoices[1].SetActive(MiopiaPlayer.instance.currAbsorbLevel < 3);
		upgradeChoices[2].SetActive(!MiopiaPlayer.instance.hasBoost);

		// Shows the level that buying would reach, one above the current level.
		upgradeDescriptions[0].text = "SPEED" + ":" + (MiopiaPlayer.instance.currSpeedLevel + 1);
		upgradeDescriptions[1].text = "ABSORB" + ":" + (MiopiaPlayer.instance.currAbsorbLevel + 1);


		upgradeCosts[0].text = "X" + MiopiaPlayer.instance.nextSpeedCost;
		upgradeCosts[1].text = "X" + MiopiaPlayer.instance.nextAbsorbCost;
		upgradeCosts[2].text = "X" + MiopiaPlayer.instance.nextBoostCost;
		
		// A button is active only when the collected nutrients cover that upgrade's cost.
		upgradeButtons[0].SetActive(MiopiaPlayer.instance.nutrientsCollected >= MiopiaPlayer.instance.nextSpeedCost);
		upgradeButtons[1].SetActive(MiopiaPlayer.instance.nutrientsCollected >= MiopiaPlayer.instance.nextAbsorbCost);
		upgradeButtons[2].SetActive(MiopiaPlayer.instance.nutrientsCollected >= MiopiaPlayer.instance.nextBoostCost);
	}

	public void HideEvolve()
	{
		Time.timeScale = 1;
		evolveScreen.SetActive (false);
	}

	public void BuySpeedPressed()
	{
		MiopiaPlayer.instance.BuySpeed();
		HideEvolve();
	}

	public void BuyAbsorbPressed()
	{
		MiopiaPlayer.instance.BuyAbsorb();
		HideEvolve();
	}

	public void BuyBoostPressed()
	{
		MiopiaPlayer.instance.BuyBoost();
		HideEvolve();
	}
	
	/// <summary>
	/// The unit is chosen by powers of 1000. For example, 0.0042 shows "4.2mm" and 2500 shows
	/// "2.5Km". At 1e15 or above, no branch matches, so the label reads "0.0" with no unit.
	/// </summary>
	public void SetSizeLabel(float sizeInMeters)
	{
		float result = 0;
		string unit = string.Empty;
		
		if (sizeInMeters < 1)
		{
			result = sizeInMeters * 1000.0f;
			unit = "mm";
		}
		else
		if (sizeInMeters < 1000)
		{
			result = sizeInMeters;
			unit = "m";
		}
		else
		if (sizeInMeters < 1000000)
		{
			result = sizeInMeters/1000.0f;
			unit = "Km";
		}
		else
		if (sizeInMeters < 1000000000)
		{
			result = sizeInMeters/1000000.0f;
			unit = "Mm";
		}
		else
		if (sizeInMeters < 1000000000000)
		{
			result = sizeInMeters/1000000000.0f;
			unit = "Gm";
		}
		else
		if (sizeInMeters < 1000000000000000)
		{
			result = sizeInMeters/1000000000000.0f;
			unit = "Tm";
		}
		
		sizeLabel.text = result.ToString("F1") + unit;
		sizeLabel.transform.localScale = Vector3.one;
		
		// The label is reset to scale 1 first, then pulses toward double size over 0.25 s,
		// ping-ponging with a loop count of 2.
		LeanTween.scale(sizeLabel.gameObject, 2 * Vector3.one, 0.25f).setEase(LeanTweenType.easeOutCubic).setLoopPingPong().setLoopCount(2);
	}
	
	public void CollectNutrient()
	{
		nutrientSprite.gameObject.SetActive(true);
		nutrientSprite.gameObject.transform.localPosition = Vector3.zero;
		nutrientSprite.gameObject.transform.localScale = Vector3.zero;

		// The counter text changes only when the sprite arrives, through the completion callback,
		// not at the moment of collection.
		LeanTween.move (nutrientSprite.gameObject, nutrientCount.transform.position, 1).setOnComplete(UpdateNutrientCount);
		LeanTween.scale (nutrientSprite.gameObject, Vector3.one, 0.5f).setLoopPingPong().setLoopCount(2);
	}

	public void UpdateNutrientCount()
	{
		nutrientCount.text = MiopiaPlayer.instance.nutrientsCollected.ToString();
		nutrientSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Icons are filled from slot 0: one per speed level above 1, one per absorb level above 1,
	/// then boost. For example, speed 3, absorb 2 with boost fills four slots. Remaining slots are
	/// hidden.
	/// </summary>
	public void UpdateActiveUpgrades()
	{
		int spriteIndex = 0;

		for (int index = 1; index < MiopiaPlayer.instance.currSpeedLevel; index++)
		{
			activeUpgradeSprites[spriteIndex].spriteName = "hero_fast01";
			activeUpgradeSprites[spriteIndex++].gameObject.SetActive(true);
		}

		for (int index = 1; index < MiopiaPlayer.instance.currAbsorbLevel; index++)
		{
			activeUpgradeSprites[spriteIndex].spriteName = "hero_absorb01";
			activeUpgradeSprites[spriteIndex++].gameObject.SetActive(true);
		}

		if (MiopiaPlayer.instance.hasBoost)
		{
			activeUpgradeSprites[spriteIndex].spriteName = "boost01";
			activeUpgradeSprites[spriteIndex++].gameObject.SetActive(true);
		}

		while (spriteIndex < activeUpgradeSprites.Length)
			activeUpgradeSprites[spriteIndex++].gameObject.SetActive(false);
	}
}
