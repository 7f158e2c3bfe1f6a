/*
 * Runs a truck-loading stage: a quest image shows a wanted product, the player presses a product
 * button to spawn a draggable copy, and dropping the right one on the truck fills the next free
 * truck slot and draws a new quest. Update handles the drag and drop, walks the Player to its
 * standing spot with matching animation and footsteps, and ends the stage once enough products are
 * loaded. Tutorial mode swaps random quests for a fixed sequence of five and counts tutorialStage
 * instead of score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Challenge1 : MonoBehaviour
{
	Camera mainCam;
	public Transform Player;
	GameObject DragObject;
	public GameObject[] productFromTrack;
	public Transform targetObj;
	public Image QuestObj;
	[Space(10)]
	public Sprite[] AllSpriteProduct;
	public Image HeatChar;
	public Sprite[] CharEmoji;
	public GameManager gameManager;
	[Space(10)]
	public Animator TutorialObj;
	public AudioSource TruckSound, ErrorSound;
	Vector2 speed, oldpos;
	int waitNumber, questNumber, score;
	bool IsGameComplite;
	int tutorialStage;
	void Start()
    {
		mainCam = Camera.main;
		NewQuest();
		if (GlobalData.isTutorial == 1)
		{
			// Scrolling of the product list is turned off for the tutorial.
			GetComponent<ScrollRect>().enabled = false;
		}
	}

    void Update()
    {
		if (DragObject != null)
		{
			if (Input.GetMouseButtonDown(0))
			{
				// Pressing while holding the wanted product hides the tutorial hint; NewQuest
				// shows it again for the next step.
				if(GlobalData.isTutorial == 1 && waitNumber == questNumber)
				{
					TutorialObj.gameObject.SetActive(false);
				}
			}
			else if (Input.GetMouseButton(0))
			{
				DragObject.transform.position = new Vector3(mainCam.ScreenToWorldPoint(Input.mousePosition).x, mainCam.ScreenToWorldPoint(Input.mousePosition).y, 0);
			}
			else if (Input.GetMouseButtonUp(0))
			{
				// A drop within 1 world unit looks for the first truck slot whose sprite is still
				// empty. A matching product under the cap fills it and draws the next quest; a
				// wrong one only shows the bad face and leaves the slot empty. A miss or a full
				// truck plays the error sound, and the dragged copy is destroyed in every case.
				if(Vector2.Distance(DragObject.transform.position, targetObj.position) < 1f)
				{
					for (int i = 0; i < productFromTrack.Length; i++)
					{
						if (productFromTrack[i].GetComponent<Image>().sprite == null)
						{
							if (waitNumber == questNumber && score < 6)
							{
								if(GlobalData.isTutorial == 1)
								{
									tutorialStage++;
									// Advancing tutorialStage first makes NewQuest pick the next
									// scripted quest.
									NewQuest();
									productFromTrack[i].GetComponent<Image>().sprite = DragObject.GetComponent<Image>().sprite;
									productFromTrack[i].SetActive(true);
									productFromTrack[i].transform.localScale = new Vector2(0.15f, 0.15f);
									productFromTrack[i].GetComponent<Image>().SetNativeSize();
									StartCoroutine(ChangeEmoji("Smile"));
								}
								else
								{
									score++;
									NewQuest();
									productFromTrack[i].GetComponent<Image>().sprite = DragObject.GetComponent<Image>().sprite;
									productFromTrack[i].SetActive(true);
									productFromTrack[i].transform.localScale = new Vector2(0.15f, 0.15f);
									productFromTrack[i].GetComponent<Image>().SetNativeSize();
									StartCoroutine(ChangeEmoji("Smile"));
								}
								TruckSound.Play();
							}
							else
							{
								StartCoroutine(ChangeEmoji("Bad"));
							}
							Destroy(DragObject.gameObject);
							return;
						}
					}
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

		if (Player.position.x != -5.75f)
		{
			Player.position = Vector2.MoveTowards(Player.position, new Vector2(-5.75f, Player.position.y), Time.deltaTime * 5f);
		}
		// Speed comes from this frame's movement; its absolute x part is capped at 2, so walking
		// either way at 5 units/s gives 2, and standing still gives 0 and stops the footsteps.
		speed = ((Vector2)Player.position - oldpos) / Time.deltaTime;
		oldpos = Player.position;
		float _speed = speed.x;
		if (_speed < 0)
		{
			_speed = -_speed;
		}
		if (_speed > 2f)
		{
			_speed = 2f;
		}
		Player.GetComponent<Animator>().SetFloat("Walk", _speed);
		if (_speed > 0)
		{
			if (!Player.GetComponent<AudioSource>().isPlaying)
			{
				Player.GetComponent<AudioSource>().Play();
			}
		}
		else
		{
			if (Player.GetComponent<AudioSource>().isPlaying)
			{
				Player.GetComponent<AudioSource>().Stop();
			}
		}

		if (GlobalData.isTutorial == 1)
		{
			// IsGameComplite lets StageComplite run once although this check repeats each frame;
			// five tutorial steps or six scored products end the stage.
			if (tutorialStage >= 5 && !IsGameComplite)
			{
				gameManager.StageComplite();
				QuestObj.transform.parent.gameObject.SetActive(false);
				IsGameComplite = true;
			}
		}
		else
		{
			if (score >= 6 && !IsGameComplite)
			{
				gameManager.StageComplite();
				QuestObj.transform.parent.gameObject.SetActive(false);
				IsGameComplite = true;
			}
		}
	}

	/// <summary>
	/// Spawns product number at the pointer as a child of this object and stores number in
	/// waitNumber, which the drop compares with questNumber.
	/// </summary>
	public void PressProduct(int number)
	{
		GameObject _obj = new GameObject();
		_obj.name = "dragObj";
		_obj.transform.SetParent(gameObject.transform);
		_obj.transform.localScale = new Vector2(0.5f, 0.5f);
		_obj.transform.position = new Vector3(mainCam.ScreenToWorldPoint(Input.mousePosition).x, mainCam.ScreenToWorldPoint(Input.mousePosition).y, 0);
		Image _img = _obj.AddComponent<Image>();
		_img.sprite = AllSpriteProduct[number];
		_img.preserveAspect = true;
		DragObject = _obj;
		waitNumber = number;
	}

	void NewQuest()
	{
		if(GlobalData.isTutorial == 1)
		{
			TutorialObj.gameObject.SetActive(true);
			// Tutorial steps ask for fixed indices 1, 7, 2, 3, then 11. After the fifth, stage 5
			// falls to the default branch, leaving the quest unchanged while Update ends the
			// stage.
			switch (tutorialStage)
			{
				case 0:
					{
						TutorialObj.Play("Anim 1");
						questNumber = 1;
						QuestObj.sprite = AllSpriteProduct[questNumber];
						break;
					}
				case 1:
					{
						TutorialObj.Play("Anim 2");
						questNumber = 7;
						QuestObj.sprite = AllSpriteProduct[questNumber];
						break;
					}
				case 2:
					{
						TutorialObj.Play("Anim 3");
						questNumber = 2;
						QuestObj.sprite = AllSpriteProduct[questNumber];
						break;
					}
				case 3:
					{
						TutorialObj.Play("Anim 4");
						questNumber = 3;
						QuestObj.sprite = AllSpriteProduct[questNumber];
						break;
					}
				case 4:
					{
						TutorialObj.Play("Anim 5");
						questNumber = 11;
						QuestObj.sprite = AllSpriteProduct[questNumber];
						break;
					}
				default:
					break;
			}
		}
		else
		{
			// The int Random.Range excludes its maximum, so Length lets every sprite in
			// AllSpriteProduct, the last one too, be picked as a quest.
			questNumber = Random.Range(0, AllSpriteProduct.Length);
			QuestObj.sprite = AllSpriteProduct[questNumber];
		}
	}

	/// <summary>
	/// Shows the happy or sad face for one second, then neutral index 0; an overlapping call resets
	/// the face when its own second ends.
	/// </summary>
	IEnumerator ChangeEmoji(string _type)
    {
		switch (_type)
		{
			case "Smile":
				{
					HeatChar.sprite = CharEmoji[1];
					yield return new WaitForSeconds(1f);
					HeatChar.sprite = CharEmoji[0];
					break;
				}
			case "Bad":
				{
					HeatChar.sprite = CharEmoji[2];
					yield return new WaitForSeconds(1f);
					HeatChar.sprite = CharEmoji[0];
					break;
				}
			default:
				break;
		}
    }
}
