/*
 * Shows the player's rank badge with its stars and animates the change after a match. AddRank
 * draws the pre-match state, applies a win or loss through PlayFabStats, reads rank and stars
 * again, and starts one coroutine for a star or for the badge. ShowRank only draws the current
 * state. Each coroutine waits for playStarAnim to become true and then three more seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankBadge : MonoBehaviour {
	public GameObject newRankEffect;
	public GameObject disappearEffect;
	public GameObject appearEffect;
	public Image badge;
	public RankImageData r25_21;
	public RankImageData r20_16;
	public RankImageData r15_11;
	public RankImageData r10_6;
	public RankImageData r5_1;
	/// <summary>
	/// Built by SetImageArray in band order; it must be filled before EnableImages or DisableImages
	/// run, which is why both public entry points call SetImageArray first.
	/// </summary>
	RankImageData[] allImages;

	internal bool playStarAnim;
	int lastStarI;
	int selectImageArray;

	void SetImageArray () {
		allImages = new RankImageData[5] { r25_21, r20_16, r15_11, r10_6, r5_1 };
	}
	public void AddRank (bool win) {
		SetImageArray ();

		// Rank and stars are read here and again after the stat update so the two pairs can be
		// compared below.
		var rank = GlobalController.instance.achievements.GetRank ();
		var stars = GlobalController.instance.achievements.GetRankStars ();

		badge.sprite = GlobalController.instance.achievements.GetRankSprite (rank);
		SetStars (rank, stars);

		if (win)
			PlayFabStats.instance.AddRank (1);
		else
			PlayFabStats.instance.AddRank (-1);

		var newRank = GlobalController.instance.achievements.GetRank ();
		var newStars = GlobalController.instance.achievements.GetRankStars ();

		if (rank == newRank) {
			if (win) {
				// With zero stars, EnableImages has left lastStarI at 0, so the first star of the
				// group is the one animated.
				if (stars == 0) {
					StartCoroutine (AppearStar (allImages[selectImageArray].images[lastStarI]));
				} else if (stars > 0) {
					// Clamps the index so lastStarI + 1 is the last image; with five images and
					// lastStarI 4 it becomes 3, and star 4 is animated.
					if (lastStarI + 1 >= allImages[selectImageArray].images.Length)
						lastStarI = allImages[selectImageArray].images.Length - 2;

					StartCoroutine (AppearStar (allImages[selectImageArray].images[lastStarI + 1]));
				}
			} else {
				StartCoroutine (DisAppearStar (allImages[selectImageArray].images[lastStarI]));
			}
		} else {
			// A larger rank number takes the non-up path, which redraws stars for the new rank; a
			// smaller number counts as gaining a rank level for the daily quest and clears all
			// stars.
			if (newRank > rank) {
				StartCoroutine (ChangeRank (false, newRank, newStars));
			} else {
				DailyQuestData.Instance?.AddStatistic(DailyStatName.getRankLevel, 1);
				StartCoroutine (ChangeRank(true, newRank, newStars));
			}
		}
	}

	public void ShowRank () {
		SetImageArray ();

		var rank = GlobalController.instance.achievements.GetRank ();
		var stars = GlobalController.instance.achievements.GetRankStars ();

		badge.sprite = GlobalController.instance.achievements.GetRankSprite (rank);
		SetStars (rank, stars);
	}

	void EnableImages (RankImageData images, int stars) {
		for (int i = 0; i < allImages.Length; i++) {
			if (allImages[i].images[0] == images.images[0]) {
				selectImageArray = i;
				allImages[i].holder.SetActive (true);
			} else {
				allImages[i].holder.SetActive (false);
			}
		}

		// Turns on the first stars images and records the last one lit; for stars 3, images 0 to 2
		// show and lastStarI is 2, while stars 0 leaves lastStarI at 0.
		lastStarI = 0;
		for (int i = 0; i < images.images.Length; i++) {
			if (i < stars) {
				images.images[i].enabled = true;
				if (i == stars - 1) lastStarI = i;
			} else {
				images.images[i].enabled = false;
			}
		}
	}

	void DisableImages () {
		for (int j = 0; j < allImages.Length; j++) {
			for (int i = 0; i < allImages[j].images.Length; i++) {
				allImages[j].images[i].enabled = false;
			}
		}
	}

	void SetStars (int rank, int stars) {
		if (rank >= 21 && rank <= 25) {
			EnableImages (r25_21, stars);
		} else if (rank >= 16 && rank <= 30) {
			EnableImages (r20_16, stars);
		} else if (rank >= 11 && rank <= 15) {
			EnableImages (r15_11, stars);
		} else if (rank >= 6 && rank <= 10) {
			EnableImages (r10_6, stars);
		} else if (rank >= 1 && rank <= 5) {
			EnableImages (r5_1, stars);
		}
	}

	IEnumerator AppearStar (Image star) {
		star.enabled = false;
		yield return new WaitUntil (() => playStarAnim == true);
		yield return new WaitForSeconds (3f);
		var effect = Instantiate (appearEffect);
		effect.transform.SetParent (star.transform, false);
	}

	IEnumerator DisAppearStar (Image star) {
		yield return new WaitUntil (() => playStarAnim == true);
		yield return new WaitForSeconds (3f);
		star.enabled = false;
		var effect = Instantiate (disappearEffect);
		effect.transform.SetParent (star.transform, false);
	}

	IEnumerator ChangeRank (bool up, int newRank, int newStars) {
		yield return new WaitUntil (() => playStarAnim == true);
		yield return new WaitForSeconds (3f);
		newRankEffect.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		badge.sprite = GlobalController.instance.achievements.GetRankSprite (newRank);
		if (up) {
			DisableImages ();
		} else {
			SetStars (newRank, newStars);
		}
	}
}
