/*
 * Switches the scene's windows behind a black-panel fade, starts looping level music once across
 * scene loads, and shows the level-complete screen when a challenge reports completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject[] AllWindow;
    public GameObject LevelComplite;

    public Animator BlackPanel;

    [Space(10)]
    public AudioClip LevelMusic;
    public GameObject MusicBox;

    // Start is called before the first frame update
    void Start()
    {
        CheckMusic();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Looking up an object named "MusicBox" first lets a box kept by DontDestroy from an earlier
    /// load be reused instead of starting a second track.
    /// </summary>
    void CheckMusic()
    {
        if (MusicBox == null)
        {
            MusicBox = GameObject.Find("MusicBox");
            if (MusicBox == null)
            {
                GenerateMusicBox();
            }
        }
    }

    void GenerateMusicBox()
    {
        GameObject newMusicObj = new GameObject();
        newMusicObj.name = "MusicBox";

        newMusicObj.AddComponent<DontDestroy>();
        AudioSource audioSource = newMusicObj.AddComponent<AudioSource>();


        audioSource.clip = LevelMusic;
        audioSource.loop = true;
        audioSource.playOnAwake = true;
        audioSource.Play();

        MusicBox = newMusicObj;
    }

    public void NextStage(int oldStage, int newStage)
    {
        StartCoroutine(NextStageCorontine(oldStage, newStage));
    }

    public void StageComplite()
    {
        LevelComplite.SetActive(true);
        // The coroutine is started on this GameManager, so it belongs to it rather than to
        // LevelComplite.
        StartCoroutine(LevelComplite.GetComponent<LevelComplite_Manager>().StartGameComplite());
    }

    /// <summary>
    /// AllWindow indices are swapped after 0.5 s, while the panel is fully closed, then the panel
    /// opens on the new window.
    /// </summary>
    IEnumerator NextStageCorontine(int oldStage, int newStage)
    {
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);
        BlackPanel.Play("Open");
        AllWindow[oldStage].SetActive(false);
        AllWindow[newStage].SetActive(true);
    }
    /// <summary>
    /// Shows an interstitial, then moves from window 1 to window 2.
    /// </summary>
    public void PlayGame()
    {
        FindObjectOfType<Admob_Runner>().ShowInterstitial();
        NextStage(1, 2);
    }
}
