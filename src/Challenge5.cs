/*
 * Runs a sorting challenge in which each trash slot gets a random sprite and the player drags
 * every piece into the bin its sprite index belongs to. DragTrash hides the picked slot, spawns a
 * copy and chooses the correct bin. Update moves the copy with the pointer and judges the release.
 * A drop within 3 units of the correct bin scores a point, and the sixth point completes the
 * stage; any other drop returns the piece to its slot. In the tutorial the first three slots hold
 * one piece for each bin, and the tutorial animation advances with the first three points.
 */
using UnityEngine;
using UnityEngine.UI;

public class Challenge5 : MonoBehaviour
{
	public Transform[] AllTrashBox;

	public Image[] AllTrashImage;

	public Sprite[] AllSpriteTrash;

	public GameManager gameManager;

	public GameObject TutorialObj;

	public AudioSource TrashSound;

	public AudioSource ErrorSound;

	private GameObject targetTrash;

	public Transform targetTrashBox;

	private Camera cameraMain;

	private int SelectedNumberTrash;

	private int numberSelected;

	private int score;

	/// <summary>
	/// Sprite index per slot, read by DragTrash to choose the bin; sized for six slots.
	/// </summary>
	private int[] numberSpriteTrash = new int[6];

	private void Start()
	{
		cameraMain = Camera.main;
		for (int i = 0; i < AllTrashImage.Length; i++)
		{
			int numberSprite = 0;
			if (GlobalData.isTutorial == 1)
			{
				TutorialObj.SetActive(true);
				TutorialObj.GetComponent<Animator>().Play("Spawn 1");
				// Sprites 0, 2 and 5 fall in the three bin groups of DragTrash, so the tutorial's
				// first three slots cover one bin each.
				if (i <= 2)
				{
					switch (i)
					{
					case 0:
						numberSprite = 0;
						break;
					case 1:
						numberSprite = 2;
						break;
					case 2:
						numberSprite = 5;
						break;
					}
				}
				else
				{
					numberSprite = Random.Range(0, AllSpriteTrash.Length);
				}
				numberSpriteTrash[i] = numberSprite;
				AllTrashImage[i].sprite = AllSpriteTrash[numberSprite];
				AllTrashImage[i].SetNativeSize();
				continue;
			}
			TutorialObj.SetActive(false);
			numberSprite = Random.Range(0, AllSpriteTrash.Length);
			numberSpriteTrash[i] = numberSprite;
			AllTrashImage[i].sprite = AllSpriteTrash[numberSprite];
			AllTrashImage[i].SetNativeSize();
		}
	}

	private void Update()
	{
		// Destroy takes effect at the end of the frame, after which this check is true, so Update
		// idles until DragTrash creates the next piece.
		if (targetTrash == null)
		{
			return;
		}
		if (Input.GetMouseButton(0))
		{
			targetTrash.transform.position = new Vector3(cameraMain.ScreenToWorldPoint(Input.mousePosition).x, cameraMain.ScreenToWorldPoint(Input.mousePosition).y, 0f);
		}
		else
		{
			if (!Input.GetMouseButtonUp(0))
			{
				return;
			}
			if (Vector2.Distance(targetTrash.transform.position, targetTrashBox.position) < 3f)
			{
				Destroy(targetTrash.gameObject);
				score++;
				targetTrashBox.GetComponent<Animator>().Play("Correct");
				TrashSound.Play();
				// Scores 1 and 2 step the tutorial animation, and score 3 hides it.
				switch (score)
				{
				case 1:
					TutorialObj.GetComponent<Animator>().Play("Spawn 2");
					break;
				case 2:
					TutorialObj.GetComponent<Animator>().Play("Spawn 3");
					break;
				case 3:
					TutorialObj.SetActive(false);
					break;
				}
				if (score == 6)
				{
					gameManager.StageComplite();
				}
			}
			else
			{
				Destroy(targetTrash.gameObject);
				AllTrashImage[numberSelected].gameObject.SetActive(true);
				for (int i = 0; i < AllTrashBox.Length; i++)
				{
					// targetTrash's position is still readable here because Destroy is deferred to
					// the end of the frame; every bin within 3 units plays its fail animation.
					if (Vector2.Distance(targetTrash.transform.position, AllTrashBox[i].position) < 3f)
					{
						AllTrashBox[i].GetComponent<Animator>().Play("fail");
						ErrorSound.Play();
					}
				}
			}
		}
	}

	public void DragTrash(int number)
	{
		AllTrashImage[number].gameObject.SetActive(false);
		GameObject trash = new GameObject();
		trash.name = "trash";
		trash.transform.SetParent(transform);
		trash.transform.localScale = new Vector2(0.5f, 0.5f);
		Image image = trash.AddComponent<Image>();
		image.sprite = AllTrashImage[number].sprite;
		image.SetNativeSize();
		targetTrash = trash;
		numberSelected = number;
		SelectedNumberTrash = numberSpriteTrash[number];
		// Sprite indices 0 and 1 go to bin 0, indices 2 to 4 go to bin 1, and every other index
		// goes to bin 2; e.g. sprite 3 must reach AllTrashBox[1].
		if (SelectedNumberTrash == 0 || SelectedNumberTrash == 1)
		{
			targetTrashBox = AllTrashBox[0];
		}
		else if (SelectedNumberTrash == 2 || SelectedNumberTrash == 3 || SelectedNumberTrash == 4)
		{
			targetTrashBox = AllTrashBox[1];
		}
		else
		{
			targetTrashBox = AllTrashBox[2];
		}
	}
}
