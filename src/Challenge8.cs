/*
 * Drives a surprise-egg scene in which an egg travels into a machine, is cracked open by taps and
 * reveals either a collectible toy or a filler prize. SelectedEgg starts the move that MoveEgg
 * performs each frame, SelectedEggCorontine then opens EggPanel, twelve TapEgg calls crack the
 * egg, and OpenToyPacker picks the prize. Owned toys are kept in GlobalData.Toys and saved to
 * PlayerPrefs under "Toy" plus the index, and LoadToy and InitToy restore them at Start.
 * RevertEggPanel resets the egg for the next round after ContinueGame or the exit button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Challenge8 : MonoBehaviour
{
    public GameObject EggPanel;
    public GameObject[] EggFromTable;
    public Image[] ToyObj;
    public Transform Lotoc;
    public Animator BigEgg;
    public ParticleSystem ParticalStar;
    [Space(10)]
    public Image EggBody_1;
    public Sprite[] Sprite_EggBody_1;
    [Space(10)]
    public Image ForwardWall_Image;
    public Image BackWall_Image;
    public Sprite[] ForwardWall_Sprite;
    public Sprite[] BackWall_Sprite;
    [Space(10)]
    public GameObject Toy;
    public Sprite[] ToySprite;
    public Sprite[] OtherSpriteSurprise;
    public GameObject ToyPacker;
    public ParticleSystem ParticlePower;
    public ParticleSystem PerticleExplosion;
    public Transform CenterEggMashine;
    [Space(10)]
    public Button ADS_Button;
    public Animator BlackPanel;
    public GameObject TutorialObj;
    public Admob_Runner admob;
    /// <summary>
    /// Taps on the current egg; TapEgg picks its stage from this count and RevertEggPanel sets it
    /// back to 0.
    /// </summary>
    int CountTaps;
    /// <summary>
    /// Cleared when an egg is chosen and set again at the end of OpenToyPacker, so a new egg can
    /// only be picked after the previous one has been opened.
    /// </summary>
    bool IsReadyEgg = true;
    /// <summary>
    /// Index into EggFromTable of the next egg; it grows by one for each egg that reaches the
    /// machine.
    /// </summary>
    int numberEgg = 0;
    bool isMoveEggFromMashine;
    bool isTutorial;
    void Start()
    {
        if (GlobalData.isTutorial == 1)
        {
            TutorialObj.SetActive(true);
            isTutorial = true;
        }
        else
        {
            TutorialObj.SetActive(false);
        }

        LoadToy();
        InitToy();
    }
    void Update()
    {
        MoveEgg();

       if (Input.GetKey(KeyCode.L))
        {
            AdsContinueGame();
        }
    }
    void LoadToy()
    {
        for (int i = 0; i < GlobalData.Toys.Length; i++)
        {
            // Only saved keys overwrite GlobalData.Toys; indices that were never saved keep their
            // current value.
            if (PlayerPrefs.HasKey("Toy" + i))
            {
                GlobalData.Toys[i] = PlayerPrefs.GetInt("Toy" + i);
            }
        }
    }
    void InitToy()
    {
        for (int i = 0; i < GlobalData.Toys.Length; i++)
        {
            // Owned toys (flag 1) have their Animator stopped and are shown in white; unowned
            // entries stay as they were set in the scene.
            if (GlobalData.Toys[i] == 1)
            {
                ToyObj[i].GetComponent<Animator>().enabled = false;
                ToyObj[i].color = Color.white;
            }
        }
    }
    public void TapEgg()
    {
        // Twelve taps crack the egg: taps 0 to 3 change the body to sprites 1 to 3 and then hide
        // it, taps 5, 7 and 9 change both walls to sprites 1 to 3, and tap 11 removes the walls
        // and opens the packer. Later taps match no case and only raise the count.
        switch (CountTaps)
        {
            case 0:
                EggBody_1.sprite = Sprite_EggBody_1[1];
                BigEgg.Play("Tap");
                break;
            case 1:
                EggBody_1.sprite = Sprite_EggBody_1[2];
                BigEgg.Play("Tap");
                break;
            case 2:
                EggBody_1.sprite = Sprite_EggBody_1[3];
                BigEgg.Play("Tap");
                break;
            case 3:
                EggBody_1.gameObject.SetActive(false);
                BigEgg.Play("Tap");
                ParticalStar.Play();
                break;
            case 4:
                BigEgg.Play("Tap");
                break;
            case 5:
                ForwardWall_Image.sprite = ForwardWall_Sprite[1];
                BackWall_Image.sprite = BackWall_Sprite[1];
                BigEgg.Play("Tap");
                break;
            case 6:
                BigEgg.Play("Tap");
                break;
            case 7:
                ForwardWall_Image.sprite = ForwardWall_Sprite[2];
                BackWall_Image.sprite = BackWall_Sprite[2];
                BigEgg.Play("Tap");
                break;
            case 8:
                BigEgg.Play("Tap");
                break;
            case 9:
                ForwardWall_Image.sprite = ForwardWall_Sprite[3];
                BackWall_Image.sprite = BackWall_Sprite[3];
                BigEgg.Play("Tap");
                break;
            case 10:
                BigEgg.Play("Tap");
                break;
            case 11:
                ForwardWall_Image.gameObject.SetActive(false);
                BackWall_Image.gameObject.SetActive(false);
                BigEgg.Play("Tap");
                StartCoroutine(OpenToyPacker());

                if (isTutorial)
                {
                    TutorialObj.SetActive(false);
                    isTutorial = false;
                }
                break;
        }
        CountTaps++;
    }
    System.Collections.IEnumerator OpenToyPacker()
    {
        ToyPacker.GetComponent<Animator>().Play("Open");
        ParticlePower.Play();

        yield return new WaitForSeconds(0.85f);

        ParticlePower.Stop();
        ParticlePower.gameObject.SetActive(false);
        PerticleExplosion.Play();

        // Random.Range with ints excludes 10, so randomExplosion runs from 0 to 9, and the later
        // check for 1 gives a one-in-ten chance of a new toy.
        int randomExplosion = Random.Range(0, 10);
        int closeToy = 0;
        // Counts unowned toys (flag 0); closeToy above 0 makes sure the redraw loops below can
        // find an unowned index, and at 0 only a filler prize can come out.
        for (int i = 0; i < GlobalData.Toys.Length; i++)
        {
            if (GlobalData.Toys[i] == 0)
            {
                closeToy++;
            }
        }

        // The first game gives an uncollected toy while one remains. The draw repeats until an
        // unowned index is found.
        if (GlobalData.IsFirstGame == 1 && closeToy > 0)
        {
            Toy.SetActive(true);
            int spriteToy = Random.Range(0, ToySprite.Length);
            while (GlobalData.Toys[spriteToy] != 0)
            {
                spriteToy = Random.Range(0, GlobalData.Toys.Length);
            }
            Toy.transform.GetChild(2).GetComponent<Image>().sprite = ToySprite[spriteToy];
            Toy.transform.GetChild(2).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 190);
            Toy.transform.GetChild(2).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 190);
            // The win is recorded in memory and in PlayerPrefs before the 0.5 s wait, and then the
            // toy's slot in the collection plays its Spawn animation.
            GlobalData.Toys[spriteToy] = 1;
            PlayerPrefs.SetInt("Toy" + spriteToy, 1);
            yield return new WaitForSeconds(0.5f);
            Animator AnimatorCloseToy = ToyObj[spriteToy].GetComponent<Animator>();
            AnimatorCloseToy.enabled = true;
            AnimatorCloseToy.Play("Spawn");

            // Clearing and saving IsFirstGame makes the guaranteed toy happen once.
            GlobalData.IsFirstGame = 0;
            PlayerPrefs.SetInt("IsFirstGame", GlobalData.IsFirstGame);
        }
        else if (closeToy > 0)
        {
            if (randomExplosion == 1)
            {
                Toy.SetActive(true);
                int spriteToy = Random.Range(0, ToySprite.Length);
                while (GlobalData.Toys[spriteToy] != 0)
                {
                    spriteToy = Random.Range(0, GlobalData.Toys.Length);
                }
                Toy.transform.GetChild(2).GetComponent<Image>().sprite = ToySprite[spriteToy];
                Toy.transform.GetChild(2).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 190);
                Toy.transform.GetChild(2).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 190);
                GlobalData.Toys[spriteToy] = 1;
                PlayerPrefs.SetInt("Toy" + spriteToy, 1);
                yield return new WaitForSeconds(0.5f);
                Animator AnimatorCloseToy = ToyObj[spriteToy].GetComponent<Animator>();
                AnimatorCloseToy.enabled = true;
                AnimatorCloseToy.Play("Spawn");
            }
            else
            {
                // Filler prizes are shown at 150 units square, smaller than the 190 used for toys.
                Toy.SetActive(true);
                Toy.transform.GetChild(2).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150);
                Toy.transform.GetChild(2).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150);
                int spriteToy = Random.Range(0, OtherSpriteSurprise.Length);
                Toy.transform.GetChild(2).GetComponent<Image>().sprite = OtherSpriteSurprise[spriteToy];
            }
        }
        else
        {
            Toy.SetActive(true);
            int spriteToy = Random.Range(0, OtherSpriteSurprise.Length);
            Toy.transform.GetChild(2).GetComponent<Image>().sprite = OtherSpriteSurprise[spriteToy];
            Toy.transform.GetChild(2).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150);
            Toy.transform.GetChild(2).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150);
        }
        // Reached on every branch, so the machine accepts the next egg once the prize is shown.
        IsReadyEgg = true;
    }
    public void Buttons(string name)
    {
        StartCoroutine(ButtonsCorontine(name));
    }
    System.Collections.IEnumerator ButtonsCorontine(string name)
    {
        switch (name)
        {
            case "ADS":
                // Looks up Admob_Runner in the scene at call time rather than using the admob
                // field.
                FindObjectOfType<Admob_Runner>().ShowRewardedVideo();
                break;
            case "Exit":
                BlackPanel.Play("Close");
                yield return new WaitForSeconds(0.5f);
                // The coroutine is started on MainScroll's own instance, so it keeps running after
                // this object is deactivated on the next line.
                FindObjectOfType<MainScroll>().StartCoroutine(FindObjectOfType<MainScroll>().LightEffectManager(8, true));
                this.gameObject.SetActive(false);
                BlackPanel.Play("Open");
                RevertEggPanel();
                break;
        }
    }
    public void AdsContinueGame()
    {
        StartCoroutine(ContinueGame());
    }
    public System.Collections.IEnumerator ContinueGame()
    {
        // Plays the closing animations of the prize and the egg panel, waiting 0.75 s for them
        // before hiding the panel and resetting it.
        Toy.GetComponent<Animator>().Play("Close");
        EggPanel.GetComponent<Animator>().Play("Close");
        yield return new WaitForSeconds(0.75f);
        EggPanel.SetActive(false);
        RevertEggPanel();
    }
    void RevertEggPanel()
    {
        EggBody_1.gameObject.SetActive(true);
        EggBody_1.sprite = Sprite_EggBody_1[0];
        ForwardWall_Image.gameObject.SetActive(true);
        BackWall_Image.gameObject.SetActive(true);
        ForwardWall_Image.sprite = ForwardWall_Sprite[0];
        BackWall_Image.sprite = BackWall_Sprite[0];
        CountTaps = 0;
        Toy.SetActive(false);
        // OpenToyPacker switches the power effect off, so the next egg needs it back.
        ParticlePower.gameObject.SetActive(true);
    }
    public void SelectedEgg()
    {
        // Ignored while an egg is still in progress; see IsReadyEgg.
        if (IsReadyEgg)
        {
            TutorialObj.SetActive(false);
            isMoveEggFromMashine = true;
            IsReadyEgg = false;
        }
    }
    void MoveEgg()
    {
        if (isMoveEggFromMashine)
        {
            // Lerp by 5 × dt each frame eases the egg toward the machine's center, and it counts
            // as arrived within 1 unit.
            EggFromTable[numberEgg].transform.position = Vector2.Lerp(EggFromTable[numberEgg].transform.position, CenterEggMashine.position, Time.deltaTime * 5);

            if (Vector2.Distance(EggFromTable[numberEgg].transform.position, CenterEggMashine.position) < 1f)
            {
                StartCoroutine(SelectedEggCorontine());
                // Clearing the flag in the same frame starts SelectedEggCorontine only once per
                // egg.
                isMoveEggFromMashine = false;
                EggFromTable[numberEgg].SetActive(false);
            }
        }
    }
    System.Collections.IEnumerator SelectedEggCorontine()
    {
        // The machine's egg is shown, moved under this object for its Drag animation, then put
        // back under Lotoc and hidden once EggPanel opens.
        GameObject newEgg = Lotoc.transform.GetChild(0).gameObject;
        newEgg.SetActive(true);
        newEgg.GetComponent<Animator>().Play("Spawn");

        yield return new WaitForSeconds(0.8f);

        newEgg.transform.SetParent(transform);
        newEgg.GetComponent<Animator>().Play("Drag");

        yield return new WaitForSeconds(0.6f);
        EggPanel.SetActive(true);
        newEgg.transform.SetParent(Lotoc);
        newEgg.SetActive(false);

        numberEgg++;

        // In the tutorial the hint returns at its "Spawn 2" step once the egg panel is open.
        if (isTutorial)
        {
            TutorialObj.SetActive(true);
            TutorialObj.GetComponent<Animator>().Play("Spawn 2");
        }
    }
}
