/*
 * Drives the level-complete screen: StartGameComplite reveals the character and stars, and
 * OkeyButton goes straight to ButtonCorontine except on every third press, when it shows the ad
 * window first. ButtonCorontine fades out and closes the active game stage. It then tells
 * MainScroll which sign and light to update, or which tutorial Scenario step to run, hides this
 * screen and fades back in. Stage 8 leads directly to stage 9, and once MainScroll has counted 8
 * stages cleared outside the tutorial, the scene reloads as a non-first game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelComplite_Manager : MonoBehaviour
{
    public GameObject[] AllGameStage;

    public Animator BlackPanel;
    public GameObject Pers;
    public GameObject Stars;

    public GameObject Puddle;

    public ParticleSystem StarsEffect;

    public GameObject AdsWindow;

    MainScroll mainScroll;
    /// <summary>
    /// Cycles 0, 1, 2: presses one and two continue directly, the third opens the ad window and
    /// resets it to 0.
    /// </summary>
    int scoreAds;
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    /// <summary>
    /// MainScroll is looked up once here, and ButtonCorontine relies on it being present in the
    /// scene.
    /// </summary>
    void Init()
    {
        mainScroll = FindObjectOfType<MainScroll>();
    }

    public void OkeyButton()
    {
        if (scoreAds == 2)
        {
            StartCoroutine(StartADS());
            scoreAds = 0;
        }
        else
        {
            StartCoroutine(ButtonCorontine());
            scoreAds++;
        }
    }

    /// <summary>
    /// Continues along the same path as a normal press; ButtonCorontine also hides AdsWindow.
    /// </summary>
    public void CloseIntertitial()
    {
        StartCoroutine(ButtonCorontine());
    }

    /// <summary>
    /// The ad window is activated while the panel is closed, so it appears as the fade opens.
    /// </summary>
    IEnumerator StartADS()
    {
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);
        AdsWindow.SetActive(true);
        BlackPanel.Play("Open");
    }

    IEnumerator ButtonCorontine()
    {
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);
        AdsWindow.SetActive(false);
        // Stage 8 hands over to stage 9 without notifying MainScroll or checking the cleared
        // count.
        if (AllGameStage[8].activeInHierarchy)
        {
            AllGameStage[8].SetActive(false);
            AllGameStage[9].SetActive(true);
            gameObject.SetActive(false);
            BlackPanel.Play("Open");
        }
        else if (mainScroll.IsScoreNoTutorial != 8)
        {
            // Stage i maps to sign i and light i+1 (stage 0 lights 1). Stages 3, 6 and 9 advance
            // the tutorial Scenario instead while it runs. The coroutines are started on
            // mainScroll, so they belong to it and are not stopped when this screen is deactivated
            // below.
            for (int i = 0; i < AllGameStage.Length; i++)
            {
                if (AllGameStage[i].activeInHierarchy)
                {
                    AllGameStage[i].SetActive(false);
                    switch (i)
                    {
                        case 0:
                            {
                                mainScroll.StartCoroutine(mainScroll.LightEffectManager(1, true));
                                break;
                            }
                        case 1:
                            {
                                mainScroll.StartCoroutine(mainScroll.LightEffectManager(2, true));
                                break;
                            }

                        case 2:
                            {
                                mainScroll.StartCoroutine(mainScroll.LightEffectManager(3, true));
                                break;
                            }
                        case 3:
                            {
                                if (GlobalData.isTutorial == 1)
                                {
                                    mainScroll.StartCoroutine(mainScroll.Scenario());
                                }
                                else
                                {
                                    mainScroll.StartCoroutine(mainScroll.LightEffectManager(4, true));
                                }
                                break;
                            }

                        case 4:
                            {
                                mainScroll.StartCoroutine(mainScroll.LightEffectManager(5, true));
                                break;
                            }

                        case 5:
                            {
                                mainScroll.StartCoroutine(mainScroll.LightEffectManager(6, true));
                                break;
                            }

                        case 6:
                            {
                                if (GlobalData.isTutorial == 1)
                                {
                                    mainScroll.StartCoroutine(mainScroll.Scenario());
                                }
                                else
                                {
                                    mainScroll.StartCoroutine(mainScroll.LightEffectManager(7, true));
                                }
                                // The puddle is removed once stage 6 has been cleared.
                                Puddle.SetActive(false);
                                break;
                            }

                        case 7:
                            {
                                mainScroll.StartCoroutine(mainScroll.LightEffectManager(8, true));
                                break;
                            }

                        // Stage 9 can only be active after the stage 8 branch above has opened it.
                        case 9:
                            {
                                if (GlobalData.isTutorial == 1)
                                {
                                    mainScroll.StartCoroutine(mainScroll.Scenario());
                                }
                                else
                                {
                                    mainScroll.StartCoroutine(mainScroll.LightEffectManager(9, true));
                                }
                                break;
                            }

                        default:
                            break;
                    }

                }
            }
            gameObject.SetActive(false);
            BlackPanel.Play("Open");
        }
        else
        {
            // Marking the game as not first makes LoadingManager skip the loading window on the
            // reload.
            GlobalData.IsFirstGame = 0;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    /// <summary>
    /// Shows the character first and the stars 0.2 s later.
    /// </summary>
    public IEnumerator StartGameComplite()
    {
        Pers.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        Stars.SetActive(true);
    }
}
