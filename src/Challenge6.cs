/*
 * Runs a shop round in which the requested product's price is paid with dragged coins and the
 * bought product is carried to a tray. Start prices every product and picks one, and CoinGenerate
 * fills the pot with exactly enough coins for that price. UI events call DragCoin, ButtonBuy and
 * DragCompliteProduct, which set the dragged object or spawn the product, and Update moves that
 * object with the pointer and settles it on release. The fields amountMoney, SelectedProduct and
 * score carry the round's state between these calls, and the third delivered product ends the
 * stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class Challenge6 : MonoBehaviour
{
    public GameObject[] Coins;
    public Text[] AllPriceText;
    public Sprite[] ProductImages;
    public GameObject Dialog;
    public Transform potdon;
    public Text amountMoneyText;
    public Image HeadCharacter;
    public Sprite[] HeatEmoji;
    [Space(10)]
    public Transform trayCoins;
    [Space(10)]
    public Transform trayProduct;
    public GameObject Lotoc;
    public GameManager gameManager;
    public GameObject TutorialObj;
    public AudioSource[] soundEffect;
    public AudioSource ErrorSound;
    GameObject targetCompliteProduct;
    GameObject targetCoin;
    Camera cameraMain;
    /// <summary>
    /// The original pot coin that DragCoin hid; it is shown again when its dragged copy is dropped
    /// off the tray.
    /// </summary>
    GameObject waitObj;
    GameObject handTutorialObj;
    int[] AllPrice;
    int SelectedProduct;
    int amountMoney;
    /// <summary>
    /// Products delivered so far; the delivery made while it is 2, the third one, completes the
    /// stage.
    /// </summary>
    int score;
    bool isTutorial;
    /// <summary>
    /// Makes the first coin placement fixed for the tutorial; CoinGenerate clears it after placing
    /// the first 5 coin.
    /// </summary>
    bool isGenerateTutorial = false;
    void Start()
    {
        cameraMain = Camera.main;

        if (GlobalData.isTutorial == 1)
        {
            isTutorial = true;
            TutorialObj.SetActive(true);
            TutorialObj.GetComponent<Animator>().Play("Spawn 1");
            isGenerateTutorial = true;
        }
        else
        {
            TutorialObj.SetActive(false);
        }

        // One price per price label, so AllPriceText, AllPrice and the product index share
        // positions.
        AllPrice = new int[AllPriceText.Length];

        if (TutorialObj.activeInHierarchy == true)
        {
            for (int i = 0; i < AllPriceText.Length; i++)
            {
                if (i == 0)
                {
                    // The tutorial fixes product 0 at 16, so CoinGenerate always yields 5, 5, 5
                    // and 1 for it.
                    AllPrice[i] = 16;
                }
                else
                {
                    // Random.Range with ints excludes the upper bound, so prices run from 10 to
                    // 19, and the "00" format keeps two digits.
                    AllPrice[i] = Random.Range(10, 20);

                }

                AllPriceText[i].text = AllPrice[i].ToString("00") + "$";
            }
        }
        else
        {
            for (int i = 0; i < AllPriceText.Length; i++)
            {
                AllPrice[i] = Random.Range(10, 20);

                AllPriceText[i].text = AllPrice[i].ToString("00") + "$";
            }
        }

        if (isGenerateTutorial)
        {
            SelectedProduct = 0;
        }
        else
        {
            SelectedProduct = Random.Range(0, ProductImages.Length);
        }
        Dialog.transform.GetChild(0).GetComponent<Image>().sprite = ProductImages[SelectedProduct];
        // Coins are generated only after SelectedProduct is set, because CoinGenerate reads that
        // product's price.
        StartCoroutine(CoinGenerate(0.1f));

        amountMoneyText.text = amountMoney + "$";

        handTutorialObj = TutorialObj.transform.GetChild(0).gameObject;
    }
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (targetCoin != null)
            {
                // The pointer's world position with z forced to 0, so the copy follows the pointer
                // in the scene plane.
                targetCoin.transform.position = new Vector3(cameraMain.ScreenToWorldPoint(Input.mousePosition).x, cameraMain.ScreenToWorldPoint(Input.mousePosition).y, 0);
            }
            else if (targetCompliteProduct != null)
            {
                targetCompliteProduct.transform.position = new Vector3(cameraMain.ScreenToWorldPoint(Input.mousePosition).x, cameraMain.ScreenToWorldPoint(Input.mousePosition).y, 0);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (targetCoin != null)
            {
                // A coin counts only when dropped within 1 world unit of the coin tray; its value
                // comes from the name CoinGenerate gave it and DragCoin copied, and any other name
                // adds nothing.
                if (Vector2.Distance(targetCoin.transform.position, trayCoins.position) < 1f)
                {
                   
                    switch (targetCoin.name)
                    {
                        case "5coin":
                            amountMoney += 5;
                            break;
                        case "2coin":
                            amountMoney += 2;
                            break;
                        case "1coin":
                            amountMoney += 1;
                            break;
                    }

                    Destroy(targetCoin.gameObject);
                    soundEffect[2].Play();
                    amountMoneyText.text = amountMoney + "$";

                    // The hand hint is hidden after every accepted coin and shown again, with the
                    // next tutorial step, only once the paid amount exactly equals the price.
                    handTutorialObj.SetActive(false);
                    if(isTutorial && amountMoney == AllPrice[SelectedProduct])
                    {
                        handTutorialObj.SetActive(true);
                        TutorialObj.GetComponent<Animator>().Play("Spawn 2");
                    }
                }
                else
                {
                    // On a missed drop the copy is removed and the hidden original returns to the
                    // pot, so no money is lost.
                    Destroy(targetCoin.gameObject);
                    waitObj.SetActive(true);
                    waitObj = null;
                }
            }
            else if (targetCompliteProduct != null)
            {
                // The product tray accepts drops within 3 units, a looser radius than the coin
                // tray's 1.
                if (Vector2.Distance(targetCompliteProduct.transform.position, trayProduct.position) < 3f)
                {
                    Destroy(targetCompliteProduct.gameObject);
                    HeadCharacter.sprite = HeatEmoji[0];
                    // Trace: with score 0 and then 1 the else branch runs and raises it to 1 and
                    // then 2; the third delivery, made while score is 2, completes the stage.
                    if (score == 2)
                    {

                        Dialog.SetActive(false);
                        gameManager.StageComplite();

                    }
                    else
                    {
                        SelectedProduct = Random.Range(0, ProductImages.Length);
                        Dialog.transform.GetChild(0).GetComponent<Image>().sprite = ProductImages[SelectedProduct];
                        StartCoroutine(CoinGenerate(0.1f));
                        amountMoney = 0;
                        amountMoneyText.text = amountMoney + "$";
                        // SpawnProduct switched this Animator off after the spawn, so it is
                        // switched back on before the "New State" clip can play.
                        Lotoc.GetComponent<Animator>().enabled = true;
                        Lotoc.GetComponent<Animator>().Play("New State");
                        score++;
                    }

                    if (isTutorial)
                    {
                        isTutorial = false;
                        TutorialObj.SetActive(false);
                    }

                    soundEffect[1].Play();
                }
                else
                {
                    Destroy(targetCompliteProduct.gameObject);
                    // A missed drop shows the stall's product again so it can be picked up once
                    // more.
                    Lotoc.transform.GetChild(0).gameObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Spends the price greedily in 5, 2 and 1 coins, one coin every timeDelay seconds; e.g. 19
    /// gives 5, 5, 5, 2, 2 and 13 gives 5, 5, 2, 1.
    /// </summary>
    System.Collections.IEnumerator CoinGenerate(float timeDelay)
    {
        // Local running total of generated coin value, separate from the score field.
        int score = 0;
        while (score < AllPrice[SelectedProduct])
        {
            if (AllPrice[SelectedProduct] - score >= 5)
            {
                score += 5;
                GameObject obj = Instantiate(Coins[2], potdon);
                obj.name = "5coin";
                obj.SetActive(true);
                if (isGenerateTutorial)
                {
                    // In the tutorial the first 5 coin is placed at a fixed local spot under the
                    // pot instead of a random one.
                    obj.transform.localPosition = new Vector2(0, 37);
                    isGenerateTutorial = false;
                }
                else
                {
                    obj.transform.localPosition = new Vector2(Random.Range(-100, 100), Random.Range(-20, 50));
                }

                yield return new WaitForSeconds(timeDelay);
            }
            else if (AllPrice[SelectedProduct] - score >= 2 && AllPrice[SelectedProduct] - score < 5)
            {
                score += 2;
                GameObject obj = Instantiate(Coins[1], potdon);
                obj.name = "2coin";
                obj.SetActive(true);
                obj.transform.localPosition = new Vector2(Random.Range(-100, 100), Random.Range(-20, 50));

                yield return new WaitForSeconds(timeDelay);
            }
            else if (AllPrice[SelectedProduct] - score >= 1 && AllPrice[SelectedProduct] - score < 2)
            {
                score += 1;
                GameObject obj = Instantiate(Coins[0], potdon);
                obj.name = "1coin";
                obj.SetActive(true);
                obj.transform.localPosition = new Vector2(Random.Range(-100, 100), Random.Range(-20, 50));

                yield return new WaitForSeconds(timeDelay);
            }
        }
    }
    public void DragCoin(GameObject obj)
    {
        // The drag works on a copy in the same parent, named like the original so Update's switch
        // can read its value, with its Animator switched off while Update moves it.
        targetCoin = Instantiate(obj, obj.transform.parent);
        targetCoin.name = obj.name;
        targetCoin.GetComponent<Animator>().enabled = false;
        waitObj = obj;
        obj.SetActive(false);
    }
    public void ButtonBuy(int numberProduct)
    {
        // Payment must match the price exactly; paying less or more plays the fail animation and
        // the error sound. On an exact payment the purchase sound and tutorial step run even when
        // another product's button was pressed, but the product only spawns for the selected one.
        if (amountMoney == AllPrice[SelectedProduct])
        {
            if (numberProduct == SelectedProduct)
            {
                StartCoroutine(SpawnProduct());
            }

            if (isTutorial)
            {
                TutorialObj.GetComponent<Animator>().Play("Spawn 3");
            }

            soundEffect[3].Play();
        }
        else
        {
            amountMoneyText.GetComponent<Animator>().Play("fail");
            ErrorSound.Play();
        }
    }
    public void DragCompliteProduct(Image image)
    {
        // A new UI object carrying a copy of the stall image, placed under Lotoc's grandparent and
        // scaled to 0.3, becomes the dragged product, and the stall's own image is hidden until
        // the drop is resolved.
        GameObject obj = new GameObject();
        obj.name = "product";
        obj.transform.SetParent(Lotoc.transform.parent.parent);
        obj.transform.localScale = new Vector2(0.3f, 0.3f);
        Image img = obj.AddComponent<Image>();
        img.sprite = image.sprite;
        img.SetNativeSize();

        targetCompliteProduct = obj;
        Lotoc.transform.GetChild(0).gameObject.SetActive(false);

        soundEffect[0].Play();
    }
    /// <summary>
    /// Shows the bought product on the stall, then after 0.5 s stops its Animator and changes the
    /// head sprite from HeatEmoji[0] to HeatEmoji[1].
    /// </summary>
    System.Collections.IEnumerator SpawnProduct()
    {
        Lotoc.transform.GetChild(0).gameObject.SetActive(true);
        Lotoc.GetComponent<Animator>().Play("spawn");
        Lotoc.transform.GetChild(0).GetComponent<Image>().sprite = ProductImages[SelectedProduct];
        HeadCharacter.sprite = HeatEmoji[0];

        yield return new WaitForSeconds(0.5f);
        Lotoc.GetComponent<Animator>().enabled = false;
        HeadCharacter.sprite = HeatEmoji[1];
    }
}
