/*
 * Runs the main map. Scenario is a step machine over IsMoveStep that opens doors, walks Player
 * between fixed positions, shows completed signs and lights the next stage, while Update performs
 * the walk for the current step. During the tutorial, LevelComplite_Manager restarts Scenario
 * after certain stages, and the last step clears the saved tutorial flag and reloads the scene.
 * Outside the tutorial, Player follows TargetPlayerMoveFreeGame horizontally, every light starts
 * on, and LightEffectManager switches each off as its stage is cleared while IsScoreNoTutorial
 * counts them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainScroll : MonoBehaviour
{
    public GameObject[] AllStage;
    public Animator[] AllMainScrollObj;
    public Image[] LightEffects;
    public GameObject[] AllSignComplite;

    public Animator BlackPanel;

    [Space(10)]
    public Image TruckImage;
    public Sprite[] TruckSprite;

    [Space(15)]
    public GameObject Player;
    public Animator[] Doors;

    [Space(10)]
    public ParticleSystem StarsEffect;
    public GameObject LevelCompliteObj;

    /// <summary>
    /// Incremented only outside the tutorial; LevelComplite_Manager reloads the scene once it
    /// reaches 8.
    /// </summary>
    public int IsScoreNoTutorial;

    public Transform TargetPlayerMoveFreeGame;
    /// <summary>
    /// Player velocity in world units per second, derived from the position change since the
    /// previous frame.
    /// </summary>
    public Vector2 speed;
    public Vector2 oldpos;

    /// <summary>
    /// Reading the saved flag in Awake lets Start methods, here and in scripts active at load, see
    /// it; without a saved key the default of 1 stays.
    /// </summary>
    private void Awake()
    {
        if (PlayerPrefs.HasKey("isTutorial"))
        {
            GlobalData.isTutorial = PlayerPrefs.GetInt("isTutorial");
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // Both branches run Scenario, but only free play lights every effect.
        if (GlobalData.isTutorial == 1)
        {
            StartCoroutine(Scenario());
        }
        else
        {
            StartCoroutine(Scenario());
            for (int i = 0; i < LightEffects.Length; i++)
            {
                LightEffects[i].gameObject.SetActive(true);
            }
        }
    }

    bool IsMovePlayer;
    /// <summary>
    /// Selects both the walk target in Update and the step Scenario performs next.
    /// </summary>
    int IsMoveStep;
    public void Update()
    {
        if (IsMovePlayer)
        {
            // Targets run left to right along y -83.9, then step 5 climbs to y -5.9 and step 6
            // moves to x 1342.7, all at 100 local units per second. Step 1's 655.8-unit walk from
            // -1205.8 to -550 takes about 6.56 s, inside Scenario's 6.7 s window.
            switch (IsMoveStep)
            {
                case 0:
                    Player.transform.localPosition = Vector2.MoveTowards(Player.transform.localPosition, new Vector2(-1205.8f, -83.9f), Time.deltaTime * 100);
                    break;
                case 1:
                    Player.transform.localPosition = Vector2.MoveTowards(Player.transform.localPosition, new Vector2(-550f, -83.9f), Time.deltaTime * 100);
                    break;
                case 2:
                    Player.transform.localPosition = Vector2.MoveTowards(Player.transform.localPosition, new Vector2(-17f, -83.9f), Time.deltaTime * 100);
                    break;
                case 3:
                    Player.transform.localPosition = Vector2.MoveTowards(Player.transform.localPosition, new Vector2(577f, -83.9f), Time.deltaTime * 100);
                    break;
                case 4:
                    Player.transform.localPosition = Vector2.MoveTowards(Player.transform.localPosition, new Vector2(1142.7f, -83.9f), Time.deltaTime * 100);
                    break;
                case 5:
                    Player.transform.localPosition = Vector2.MoveTowards(Player.transform.localPosition, new Vector2(1142.7f, -5.9f), Time.deltaTime * 100);
                    break;
                case 6:
                    Player.transform.localPosition = Vector2.MoveTowards(Player.transform.localPosition, new Vector2(1342.7f, -5.9f), Time.deltaTime * 100);
                    break;
                default:
                    break;
            }
        }

        // The walk animation and footstep audio follow IsMovePlayer; in free play the Walk bool is
        // set again below from actual speed.
        Player.GetComponent<Animator>().SetBool("Walk", IsMovePlayer);
        if (IsMovePlayer && !Player.GetComponent<AudioSource>().isPlaying)
        {
            Player.GetComponent<AudioSource>().Play();
        }
        else if (!IsMovePlayer && Player.GetComponent<AudioSource>().isPlaying)
        {
            Player.GetComponent<AudioSource>().Stop();
        }

        // In free play, Player follows only the target's x, keeping its own y and z, at 4 world
        // units per second, and stops within 0.1.
        if (GlobalData.isTutorial == 0 && !IsMovePlayer)
        {
            if (Vector2.Distance(Player.transform.position, TargetPlayerMoveFreeGame.position) > 0.1f)
            {
                Player.transform.position = Vector2.MoveTowards(Player.transform.position, new Vector3(TargetPlayerMoveFreeGame.position.x, Player.transform.position.y, Player.transform.position.z), Time.deltaTime * 4f);
            }
            speed = ((Vector2)Player.transform.position - oldpos) / Time.deltaTime;
            oldpos = Player.transform.position;
            // Scale x is -1 while Player is left of the target (or up to 0.1 right of it) and 1
            // otherwise, which mirrors the sprite.
            Player.transform.localScale = new Vector2(Player.transform.position.x <= TargetPlayerMoveFreeGame.position.x + 0.1f ? -1 : 1, Player.transform.localScale.y);
            // Walking shows only when horizontal speed exceeds 0.2 units per second.
            Player.GetComponent<Animator>().SetBool("Walk", Mathf.Abs(speed.x) > 0.2f);
        }
    }

    /// <summary>
    /// During the tutorial, every light is hidden before the stage opens.
    /// </summary>
    public void OpenStage(int numberStage)
    {
        if (GlobalData.isTutorial == 1)
        {
            for (int i = 0; i < LightEffects.Length; i++)
            {
                LightEffects[i].gameObject.SetActive(false);
            }
        }
        StartCoroutine(OpenStageCoroutine(numberStage));
    }

    /// <summary>
    /// The click animation gets 0.35 s, then the stage is activated while the panel is closed for
    /// 0.5 s.
    /// </summary>
    IEnumerator OpenStageCoroutine(int numberStage)
    {
        AllMainScrollObj[numberStage].Play("Click");
        yield return new WaitForSeconds(0.35f);
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);
        AllStage[numberStage].SetActive(true);
        BlackPanel.Play("Open");
    }

    /// <summary>
    /// Each call performs the step for the current IsMoveStep and then sets the next one. Steps 0
    /// (tutorial only), 4 and 5 chain straight into the next step; steps 1 to 3 end by lighting a
    /// stage and wait for LevelComplite_Manager to call again after stages 3, 6 and 9.
    /// </summary>
    public IEnumerator Scenario()
    {
        switch (IsMoveStep)
        {
            case 0:
                Doors[0].Play("Open");
                yield return new WaitForSeconds(1f);
                IsMovePlayer = true;
                yield return new WaitForSeconds(1f);
                IsMovePlayer = false;
                IsMoveStep = 1;
                Doors[0].Play("Close");
                if (GlobalData.isTutorial == 1)
                {
                    StartCoroutine(Scenario());
                }
                break;
            case 1:
                IsMovePlayer = true;
                // Walk windows match the distances: 6.7 s for 655.8 units, 5.4 s for 533, 6 s for
                // 594 and 565.7.
                yield return new WaitForSeconds(6.7f);
                IsMovePlayer = false;
                IsMoveStep = 2;
                StartCoroutine(LightEffectManager(0, false));
                break;
            case 2:
                TruckImage.sprite = TruckSprite[0];
                StartCoroutine(CompliteEffect());
                AllSignComplite[3].SetActive(true);
                yield return new WaitForSeconds(1f);
                IsMovePlayer = true;
                yield return new WaitForSeconds(5.4f);
                IsMovePlayer = false;
                IsMoveStep = 3;
                StartCoroutine(LightEffectManager(4, false));
                break;
            case 3:
                TruckImage.sprite = TruckSprite[1];
                StartCoroutine(CompliteEffect());
                AllSignComplite[6].SetActive(true);
                yield return new WaitForSeconds(1f);
                IsMovePlayer = true;
                yield return new WaitForSeconds(6f);
                IsMovePlayer = false;
                IsMoveStep = 4;
                StartCoroutine(LightEffectManager(7, false));
                break;
            case 4:
                TruckImage.sprite = TruckSprite[2];
                StartCoroutine(CompliteEffect());
                AllSignComplite[8].SetActive(true);
                yield return new WaitForSeconds(1f);
                IsMovePlayer = true;
                yield return new WaitForSeconds(6f);
                IsMovePlayer = false;
                IsMoveStep = 5;
                StartCoroutine(Scenario());
                break;
            case 5:
                Doors[1].Play("Open");
                IsMovePlayer = true;
                yield return new WaitForSeconds(1.45f);
                IsMovePlayer = false;
                IsMoveStep = 6;
                StartCoroutine(Scenario());
                break;
            case 6:
                // The flag is saved before the final walk, so the reload below starts in free
                // play.
                GlobalData.isTutorial = 0;
                PlayerPrefs.SetInt("isTutorial", GlobalData.isTutorial);
                // Moving Player first in the sibling order draws it behind the other UI elements.
                Player.transform.SetAsFirstSibling();
                Doors[1].Play("Close");
                IsMovePlayer = true;
                yield return new WaitForSeconds(2f);
                IsMovePlayer = false;
                BlackPanel.Play("Close");
                yield return new WaitForSeconds(0.5f);
                // Marking the game as not first makes LoadingManager skip the loading window after
                // the reload.
                GlobalData.IsFirstGame = 0;
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// With _type true, a stage was cleared: sign number-1 is shown and the effect plays. In the
    /// tutorial, after 1 s only light number stays on; outside it, light number-1 turns off at once
    /// and the count rises. With _type false, only light number is switched on. For example, (4,
    /// true) in free play shows sign 3, turns off light 3 and adds one.
    /// </summary>
    public IEnumerator LightEffectManager(int number, bool _type)
    {
        if (_type)
        {
            StartCoroutine(CompliteEffect());
            AllSignComplite[number - 1].SetActive(true);
            yield return new WaitForSeconds(GlobalData.isTutorial == 1 ? 1f : 0);
            if (GlobalData.isTutorial == 1)
            {
                for (int i = 0; i < LightEffects.Length; i++)
                {
                    LightEffects[i].gameObject.SetActive(false);
                }
                LightEffects[number].gameObject.SetActive(true);
            }
            else
            {
                LightEffects[number - 1].gameObject.SetActive(false);
                IsScoreNoTutorial++;
                print(IsScoreNoTutorial);
            }
        }
        else
        {
            for (int i = 0; i < LightEffects.Length; i++)
            {
                LightEffects[i].gameObject.SetActive(false);
            }
            LightEffects[number].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Plays the particles, their sound and the "Well done" animation, then stops the particles
    /// after 1 s.
    /// </summary>
    public IEnumerator CompliteEffect()
    {
        StarsEffect.Play();
        StarsEffect.GetComponent<AudioSource>().Play();
        Player.GetComponent<Animator>().Play("Well done");
        yield return new WaitForSeconds(1f);
        StarsEffect.Stop();
    }
}
