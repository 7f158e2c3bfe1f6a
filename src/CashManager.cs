/*
 * Runs a cash-register puzzle: the amount in AllPrice is split into notes and coins, the player
 * drags each piece to the tray slot for its kind, and the stage completes when the dropped values
 * bring AllPrice to zero. Start builds the pieces through GenerateMoney and GenerateNewCoin,
 * Update moves the piece picked by OnDragMoney with the pointer, and DropMoney settles it. The
 * name given to each piece at creation is the key both OnDragMoney and DropMoney switch on, so the
 * three must agree on the exact strings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashManager : MonoBehaviour
{
	public int AllPrice;
	public Sprite[] AllMoneyPaperSprite;
	public Sprite[] AllMoneyCoinSprite;
	public Transform Table;
	public GameObject objMoney;
	public Transform[] Lotocs;
	public Animator cashAnimator;
	public Animator[] ClipsAnim;
	public GameObject TutorialObj;
	public AudioSource[] SoundEffect;
	Camera mainCam;
	GameObject selectedMoney;
	Vector2 startPosMoney;
	bool isOpenedCash;
	List<GameObject> AllGenerateMoney = new List<GameObject>();
	bool isTutorialGenerate;
	void Start()
    {
		// In tutorial mode the amount is forced to 10, which GenerateMoney turns into a single 10
		// piece, and isTutorialGenerate puts that piece at its parent's origin.
		if (GlobalData.isTutorial == 1)
		{
			AllPrice = 10;
			TutorialObj.SetActive(true);
			isTutorialGenerate = true;
		}
		else
		{
			TutorialObj.SetActive(false);
		}
		mainCam = Camera.main;
		GenerateMoney();
    }

    void Update()
    {
        if (selectedMoney != null)
		{
			if (Input.GetMouseButton(0))
			{
				// The pointer is converted to world space and z is pinned to 0; releasing the
				// piece is left to DropMoney.
				selectedMoney.transform.position = new Vector3(mainCam.ScreenToWorldPoint(Input.mousePosition).x, mainCam.ScreenToWorldPoint(Input.mousePosition).y, 0);
			}
		}
    }

	/// <summary>
	/// Splits AllPrice greedily into 10, 5, 2 and 1 pieces: 18 gives 10, 5, 2, 1 and 9 gives 5, 2,
	/// 2. Zero or a negative amount creates nothing. Working on a copy leaves AllPrice as the
	/// amount still to be paid.
	/// </summary>
	void GenerateMoney()
	{
		int currentPrice = AllPrice;
		while(currentPrice > 0)
		{
			if (currentPrice >= 10)
			{
				currentPrice -= 10;
				GenerateNewCoin(10);
				continue;
			}
			else if(currentPrice >= 5)
			{
				currentPrice -= 5;
				GenerateNewCoin(5);
				continue;
			}
			else if (currentPrice >= 2)
			{
				currentPrice -= 2;
				GenerateNewCoin(2);
				continue;
			}
			else if (currentPrice >= 1)
			{
				currentPrice -= 1;
				GenerateNewCoin(1);
				continue;
			}
		}
	}

	void GenerateNewCoin(int value)
	{
		GameObject _obj = Instantiate(objMoney, objMoney.transform.parent);
		// The name encodes the value, and 5 and 1 get a kind suffix below; DropMoney and
		// OnDragMoney match these exact strings.
		_obj.name = value + " coin";
		if (isTutorialGenerate)
		{
			_obj.transform.localPosition = new Vector2(0,0);
			isTutorialGenerate = false;
		}
		else
		{
			// Other pieces are scattered in world space, x in [-4, 4] and y in [2, 4].
			_obj.transform.position = new Vector2(Random.Range(-4f, 4f), Random.Range(2f, 4f));
		}
		Image _img = _obj.AddComponent<Image>();
		switch (value)
		{
			case 10:
				_img.sprite = AllMoneyPaperSprite[0];
				_img.SetNativeSize();
				_obj.transform.localScale = new Vector2(0.45f, 0.45f);
				break;
			case 5:
				// Values 5 and 1 become a coin or a paper note with even odds, and the suffix
				// chosen decides which tray slot accepts the piece.
				if (Random.Range(0,2) == 0)
				{
					_img.sprite = AllMoneyCoinSprite[0];
					_obj.transform.localScale = new Vector2(0.5f, 0.5f);
					_obj.name = _obj.name + " (coin)";
				}
				else
				{
					_img.sprite = AllMoneyPaperSprite[1];
					_obj.transform.localScale = new Vector2(0.45f, 0.45f);
					_obj.name = _obj.name + " (paper)";
				}
				_img.SetNativeSize();
				break;
			case 2:
				_img.sprite = AllMoneyCoinSprite[1];
				_img.SetNativeSize();
				_obj.transform.localScale = new Vector2(0.45f, 0.45f);
				break;
			case 1:
				if (Random.Range(0, 2) == 0)
				{
					_img.sprite = AllMoneyCoinSprite[2];
					_obj.transform.localScale = new Vector2(0.36f, 0.36f);
					_obj.name = _obj.name + " (coin)";
				}
				else
				{
					_img.sprite = AllMoneyPaperSprite[2];
					_obj.transform.localScale = new Vector2(0.45f, 0.45f);
					_obj.name = _obj.name + " (paper)";
				}
				_img.SetNativeSize();
				break;
			default:
				break;
		}
		// Random.rotation.z is a quaternion component in [-1, 1], so the tilt reaches about 50
		// degrees either way.
		_obj.transform.rotation = Quaternion.Euler(0f,0f, Random.rotation.z * 50);
		AllGenerateMoney.Add(_obj);
	}

	public void DropMoney()
	{
		// Each name maps to one Lotocs slot: 1 coin to 0, 2 to 1, 5 coin to 2, 1 paper to 3, 5
		// paper to 4, 10 to 5. A drop within 1.5 world units reparents the piece, turns off its
		// raycast so it can't be picked again, and subtracts its value; otherwise the piece goes
		// back to where the drag began.
		switch (selectedMoney.name)
		{
			case "10 coin":
				{
					if (Vector2.Distance(selectedMoney.transform.position, Lotocs[5].position) < 1.5f)
					{
						selectedMoney.transform.SetParent(Lotocs[5]);
						selectedMoney.GetComponent<Image>().raycastTarget = false;
						selectedMoney.transform.rotation = Quaternion.Euler(0f, 0f, Random.rotation.z * 10);
						selectedMoney.transform.localPosition = new Vector2(0f, Random.Range(-4, 4));
						AllPrice -= 10;
						// Paper drops also flash a clip: index 2 for 10, 1 for 5 paper and 0 for 1
						// paper.
						StartCoroutine(ClipsAnimManager(2));
					}
					else
					{
						selectedMoney.transform.position = startPosMoney;
					}
					SoundEffect[0].Play();
					break;
				}
			case "5 coin (coin)":
				{
					if (Vector2.Distance(selectedMoney.transform.position, Lotocs[2].position) < 1.5f)
					{
						selectedMoney.transform.SetParent(Lotocs[2]);
						selectedMoney.GetComponent<Image>().raycastTarget = false;
						selectedMoney.transform.localPosition = new Vector2(Random.Range(-6, 6), Random.Range(-6, 6));
						AllPrice -= 5;
					}
					else
					{
						selectedMoney.transform.position = startPosMoney;
					}
					SoundEffect[1].Play();
					break;
				}
			case "5 coin (paper)":
				{
					if (Vector2.Distance(selectedMoney.transform.position, Lotocs[4].position) < 1.5f)
					{
						selectedMoney.transform.SetParent(Lotocs[4]);
						selectedMoney.GetComponent<Image>().raycastTarget = false;
						selectedMoney.transform.rotation = Quaternion.Euler(0f, 0f, Random.rotation.z * 10);
						selectedMoney.transform.localPosition = new Vector2(0f, Random.Range(-4, 4));
						AllPrice -= 5;
						StartCoroutine(ClipsAnimManager(1));
					}
					else
					{
						selectedMoney.transform.position = startPosMoney;
					}
					SoundEffect[0].Play();
					break;
				}
			case "2 coin":
				{
					if (Vector2.Distance(selectedMoney.transform.position, Lotocs[1].position) < 1.5f)
					{
						selectedMoney.transform.SetParent(Lotocs[1]);
						selectedMoney.GetComponent<Image>().raycastTarget = false;
						selectedMoney.transform.localPosition = new Vector2(Random.Range(-10, 10), Random.Range(-6, 6));
						AllPrice -= 2;
					}
					else
					{
						selectedMoney.transform.position = startPosMoney;
					}
					SoundEffect[1].Play();
					break;
				}
			case "1 coin (coin)":
				{
					if (Vector2.Distance(selectedMoney.transform.position, Lotocs[0].position) < 1.5f)
					{
						selectedMoney.transform.SetParent(Lotocs[0]);
						selectedMoney.GetComponent<Image>().raycastTarget = false;
						selectedMoney.transform.localPosition = new Vector2(Random.Range(-6, 6), Random.Range(-6, 6));
						AllPrice -= 1;
					}
					else
					{
						selectedMoney.transform.position = startPosMoney;
					}
					SoundEffect[1].Play();
					break;
				}
			case "1 coin (paper)":
				{
					if (Vector2.Distance(selectedMoney.transform.position, Lotocs[3].position) < 1.5f)
					{
						selectedMoney.transform.SetParent(Lotocs[3]);
						selectedMoney.GetComponent<Image>().raycastTarget = false;
						selectedMoney.transform.rotation = Quaternion.Euler(0f, 0f, Random.rotation.z * 10);
						selectedMoney.transform.localPosition = new Vector2(0f, Random.Range(-4, 4));
						AllPrice -= 1;
						StartCoroutine(ClipsAnimManager(0));
					}
					else
					{
						selectedMoney.transform.position = startPosMoney;
					}
					SoundEffect[0].Play();
					break;
				}
			default:
				break;
		}
		selectedMoney = null;
		// Checked after every drop, hits and misses alike, so the stage ends on the drop that
		// brings the amount exactly to zero.
		if (AllPrice == 0)
		{
			FindObjectOfType<GameManager>().StageComplite();
			TutorialObj.SetActive(false);
		}
	}

	public void OnDragMoney(GameObject obj)
	{
		selectedMoney = obj;
		// Kept so a drop that misses its slot can put the piece back.
		startPosMoney = obj.transform.position;
		// Paper pieces play SoundEffect[0] and coins SoundEffect[1], the same split DropMoney
		// uses.
		switch (obj.name)
		{
			case "10 coin":
				{
					SoundEffect[0].Play();
					break;
				}
			case "5 coin (coin)":
				{
					SoundEffect[1].Play();
					break;
				}
			case "5 coin (paper)":
				{
					SoundEffect[0].Play();
					break;
				}
			case "2 coin":
				{
					SoundEffect[1].Play();
					break;
				}
			case "1 coin (coin)":
				{
					SoundEffect[1].Play();
					break;
				}
			case "1 coin (paper)":
				{
					SoundEffect[0].Play();
					break;
				}
			default:
				break;
		}
	}

	public void OpenCash()
	{
		// The flag lets the open animation and the tutorial's "Spawn 2" step play on the first
		// call only.
		if (!isOpenedCash)
		{
			cashAnimator.Play("Open");
			TutorialObj.GetComponent<Animator>().Play("Spawn 2");
			isOpenedCash = true;
		}
	}

	/// <summary>
	/// Opens the chosen clip, waits a quarter second and closes it again.
	/// </summary>
	IEnumerator ClipsAnimManager(int numerClips)
	{
		ClipsAnim[numerClips].Play("Open");
		yield return new WaitForSeconds(0.25f);
		ClipsAnim[numerClips].Play("Close");
	}
}
