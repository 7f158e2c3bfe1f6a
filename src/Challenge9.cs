/*
 * Runs a conveyor mini-game: NewProduct fills the SelectedPoductImage slots with distinct random
 * sprites, and the player drags LazerObj through DragLazer over the current product. Once the ray
 * has spent half a second of frames within range of that product, CheckProduct hides it, spawns a
 * dragged copy, adds a random price and advances stepConveyor. Each advance sets IsReadyMove, so
 * TranformProduct slides ProductPack right to the next fixed stop. Products are taken from the
 * last slot backwards, and after the fifth the total goes to CashManager and
 * GameManager.StageComplite is called. Update also swaps the tutorial hints depending on whether
 * the laser is being dragged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Challenge9 : MonoBehaviour
{
    /// <summary>
    /// Pool that NewProduct draws from; it needs at least as many sprites as there are slots, or
    /// the distinct-draw loop can never find an unused index.
    /// </summary>
    public Sprite[] AllProduct;
    /// <summary>
    /// Index 0 is the resting laser sprite and index 1 is the one shown while dragging.
    /// </summary>
    public Sprite[] LazerSprites;
    /// <summary>
    /// Slots are consumed from the last index backwards, so slot Length-1-stepConveyor is the
    /// current target; at least five slots are needed for the five checks.
    /// </summary>
    public Image[] SelectedPoductImage;
    public GameObject ProductPack;

    [Space(10)]
    public RuntimeAnimatorController animatorDragFruit;
    /// <summary>
    /// Parent for the animated copies that CheckProduct spawns.
    /// </summary>
    public Transform dragFruitPack;

    [Space(10)]
    public GameObject LazerObj;
    /// <summary>
    /// The distance test is measured from a point 1 unit left of this transform, and its Animator
    /// receives the "wait" bool.
    /// </summary>
    public Transform RayTransform;

    [Space(10)]
    public Image SmileImage;
    /// <summary>
    /// Index 0 is shown for 0.1 s on each check, then index 1.
    /// </summary>
    public Sprite[] SmileSprites;

    public Text PriceText;

    [Space(10)]
    public CashManager cashManager;

    public GameManager gameManager;
    public AudioSource[] SoundEffect;

    Camera cameraMain;

    GameObject targetFruit;
    /// <summary>
    /// Sprite indices already placed in slots, so that later slots avoid them.
    /// </summary>
    private List<int> usingNumberSprite = new List<int>();

    /// <summary>
    /// Count of products checked so far, from 0 to 5; it picks both the conveyor stop and the
    /// target slot.
    /// </summary>
    int stepConveyor;
    /// <summary>
    /// Starts true so the pack slides to its first stop on the first frames.
    /// </summary>
    bool IsReadyMove = true;

    /// <summary>
    /// Remaining seconds the ray must stay in range before a check; it is reset only after a check,
    /// not on leaving range.
    /// </summary>
    private float timerCheckFruit = 0.5f;

    int price;

    bool IsDragLazer;
    /// <summary>
    /// Stays true after release until the laser has eased back to its resting point.
    /// </summary>
    bool IsReadyMoveLazerObj;

    /// <summary>
    /// Cleared by each check and set again only when the ray leaves range, so one continuous hover
    /// cannot check twice.
    /// </summary>
    bool IsCheckObj = true;

    public GameObject TutorialObj;

    /// <summary>
    /// The tutorial overlay is shown only while GlobalData.isTutorial is 1; the products are
    /// generated once here.
    /// </summary>
    void Start()
    {
        if (GlobalData.isTutorial == 1)
        {
            TutorialObj.SetActive(true);
        }
        else
        {
            TutorialObj.SetActive(false);
        }
        cameraMain = Camera.main;
        NewProduct();
    }

    // Update is called once per frame
    void Update()
    {
        TranformProduct();
        LazerMoveManager();
        // Format "00" pads to two digits: a price of 7 shows "07$" and 123 shows "123$".
        PriceText.text = price.ToString("00") + "$";

        // Child 0 is the hint shown while not dragging and child 1 the hint while dragging;
        // testing child 0's state makes each animation start only on a switch, not every frame.
        if (TutorialObj.activeInHierarchy)
        {
            if (IsDragLazer)
            {
                if (TutorialObj.transform.GetChild(0).gameObject.activeInHierarchy)
                {
                    TutorialObj.GetComponent<Animator>().Play("Spawn 2");
                    TutorialObj.transform.GetChild(0).gameObject.SetActive(false);
                    TutorialObj.transform.GetChild(1).gameObject.SetActive(true);
                }
            }
            else
            {
                if (!TutorialObj.transform.GetChild(0).gameObject.activeInHierarchy)
                {
                    TutorialObj.GetComponent<Animator>().Play("Spawn 1");
                    TutorialObj.transform.GetChild(0).gameObject.SetActive(true);
                    TutorialObj.transform.GetChild(1).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Each step moves the pack right at 8 units per second until its x reaches that step's stop,
    /// then snaps to the exact stop, shakes every slot and clears IsReadyMove. The stops for steps
    /// 0 to 4 are -5, -2.8, -0.6, 1.6 and 3.8, each 2.2 apart. Step 5 falls to default, so the pack
    /// stays put after the last product.
    /// </summary>
    void TranformProduct()
    {
        if (IsReadyMove)
        {
            switch (stepConveyor)
            {
                case 0:
                    if (ProductPack.transform.position.x < -5)
                    {
                        ProductPack.transform.Translate(Vector3.right * Time.deltaTime * 8f);
                    }
                    else
                    {
                        for (int i = 0; i < SelectedPoductImage.Length; i++)
                        {
                            SelectedPoductImage[i].GetComponent<Animator>().Play("Shake");
                        }
                        // The snap corrects overshoot: at x -2.84 on step 1 with deltaTime 0.02,
                        // one move reaches -2.68, and the next frame sets it back to -2.8.
                        ProductPack.transform.position = new Vector2(-5f, ProductPack.transform.position.y);
                        IsReadyMove = false;
                    }
                    break;
                case 1:
                    if (ProductPack.transform.position.x < -2.8)
                    {
                        ProductPack.transform.Translate(Vector3.right * Time.deltaTime * 8f);
                    }
                    else
                    {
                        for (int i = 0; i < SelectedPoductImage.Length; i++)
                        {
                            SelectedPoductImage[i].GetComponent<Animator>().Play("Shake");
                        }
                        ProductPack.transform.position = new Vector2(-2.8f, ProductPack.transform.position.y);
                        IsReadyMove = false;
                    }
                    break;

                case 2:
                    if (ProductPack.transform.position.x < -0.6)
                    {
                        ProductPack.transform.Translate(Vector3.right * Time.deltaTime * 8f);
                    }
                    else
                    {
                        for (int i = 0; i < SelectedPoductImage.Length; i++)
                        {
                            SelectedPoductImage[i].GetComponent<Animator>().Play("Shake");
                        }
                        ProductPack.transform.position = new Vector2(-0.6f, ProductPack.transform.position.y);
                        IsReadyMove = false;
                    }
                    break;

                case 3:
                    if (ProductPack.transform.position.x < 1.6f)
                    {
                        ProductPack.transform.Translate(Vector3.right * Time.deltaTime * 8f);
                    }
                    else
                    {
                        for (int i = 0; i < SelectedPoductImage.Length; i++)
                        {
                            SelectedPoductImage[i].GetComponent<Animator>().Play("Shake");
                        }
                        ProductPack.transform.position = new Vector2(1.6f, ProductPack.transform.position.y);
                        IsReadyMove = false;
                    }
                    break;

                case 4:
                    if (ProductPack.transform.position.x < 3.8f)
                    {
                        ProductPack.transform.Translate(Vector3.right * Time.deltaTime * 8f);
                    }
                    else
                    {
                        for (int i = 0; i < SelectedPoductImage.Length; i++)
                        {
                            SelectedPoductImage[i].GetComponent<Animator>().Play("Shake");
                        }
                        ProductPack.transform.position = new Vector2(3.8f, ProductPack.transform.position.y);
                        IsReadyMove = false;
                    }
                    break;

                default:
                    break;
            }

        }
    }

    /// <summary>
    /// Gives each slot a sprite index that is not yet in usingNumberSprite, records it, and sizes
    /// the image to the sprite with its aspect kept.
    /// </summary>
    void NewProduct()
    {
        for (int i = 0; i < SelectedPoductImage.Length; i++)
        {
            Image obj = SelectedPoductImage[i];

            int numberFruit = Random.Range(0, AllProduct.Length);
            // A redraw starts the check over from the first entry, so it cannot match an entry
            // already passed over and no sprite repeats.
            for (int j = 0; j < usingNumberSprite.Count; j++)
            {
                while (numberFruit == usingNumberSprite[j])
                {
                    numberFruit = Random.Range(0, AllProduct.Length);
                    j = 0;
                }
            }

            // Recording the index before the next slot is drawn keeps every slot distinct.
            usingNumberSprite.Add(numberFruit);

            obj.sprite = AllProduct[numberFruit];
            obj.preserveAspect = true;
            obj.SetNativeSize();
        }
    }

    /// <summary>
    /// The guard stops work after the fifth product and during a hover that has already checked.
    /// </summary>
    void CheckProduct()
    {
        if (stepConveyor < 5 && IsCheckObj)
        {
            SoundEffect[0].Play();
            SoundEffect[1].Play();
            // With five slots, step 0 targets slot 4 and step 4 targets slot 0.
            targetFruit = SelectedPoductImage[SelectedPoductImage.Length - 1 - stepConveyor].gameObject;
            // The original is hidden by alpha rather than deactivated, so it stays in place on the
            // pack.
            targetFruit.GetComponent<Image>().color = new Color(1, 1, 1, 0);

            stepConveyor++;
            // Incrementing before the spawn lets TranformProduct start sliding to the next stop on
            // the next frame.
            IsReadyMove = true;

            GameObject newObj = Instantiate(targetFruit, dragFruitPack);
            // The copy inherits the alpha 0 just set on the original, so its colour has to be
            // restored here.
            newObj.GetComponent<Image>().color = Color.white;
            Animator animDrag = newObj.GetComponent<Animator>();
            animDrag.runtimeAnimatorController = animatorDragFruit;
            animDrag.Play("drag");
            IsCheckObj = false;

            StartCoroutine(SmileManager());

            // The integer Random.Range excludes its upper bound, so each product adds 4 to 13, and
            // five products total between 20 and 65.
            price += Random.Range(4, 14);
            // Only the fifth check hands the accumulated price on and ends the stage.
            if (stepConveyor == 5)
            {
                cashManager.AllPrice = price;
                gameManager.StageComplite();
            }
        }
    }

    /// <summary>
    /// While dragging, the laser eases toward the pointer, covering a 5×deltaTime fraction of the
    /// gap each frame. After release it eases back toward local (360, -117) and stops moving once
    /// it is within 0.5 of world (6.4, 2.6), where it snaps.
    /// </summary>
    void LazerMoveManager()
    {
        if (IsReadyMoveLazerObj)
        {
            if (IsDragLazer)
            {
                // The z value is zeroed so the laser stays in the UI plane whatever depth
                // ScreenToWorldPoint returns.
                Vector3 target = new Vector3(cameraMain.ScreenToWorldPoint(Input.mousePosition).x, cameraMain.ScreenToWorldPoint(Input.mousePosition).y, 0);
                LazerObj.transform.position = Vector3.Lerp(LazerObj.transform.position, target, Time.deltaTime * 5f);

                LazerObj.GetComponent<Image>().sprite = LazerSprites[1];
                LazerObj.transform.GetChild(0).gameObject.SetActive(true);
                LazerObj.transform.GetChild(1).gameObject.SetActive(true);

                // This guard also keeps the slot index from going negative after the fifth
                // product.
                if (stepConveyor < 5)
                {
                    if (Vector2.Distance(new Vector2(RayTransform.transform.position.x - 1f, RayTransform.transform.position.y), SelectedPoductImage[SelectedPoductImage.Length - 1 - stepConveyor].transform.position) < 2f)
                    {
                        // The "wait" bool is true while the countdown runs and false on the frame
                        // the check fires.
                        RayTransform.GetComponent<Animator>().SetBool("wait", timerCheckFruit > 0);
                        if (timerCheckFruit > 0)
                        {
                            timerCheckFruit -= Time.deltaTime;
                        }
                        else
                        {
                            CheckProduct();
                            // The countdown is restored for the next product only after a check.
                            timerCheckFruit = 0.5f;
                        }
                    }
                    else
                    {
                        IsCheckObj = true;
                    }
                }
            }
            else
            {
                LazerObj.transform.localPosition = Vector3.Lerp(LazerObj.transform.localPosition, new Vector2(360, -117f), Time.deltaTime * 5f);
                LazerObj.GetComponent<Image>().sprite = LazerSprites[0];

                LazerObj.transform.GetChild(0).gameObject.SetActive(false);
                LazerObj.transform.GetChild(1).gameObject.SetActive(false);

                if (Vector2.Distance(LazerObj.transform.position, new Vector2(6.4f, 2.6f)) < 0.5f)
                {
                    LazerObj.transform.position = new Vector2(6.4f, 2.6f);
                    IsReadyMoveLazerObj = false;
                }
            }
        }
    }

    /// <summary>
    /// It is called with true on press and false on release; either way it wakes LazerMoveManager
    /// until the laser comes to rest.
    /// </summary>
    public void DragLazer(bool _type)
    {
        IsDragLazer = _type;
        IsReadyMoveLazerObj = true;
    }


    /// <summary>
    /// Flashes the first smile sprite for 0.1 s, then settles on the second.
    /// </summary>
    IEnumerator SmileManager()
    {
        SmileImage.sprite = SmileSprites[0];
        yield return new WaitForSeconds(0.1f);
        SmileImage.sprite = SmileSprites[1];
    }
}
