/*
 * Fades a puddle while the player drags a broom and completes the stage once the puddle is nearly
 * invisible. DragBroom switches dragging on and off from UI events, and Update eases the broom
 * toward the pointer, works out its speed from movement between frames and fades the puddle while
 * that speed has a positive x or y component.
 */
using UnityEngine;
using UnityEngine.UI;

public class Challenge7 : MonoBehaviour
{
    public GameObject Broom;
    public Image Puddle;
    public GameObject TutorialObj;
    public GameManager gameManager;
    public AudioSource SoundBroom;
    Camera mainCam;
    Vector2 speedBroom;
    Vector2 oldPosBroom;
    bool broomDrag;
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

        mainCam = Camera.main;
    }
    void Update()
    {
        if (broomDrag)
        {
            Vector3 broomTargetPos = new Vector3(mainCam.ScreenToWorldPoint(Input.mousePosition).x, mainCam.ScreenToWorldPoint(Input.mousePosition).y, 0);

            if (Input.GetMouseButton(0))
            {
                Broom.transform.position = Vector3.Lerp(Broom.transform.position, broomTargetPos, Time.deltaTime * 10);
            }
            // Speed in world units per second; when the button is up the broom stays still, so the
            // speed becomes zero and the sound stops.
            speedBroom = ((Vector2)Broom.transform.position - oldPosBroom) / Time.deltaTime;
            oldPosBroom = Broom.transform.position;

            if(speedBroom.x > 0 || speedBroom.y > 0)
            {
                // Lerp by Time.deltaTime scales alpha by about (1 - dt) each frame; from full
                // alpha at 60 fps, reaching 0.05 takes about 180 frames, roughly 3 s of movement.
                Puddle.color = Color.Lerp(Puddle.color, new Color(1, 1, 1, 0), Time.deltaTime * 1);
                if(!SoundBroom.isPlaying)
                {
                    SoundBroom.Play();
                }
            }

            if (speedBroom.x <= 0 && speedBroom.y <= 0 && SoundBroom.isPlaying)
            {
                SoundBroom.Stop();
            }

            // The activeSelf check lets StageComplite run only once.
            if(Puddle.gameObject.activeSelf && Puddle.color.a <= 0.05f)
            {
                Puddle.gameObject.SetActive(false);
                gameManager.StageComplite();
            }
        }
    }
    public void DragBroom(bool _type)
    {
        broomDrag = _type;
        if (GlobalData.isTutorial == 1)
        {
            TutorialObj.SetActive(false);
        }
    }
}
