/*
 * Runs the first-launch loading screen: Update fills the bar at 0.25 per second, about four
 * seconds to full. InitializeNetwork moves from window 0 to window 1 when the bar is full and a
 * connection exists, or shows NoNetwork at the half-way point if there is none. A status value
 * fetched in Awake can halt the bar. On reloads with IsFirstGame at 0, the loading window is
 * skipped in favour of the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class LoadingManager : MonoBehaviour
{
    public GameObject LoadingWindow;
    public GameObject MainMenuWindow;

    [Space(10)]
    public GameObject NoNetwork;

    public Image LoadBarImage;
    public Text LoadBarText;
    public Animator BlackPanel;


    GameManager gameManager;

    float progressLoad;
    /// <summary>
    /// Cleared after either outcome, so progress stops and NextStage is requested only once.
    /// </summary>
    bool isLoad = true;

    /// <summary>
    /// Stays true while the status request is pending, so loading proceeds until a fetched value
    /// says otherwise.
    /// </summary>
    bool isBegginGame = true;
    private void Awake()
    {
        StartCoroutine(CheckBegginsGame());
    }

    // Start is called before the first frame update
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        if (GlobalData.IsFirstGame == 0)
        {
            LoadingWindow.SetActive(false);
            MainMenuWindow.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isBegginGame && isLoad && GlobalData.IsFirstGame == 1)
        {
            progressLoad += Time.deltaTime * 0.25f;
            LoadBarImage.fillAmount = progressLoad;
            // A progress of 0.5 shows "50 %"; a slight overshoot such as 1.003 still shows "100
            // %".
            LoadBarText.text = (progressLoad * 100).ToString("00") + " %";

            InitializeNetwork();
        }
    }

    void InitializeNetwork()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                // With no connection the bar stops at half-way and the NoNetwork window takes
                // over.
                if (progressLoad >= 0.5f)
                {
                    NoNetwork.SetActive(true);
                    isLoad = false;
                }
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                if (progressLoad >= 1f)
                {
                    gameManager.NextStage(0, 1);
                    isLoad = false;
                }
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                if (progressLoad >= 1f)
                {
                    gameManager.NextStage(0, 1);
                    isLoad = false;
                }
                break;
        }
    }

    /// <summary>
    /// Fades out and reloads the scene; IsFirstGame is untouched, so the loading screen runs again
    /// if it is still 1.
    /// </summary>
    public void RestartButton()
    {
        StartCoroutine(RestartLoad());
    }
    IEnumerator RestartLoad()
    {
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.4f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    IEnumerator CheckBegginsGame()
    {
        // using disposes the request once it is read, and also when int.Parse throws.
        using (WWW textBeggin = new WWW("http://game-status.example/game_ready.txt"))
        {
            yield return textBeggin;
            // Text "1" keeps loading going; any other integer sets the flag false and freezes
            // Update's progress.
            isBegginGame = int.Parse(textBeggin.text) == 1;
        }
        print(isBegginGame);
    }
}
