/*
 * Moves the player from input each frame, eases its size toward desiredScale, and turns contacts
 * into nutrients, evolve screens, gate passes, growth or lost hearts, handing each on to
 * HUDManager or GameManager. SetupGame must run before play, since it sets the speed and absorb
 * levels, the costs and the hearts that the rest of the code reads.
 */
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

	int hearts;

	public void SetupGame()
	{
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		rigidbody2D.velocity = Vector3.zero;
		desiredScale = 1;

		currSpeedLevel = 1;
		currAbsorbLevel = 1;
		hasBoost = false;

		nutrientsCollected = 0;
		nextSpeedCost = 3;
		nextAbsorbCost = 3;
		nextBoostCost = 5;

		hearts = 3;
		HUDManager.instance.heartMeter.valueCurrent = hearts;
		UpdateHUD();
		ShowSize(0);
	}

	void Update()
	{
		// Gives 5 units per second per speed level, scaled by size and doubled by a held, owned
		// boost: level 2 at scale 1 with boost gives 20.
		float speed = 5 * currSpeedLevel * transform.localScale.x;

		if (hasBoost && Input.GetButton("Boost"))
			speed *= 2;

		rigidbody2D.velocity = speed * new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
		// Closes 2 × deltaTime of the gap each frame: at 0.1 s, scale 1 heading for 2 becomes 1.2.
		transform.localScale = Mathf.Lerp(transform.localScale.x, desiredScale, 2 * Time.deltaTime) * Vector3.one;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "nutrient")
		{
			nutrientsCollected++;
			Destroy(other.gameObject);
			HUDManager.instance.CollectNutrient();
		}
		else
		if (other.gameObject.tag == "evolver")
		{
			Destroy(other.gameObject);
			HUDManager.instance.ShowEvolve();
		}
		else
		if (other.gameObject.tag == "gate")
			GameManager.instance.NewGatePassed();
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		GameObject blob = collision.gameObject;

		if (blob.tag != "blob")
			return;

		if (blob.layer == LayerMask.NameToLayer("blob-smaller"))
		{
			// Growth scales with absorb level and the blob's world size: at absorb level 1, a 0.5
			// blob adds 0.1.
			desiredScale += 0.2f * currAbsorbLevel * blob.transform.lossyScale.x;
			Destroy(blob);
			GameManager.instance.UpdateBlobColliders();
			ShowSize(1);
		}
		else
		{
			HUDManager.instance.heartMeter.valueCurrent = --hearts;

			if (hearts == 0)
				HUDManager.instance.ShowGameOver();
		}
	}

	// Scale 1 is 1 mm in the first level, 6 times more past each gate.
	void ShowSize(float resizeDuration)
	{
		// levelCount 3 gives one gate, so desiredScale 0.25 reads 0.001 × 0.25 × 6 = 0.0015 m.
		int gatesPassed = GameManager.instance.levelCount > 2 ? GameManager.instance.levelCount - 2 : 0;
		HUDManager.instance.SetSizeLabel(0.001f * desiredScale * Mathf.Pow(6, gatesPassed));
		MiopiaCamera.instance.ResizeCamera(10 * desiredScale, resizeDuration);
	}

	public void BuySpeed()
	{
		currSpeedLevel++;
		nextSpeedCost = Pay(nextSpeedCost);
	}

	public void BuyAbsorb()
	{
		currAbsorbLevel++;
		nextAbsorbCost = Pay(nextAbsorbCost);
	}

	public void BuyBoost()
	{
		hasBoost = true;
		nextBoostCost = Pay(nextBoostCost);
	}

	/// <summary>
	/// Takes the cost and returns it doubled as the next price: a cost of 3 leaves the next cost at
	/// 6.
	/// </summary>
	int Pay(int cost)
	{
		nutrientsCollected -= cost;
		UpdateHUD();
		return 2 * cost;
	}

	void UpdateHUD()
	{
		HUDManager.instance.UpdateNutrientCount();
		HUDManager.instance.UpdateActiveUpgrades();
	}
}
