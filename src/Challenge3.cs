/*
 * Runs a checkout challenge that repeats three steps for each fruit: the player names the fruit
 * with a button, drags a barcode onto it, then drags the fruit into the truck. Stage holds the
 * current step: -1 while waiting for the button, 0 while the barcode may be dragged and 1 while
 * the fruit may be dragged. Update reads Stage to decide which object follows the pointer. A
 * correct SelectFruit starts a price-flicker coroutine that ends by setting Stage to 0, the
 * barcode drop sets 1, and the truck drop spawns the next fruit, which resets it to -1. Fruits are
 * drawn without repeats from a pool of eight, and the stage completes after five.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Challenge3 : MonoBehaviour
{
	public Sprite[] AllSpriteFruit;

	public RuntimeAnimatorController AnimatorFruit;

	public GameObject CashRegister;

	public Sprite BarcodeSprite;

	public Image CharFaceImage;

	public Sprite[] FacesChar;

	public Transform Truck;

	public GameObject[] TruckFruit;

	public Text displayPrice;

	public GameManager gameManager;

	public GameObject TutorialObj;

	public GameObject WaitImage;

	[Space(10)]
	public AudioSource CodeBreakeSound;

	[Space(10)]
	public AudioSource ErrorSound;

	public AudioClip FruitJump;

	/// <summary>
	/// Fruit indices not yet used; each spawn removes one, and CreateNewFruit ends the stage when
	/// three remain.
	/// </summary>
	private List<int> allFruitNumber = new List<int>
	{
		0, 1, 2, 3, 4, 5, 6, 7
	};

	private Camera mainCam;

	private GameObject newFruit;

	private GameObject newBarcode;

	public int Stage;

	private int Score;

	private int waitNumber;

	/// <summary>
	/// Set by a correct selection so that further button presses are ignored until the next fruit
	/// resets it.
	/// </summary>
	private bool pressetButton;

	private bool isTutorial;

	private void Start()
	{
		mainCam = Camera.main;
		if (GlobalData.isTutorial == 1)
		{
			TutorialObj.SetActive(true);
			TutorialObj.GetComponent<Animator>().Play("Spawn 1");
			GreateNewTutorialFruit();
		}
		else
		{
			TutorialObj.SetActive(false);
			CreateNewFruit();
		}
	}

	private void Update()
	{
		if (Input.GetMouseButton(0))
		{
			if (newBarcode != null && Stage == 0)
			{
				newBarcode.transform.position = new Vector3(mainCam.ScreenToWorldPoint(Input.mousePosition).x, mainCam.ScreenToWorldPoint(Input.mousePosition).y, 0f);
			}
			if (newFruit != null && Stage == 1)
			{
				newFruit.transform.position = new Vector3(mainCam.ScreenToWorldPoint(Input.mousePosition).x, mainCam.ScreenToWorldPoint(Input.mousePosition).y, 0f);
			}
		}
		else
		{
			// Past this point the frame is the one on which the button was released.
			if (!Input.GetMouseButtonUp(0))
			{
				return;
			}
			// A barcode released within 0.75 units of the fruit is parented to it and moves with
			// it from then on; otherwise the cash register is shown again and the barcode
			// destroyed, leaving Stage at 0 so another barcode can be dragged.
			if (newBarcode != null && Stage == 0)
			{
				if (Vector2.Distance(newBarcode.transform.position, newFruit.transform.position) < 0.75f)
				{
					newBarcode.transform.SetParent(newFruit.transform);
					newBarcode.GetComponent<Image>().raycastTarget = false;
					newFruit.GetComponent<Animator>().enabled = false;
					Stage = 1;
					if (GlobalData.isTutorial == 1)
					{
						TutorialObj.GetComponent<Animator>().Play("Spawn 3");
					}
					CodeBreakeSound.Play();
				}
				else
				{
					CashRegister.SetActive(true);
					Destroy(newBarcode.gameObject);
				}
			}
			// Because Stage may have just become 1 above, this block also runs on the release that
			// attached the barcode; unless the fruit is already within 2 units of the truck, it is
			// put back at its spawn point.
			if (newFruit != null && Stage == 1)
			{
				if (Vector2.Distance(newFruit.transform.position, Truck.position) < 2f)
				{
					Destroy(newFruit.gameObject);
					// waitNumber still holds the delivered fruit's index here, because
					// CreateNewFruit overwrites it on the next line.
					TruckFruit[waitNumber].SetActive(true);
					CreateNewFruit();
					if (GlobalData.isTutorial == 1 && TutorialObj.activeSelf)
					{
						TutorialObj.SetActive(false);
					}
					CodeBreakeSound.Play();
				}
				else
				{
					newFruit.transform.position = new Vector2(4.47f, -1.78f);
				}
			}
		}
	}

	/// <summary>
	/// Same as CreateNewFruit, except that it always takes the first pool entry, so the tutorial
	/// starts with fruit 0.
	/// </summary>
	private void GreateNewTutorialFruit()
	{
		pressetButton = false;
		Stage = -1;
		int index = 0;
		int numberFruit = allFruitNumber[index];
		allFruitNumber.Remove(allFruitNumber[index]);
		GameObject fruit = new GameObject();
		fruit.name = "fruit";
		fruit.transform.SetParent(gameObject.transform);
		fruit.transform.position = new Vector2(4.47f, -1.78f);
		fruit.transform.localScale = new Vector2(0.4f, 0.4f);
		Image image = fruit.AddComponent<Image>();
		image.sprite = AllSpriteFruit[numberFruit];
		image.preserveAspect = true;
		image.SetNativeSize();
		AudioSource audioSource = fruit.AddComponent<AudioSource>();
		audioSource.clip = FruitJump;
		audioSource.playOnAwake = true;
		audioSource.loop = false;
		fruit.AddComponent<Animator>().runtimeAnimatorController = AnimatorFruit;
		waitNumber = numberFruit;
		newFruit = fruit;
		// As in CreateNewFruit, playOnAwake does not start a source added at runtime.
		newFruit.GetComponent<AudioSource>().Play();
	}

	private void CreateNewFruit()
	{
		// The pool starts with eight entries, so spawns happen at counts 8 down to 4, five fruits
		// in all; the call after the fifth delivery finds three entries and completes the stage.
		if (allFruitNumber.Count != 3)
		{
			pressetButton = false;
			Stage = -1;
			int index = Random.Range(0, allFruitNumber.Count);
			int numberFruit = allFruitNumber[index];
			allFruitNumber.Remove(allFruitNumber[index]);
			GameObject fruit = new GameObject();
			fruit.name = "fruit";
			fruit.transform.SetParent(gameObject.transform);
			fruit.transform.position = new Vector2(4.47f, -1.78f);
			fruit.transform.localScale = new Vector2(0.4f, 0.4f);
			Image image = fruit.AddComponent<Image>();
			image.sprite = AllSpriteFruit[numberFruit];
			image.preserveAspect = true;
			image.SetNativeSize();
			AudioSource audioSource = fruit.AddComponent<AudioSource>();
			audioSource.clip = FruitJump;
			audioSource.playOnAwake = true;
			audioSource.loop = false;
			fruit.AddComponent<Animator>().runtimeAnimatorController = AnimatorFruit;
			waitNumber = numberFruit;
			newFruit = fruit;
			newFruit.GetComponent<AudioSource>().Play();
		}
		else
		{
			gameManager.StageComplite();
		}
	}

	public void SelectFruit(int number)
	{
		if (!pressetButton)
		{
			// A wrong button plays the break animation and the angry face but does not set
			// pressetButton, so the player can try again.
			if (waitNumber == number)
			{
				if (GlobalData.isTutorial == 1)
				{
					TutorialObj.SetActive(false);
					StartCoroutine(PlayAnim2());
				}
				StartCoroutine(CorontineSelectFruit());
				StartCoroutine(ChangeFace("smile"));
				pressetButton = true;
			}
			else
			{
				print("breake");
				ErrorSound.Play();
				newFruit.GetComponent<Animator>().Play("Breake");
				StartCoroutine(ChangeFace("angry"));
			}
		}
	}

	private IEnumerator PlayAnim2()
	{
		WaitImage.SetActive(true);
		yield return new WaitForSeconds(3.5f);
		WaitImage.SetActive(false);
		TutorialObj.SetActive(true);
		TutorialObj.transform.SetAsLastSibling();
		if (GlobalData.isTutorial == 1)
		{
			TutorialObj.GetComponent<Animator>().Play("Spawn 2");
		}
	}

	private IEnumerator CorontineSelectFruit()
	{
		for (int i = 0; i < 10; i++)
		{
			// Each integer range excludes 100, so the whole and fractional parts run from 5 to 99,
			// giving text such as 42.07 $.
			displayPrice.text = Random.Range(5, 100).ToString("0") + "." + Random.Range(5, 100).ToString("00") + " $";
			yield return new WaitForSeconds(0.1f);
		}
		// Stage becomes 0 only after the one-second flicker, a half-second pause and the
		// register's spawn animation, about three seconds in all, so the barcode cannot be dragged
		// earlier.
		yield return new WaitForSeconds(0.5f);
		CashRegister.SetActive(true);
		CashRegister.GetComponent<Animator>().Play("Spawn");
		yield return new WaitForSeconds(1.5f);
		Stage = 0;
	}

	private IEnumerator ChangeFace(string _type)
	{
		// Shows face 1 for smile or face 2 for angry for half a second, then returns to face 0;
		// any other string changes nothing.
		if (_type != "smile")
		{
			if (_type == "angry")
			{
				CharFaceImage.sprite = FacesChar[2];
				yield return new WaitForSeconds(0.5f);
				CharFaceImage.sprite = FacesChar[0];
			}
		}
		else
		{
			CharFaceImage.sprite = FacesChar[1];
			yield return new WaitForSeconds(0.5f);
			CharFaceImage.sprite = FacesChar[0];
		}
	}

	public void DragBarcode()
	{
		// Only while Stage is 0: hides the register and creates a barcode image, which Update
		// moves with the pointer while the button is held.
		if (Stage == 0)
		{
			CashRegister.SetActive(false);
			GameObject barcode = new GameObject();
			barcode.name = "code";
			barcode.transform.SetParent(gameObject.transform);
			barcode.transform.localScale = new Vector2(0.4f, 0.4f);
			Image image = barcode.AddComponent<Image>();
			image.sprite = BarcodeSprite;
			image.preserveAspect = true;
			image.SetNativeSize();
			newBarcode = barcode;
		}
	}
}
