/*
 * Runs a drag-and-drop matching challenge in which a quest card names two products and the player
 * drags shelf products into a truck until both named products are loaded. PressProduct spawns a
 * copy of a shelf product. Update moves the copy with the pointer and, on release, either places
 * it in a free truck slot or destroys it. The second placement runs CheckQuest, which either
 * completes the stage through the game manager or breaks both products. Update then slides the
 * broken copies back to their shelf positions before the truck accepts drops again. waitnumberAll
 * holds the shelf indices in the two truck slots, with -1 meaning empty, and every step reads or
 * writes it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Challenge2 : MonoBehaviour
{
	public Image QuestImage;

	public Sprite[] QuestSprite;

	[Space(10)]
	public Transform[] AllProduct;

	public Sprite[] AllSpriteProduct;

	public GameObject[] productFromTrack;

	public Transform targetObj;

	public Image[] QuestCompliteImage;

	public GameObject TipObj;

	public RuntimeAnimatorController AnimatorBreakeObj;

	public GameManager gameManager;

	public Animator TutorialAnim;

	public UnityEngine.EventSystems.EventTrigger[] AllButtons;

	public AudioSource SoundTrack;

	public AudioSource ErrorSound;

	private Camera mainCam;

	private GameObject DragObject;

	/// <summary>
	/// Broken copies returning to the shelf, one per truck slot; while either is non-null, Update
	/// refuses new drops.
	/// </summary>
	private GameObject[] DropObjectAll = new GameObject[2];

	private int waitnumber;

	private int numberQuest;

	/// <summary>
	/// The two shelf indices the current quest asks for, set in Start.
	/// </summary>
	private int[] questNumber = new int[2];

	private int[] waitnumberAll = new int[2] { -1, -1 };

	private int score;

	/// <summary>
	/// Counts failed pair checks; from two failures on, Tip shows a hint.
	/// </summary>
	private int CountError;

	private void Start()
	{
		// In the tutorial every button starts disabled; CloseQuestCorontine re-enables button 2,
		// and a matching first drop re-enables button 9.
		if (GlobalData.isTutorial == 1)
		{
			for (int i = 0; i < AllButtons.Length; i++)
			{
				AllButtons[i].enabled = false;
			}
		}
		mainCam = Camera.main;
		if (GlobalData.isTutorial == 1)
		{
			numberQuest = 0;
		}
		else
		{
			numberQuest = Random.Range(0, QuestSprite.Length);
		}
		QuestImage.sprite = QuestSprite[numberQuest];
		// Maps the quest shown to its two required shelf indices, e.g. quest 2 needs products 8
		// and 1; an index outside 0 to 3 leaves both entries at 0.
		switch (numberQuest)
		{
		case 0:
			questNumber[0] = 2;
			questNumber[1] = 9;
			break;
		case 1:
			questNumber[0] = 6;
			questNumber[1] = 0;
			break;
		case 2:
			questNumber[0] = 8;
			questNumber[1] = 1;
			break;
		case 3:
			questNumber[0] = 3;
			questNumber[1] = 7;
			break;
		}
	}

	private void Update()
	{
		if (DragObject != null)
		{
			if (Input.GetMouseButton(0))
			{
				DragObject.transform.position = new Vector3(mainCam.ScreenToWorldPoint(Input.mousePosition).x, mainCam.ScreenToWorldPoint(Input.mousePosition).y, 0f);
			}
			else if (Input.GetMouseButtonUp(0))
			{
				// A drop within 1 world unit of the truck fills the first inactive
				// productFromTrack slot once the broken products of a wrong pair are back on their
				// shelves, which frees their slots; anything else is rejected and the dragged copy
				// destroyed.
				if (Vector2.Distance(DragObject.transform.position, targetObj.position) < 1f && DropObjectAll[0] == null && DropObjectAll[1] == null)
				{
					for (int i = 0; i < productFromTrack.Length; i++)
					{
						if (!productFromTrack[i].activeSelf)
						{
							AllProduct[waitnumber].gameObject.SetActive(false);
							productFromTrack[i].GetComponent<Image>().sprite = DragObject.GetComponent<Image>().sprite;
							productFromTrack[i].SetActive(true);
							productFromTrack[i].transform.localScale = new Vector2(0.25f, 0.25f);
							productFromTrack[i].GetComponent<Image>().SetNativeSize();
							// The first drop records its shelf index in waitnumberAll[0] and the
							// second in waitnumberAll[1]; only the second runs CheckQuest, so a
							// pair is judged as soon as both truck slots are filled.
							if (waitnumberAll[0] == -1)
							{
								waitnumberAll[0] = waitnumber;
							}
							else if (waitnumberAll[0] != -1 && waitnumberAll[1] == -1)
							{
								waitnumberAll[1] = waitnumber;
								CheckQuest();
							}
							// Compares each remembered product with the quest entry whose index
							// matches the slot just filled: for quest 0 (2, 9), dropping product 2
							// first fills slot 0, and 2 equals questNumber[0], so that quest image
							// gets its check mark.
							if (waitnumberAll[0] == questNumber[i])
							{
								QuestCompliteImage[i].sprite = AllSpriteProduct[waitnumberAll[0]];
								QuestCompliteImage[i].transform.GetChild(0).gameObject.SetActive(true);
								TutorialAnim.Play("Anim 2");
								AllButtons[9].enabled = true;
							}
							if (waitnumberAll[1] == questNumber[i])
							{
								QuestCompliteImage[i].sprite = AllSpriteProduct[waitnumberAll[1]];
								QuestCompliteImage[i].transform.GetChild(0).gameObject.SetActive(true);
							}
							Destroy(DragObject.gameObject);
							SoundTrack.Play();
							return;
						}
					}
					// Reached only when every truck slot is already active.
					ErrorSound.Play();
					Destroy(DragObject.gameObject);
				}
				else
				{
					ErrorSound.Play();
					Destroy(DragObject.gameObject);
				}
			}
		}
		// Each broken copy eases toward its shelf product by three times the frame time per frame;
		// within 0.5 units it is destroyed, the shelf product reappears and the slot's index
		// returns to -1, which lets the next drop begin a new pair.
		for (int j = 0; j < DropObjectAll.Length; j++)
		{
			if (DropObjectAll[j] != null)
			{
				DropObjectAll[j].transform.position = Vector2.Lerp(DropObjectAll[j].transform.position, AllProduct[waitnumberAll[j]].transform.position, Time.deltaTime * 3f);
				if (Vector2.Distance(DropObjectAll[j].transform.position, AllProduct[waitnumberAll[j]].transform.position) < 0.5f)
				{
					Destroy(DropObjectAll[j].gameObject);
					AllProduct[waitnumberAll[j]].gameObject.SetActive(true);
					waitnumberAll[j] = -1;
				}
			}
		}
	}

	public void CloseQuest()
	{
		StartCoroutine(CloseQuestCorontine());
	}

	/// <summary>
	/// Plays the quest card's closing animation and waits half a second before enabling button 2
	/// and, in the tutorial, the tutorial animation.
	/// </summary>
	private IEnumerator CloseQuestCorontine()
	{
		QuestImage.transform.parent.GetComponent<Animator>().Play("Close");
		yield return new WaitForSeconds(0.5f);
		if (GlobalData.isTutorial == 1)
		{
			TutorialAnim.gameObject.SetActive(true);
		}
		AllButtons[2].enabled = true;
	}

	/// <summary>
	/// Called with a shelf index; creates a half-scale image copy at the pointer and stores the
	/// index in waitnumber, so the release in Update knows which shelf product to hide.
	/// </summary>
	public void PressProduct(int number)
	{
		GameObject dragObj = new GameObject();
		dragObj.name = "dragObj";
		dragObj.transform.SetParent(gameObject.transform);
		dragObj.transform.localScale = new Vector2(0.5f, 0.5f);
		dragObj.transform.position = new Vector3(mainCam.ScreenToWorldPoint(Input.mousePosition).x, mainCam.ScreenToWorldPoint(Input.mousePosition).y, 0f);
		Image image = dragObj.AddComponent<Image>();
		image.sprite = AllSpriteProduct[number];
		image.preserveAspect = true;
		waitnumber = number;
		DragObject = dragObj;
	}

	private void CheckQuest()
	{
		// Counts how many of the two placed products appear anywhere in the quest, so order does
		// not matter: for quest 1 (6, 0), placing 0 then 6 scores 2 and completes the stage.
		for (int i = 0; i < questNumber.Length; i++)
		{
			if (waitnumberAll[0] == questNumber[i])
			{
				score++;
			}
			if (waitnumberAll[1] == questNumber[i])
			{
				score++;
			}
		}
		if (score == 2)
		{
			gameManager.StageComplite();
			TutorialAnim.gameObject.SetActive(false);
			return;
		}
		// On a miss the score is reset, so the next pair is counted from zero.
		CountError++;
		print("breake");
		score = 0;
		BreakeProduct();
		Tip();
	}

	/// <summary>
	/// Hides both truck slots and spawns a broken copy at each one with the break animator; storing
	/// the copies in DropObjectAll starts their return in Update.
	/// </summary>
	private void BreakeProduct()
	{
		for (int i = 0; i < waitnumberAll.Length; i++)
		{
			productFromTrack[i].SetActive(false);
			GameObject brokenProduct = new GameObject();
			brokenProduct.name = "dragObj " + i;
			brokenProduct.transform.SetParent(gameObject.transform);
			brokenProduct.transform.localScale = new Vector2(0.5f, 0.5f);
			brokenProduct.transform.position = productFromTrack[i].transform.position;
			brokenProduct.AddComponent<Animator>().runtimeAnimatorController = AnimatorBreakeObj;
			Image image = brokenProduct.AddComponent<Image>();
			image.sprite = AllSpriteProduct[waitnumberAll[i]];
			image.preserveAspect = true;
			DropObjectAll[i] = brokenProduct;
		}
	}

	private void Tip()
	{
		if (CountError >= 2)
		{
			TipObj.SetActive(true);
			// Shows the first quest product unless its check mark is already active, in which case
			// it shows the second.
			TipObj.transform.GetChild(0).GetComponent<Image>().sprite = ((!QuestCompliteImage[0].transform.GetChild(0).gameObject.activeSelf) ? AllSpriteProduct[questNumber[0]] : AllSpriteProduct[questNumber[1]]);
		}
	}
}
