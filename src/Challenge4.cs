/*
 * Runs a scooping challenge in which a blade follows the held pointer, picks up a sweet within one
 * unit of a sweet target and drops it at the bank. bladeIsFull alternates between the TakeCandy
 * and DropCandy coroutines. Each coroutine flips it at its start, so Update does not start the
 * same one again on the next frame. numberCandy carries the picked sweet's index from pickup to
 * drop. Each drop fills the next CandyFromBack image, and the fourth completes the stage and stops
 * the blade from following the pointer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Challenge4 : MonoBehaviour
{
	public Transform Blade;

	public Image[] CandyFromBack;

	public Transform[] targetsCandy;

	public Transform targetsBank;

	public Sprite[] SpriteCandyFromBlade;

	public Sprite[] SpriteCandyFromBank;

	public Image HeadChar;

	public Sprite[] SpriteHeadChar;

	[Space(10)]
	public ParticleSystem starParticle;

	public GameObject TutorialObj;

	public AudioSource[] Sounds;

	private Camera mainCam;

	private GameManager gameManager;

	private bool bladeIsFull;

	private bool IsLevelComplite;

	private int numberCandy;

	private int numberCandyLevel;

	private void Start()
	{
		mainCam = Camera.main;
		gameManager = FindObjectOfType<GameManager>();
		if (GlobalData.isTutorial == 1)
		{
			TutorialObj.SetActive(true);
			TutorialObj.GetComponent<Animator>().Play("Spawn 1");
		}
		else
		{
			TutorialObj.SetActive(false);
		}
	}

	private void Update()
	{
		if (!Input.GetMouseButton(0))
		{
			return;
		}
		// Started only when it is not already playing, so holding the pointer does not restart
		// the clip every frame.
		if (!Sounds[0].isPlaying)
		{
			Sounds[0].Play();
		}
		Vector3 position = new Vector3(mainCam.ScreenToWorldPoint(Input.mousePosition).x, mainCam.ScreenToWorldPoint(Input.mousePosition).y, 0f);
		if (!IsLevelComplite)
		{
			Blade.position = position;
		}
		if (!bladeIsFull)
		{
			// Every target within range in one frame starts a pickup; numberCandy keeps the last
			// of them.
			for (int i = 0; i < targetsCandy.Length; i++)
			{
				if (Vector2.Distance(Blade.position, targetsCandy[i].position) < 1f)
				{
					StartCoroutine(TakeCandy(i));
					numberCandy = i;
				}
			}
		}
		else if (Vector2.Distance(Blade.position, targetsBank.position) < 1f)
		{
			StartCoroutine(DropCandy(numberCandy));
		}
	}

	private IEnumerator TakeCandy(int number)
	{
		bladeIsFull = true;
		Blade.GetComponent<Animator>().Play("take");
		Sounds[1].Play();
		yield return new WaitForSeconds(0.15f);
		// After a 0.15-second delay for the take animation, the blade's second child shows the
		// held sweet.
		GameObject bladeCandy = Blade.GetChild(1).gameObject;
		bladeCandy.SetActive(true);
		bladeCandy.GetComponent<Image>().sprite = SpriteCandyFromBlade[number];
		if (GlobalData.isTutorial == 1)
		{
			TutorialObj.GetComponent<Animator>().Play("Spawn 2");
		}
	}

	private IEnumerator DropCandy(int number)
	{
		bladeIsFull = false;
		Blade.GetComponent<Animator>().Play("drop");
		Sounds[2].Play();
		HeadChar.sprite = SpriteHeadChar[1];
		yield return new WaitForSeconds(0.85f);
		HeadChar.sprite = SpriteHeadChar[0];
		CandyFromBack[numberCandyLevel].gameObject.SetActive(true);
		CandyFromBack[numberCandyLevel].sprite = SpriteCandyFromBank[number];
		// A sweet taken while this drop waited stays shown in the full scoop.
		if (!bladeIsFull)
		{
			Blade.GetChild(1).gameObject.SetActive(false);
		}
		numberCandyLevel++;
		starParticle.Play();
		starParticle.GetComponent<AudioSource>().Play();
		// After the fourth drop and a further quarter second, the stage completes; IsLevelComplite
		// then keeps Update from moving the blade.
		if (numberCandyLevel == 4)
		{
			yield return new WaitForSeconds(0.25f);
			gameManager.StageComplite();
			IsLevelComplite = true;
		}
		if (GlobalData.isTutorial == 1)
		{
			TutorialObj.SetActive(false);
		}
	}
}
