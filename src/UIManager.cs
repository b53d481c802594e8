/*
 * Drives the fishing scene's UI and game flow. A meter swings until the cast button is pressed,
 * and its angle at that moment picks a score sprite. After a fixed delay, the strike sequence
 * enables the fish and the tension bar. While reeling, holding the button fills the bar and
 * randomly drains fish health, and releasing it drains the bar. Overfilling the bar or keeping it
 * near empty for 2 s ends the game, and bringing the fish within 5 units of the boat plays the
 * catch. Freezes pass through stopTime and resumeTime, which share prevTimeValue, and rod health
 * is read and degraded through levelManager.instance.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public GameObject slider;
    public GameObject btnImg1;
    public GameObject btnImg2;
    public GameObject pressImg;
    public GameObject flare;
    public GameObject buttonParent;
    public GameObject reel;
    public GameObject blinkImg;
    public GameObject camera;
    public GameObject cameraDof;
    public GameObject strikeImg;
    public GameObject strikeImgPos;
    public GameObject progressBarParent;
    public GameObject helpPopUp;
    public GameObject helpPopUpRef;
    public GameObject boatPos;
    public GameObject fishingRod;
    public GameObject victoryRope;
    public GameObject originalRope;
    public GameObject waterSplatterImg;
    public GameObject pauseBtn;
    public GameObject pauseScreen;
    public GameObject boat;
    public GameObject buttonScoreImg;
    public GameObject buttonScoreImgRef;
    public GameObject gameOverPanel;
    public GameObject gameOverPanelRef;
    public GameObject noVideoAvailablePanel;
    public GameObject watchVideoBtn;
    public GameObject watchVideoBtn1;

    public Sprite[] buttonScore;
    public Material[] rodMats;

    public GameObject fishRod;
    public GameObject repairRodPopUp;

    public Sprite gameOverTwo;

    public Image progressBar;
    public Image victoryFadeScreen;

    public Image rodHealthSlider;
    public Text rodHealthText;

    private TextMesh fishDistance;

    public GameObject[] fishes;

    public Transform lastCylinderVictoryRope;
    public Transform position;

    public AudioSource reelSound;
    public AudioSource splashSound;
    public AudioSource castSound;
    public AudioSource throwSound;

    private Transform fishHealth;

    private GameObject fishHealthParent;

    private Image flareImage;

    /// <summary>
    /// Flare alpha in byte units (0–255). Update lowers it by 600 per second, so a full fade takes
    /// about 255 / 600 ≈ 0.43 s.
    /// </summary>
    private float alpha = 255;

    /// <summary>
    /// The parity picks the next swing direction: even counts swing to -45, odd counts to 45.
    /// </summary>
    private int sliderSwings;

    /// <summary>
    /// The parity picks which of the two cast-button images is shown.
    /// </summary>
    private int castImageSwaps;

    /// <summary>
    /// Counts blink toggles; a value of 8 or more unlocks reeling input in
    /// btnSequenceAfterFirstClick.
    /// </summary>
    private int blinkSteps;

    private int helpPopUpToggles;

    /// <summary>
    /// 0 means the bar overfilled and 1 means the line went slack; watchVideo reads it to pick how
    /// to revive.
    /// </summary>
    private int gameOverType;

    /// <summary>
    /// The time scale captured by stopTime and pause; resumeTime puts it back.
    /// </summary>
    private float prevTimeValue;

    private bool flareFading;
    private bool isClickedFirstTime;

    private bool strike;

    private bool helpPopUpBool;

    /// <summary>
    /// Set once the fish comes within 5 units of the boat; it shuts off all reeling, bar and
    /// game-over checks in Update.
    /// </summary>
    private bool moveFishToAnimatePoint;

    private bool victory;

    private bool onPointerDown;
    [HideInInspector]
    public bool strikeSequenceBool;

    /// <summary>
    /// Set once the cast has hidden the meter, so resume leaves it hidden.
    /// </summary>
    private bool sliderHidden;

    private Vector3 helpPopUpOriginalPos;

    private Vector3 gameOverPanelOriginalPos;

    /// <summary>
    /// The fish position saved when the slack-line game over starts; watchVideo puts the fish back
    /// there.
    /// </summary>
    private Vector3 fishLastPos;

    private int fishIndex;

    private int mainGoverOverType;

    /// <summary>
    /// Counts how long the bar stays at or below 0.05, using wall-clock time.
    /// </summary>
    private System.Diagnostics.Stopwatch watch;

    public GameObject helpscreen;
    public GameObject helpBtn;

    private bool sliderPosChecked;

    /// <summary>
    /// Keeps the slack-line game over from starting more than once; watchVideo clears it on revive.
    /// </summary>
    private bool isGameOverType1;
    void Start()
    {
        // The scene is reloaded by restartLevel without resetting time, and a game over leaves it
        // frozen, so the scale is set back to 1 here.
        Time.timeScale = 1f;
        // Saved so watchVideo can slide the game-over panel back off screen.
        gameOverPanelOriginalPos = gameOverPanel.transform.position;
        Destroy(GameObject.Find("music"));

        //rod repair
        StartCoroutine(checkRodRepair());
                

        //iTweens
        animateSlider();
        // Both of these reschedule themselves with Invoke until animateWhenCastClicked cancels
        // them.
        animateBtnCast();


        //loading content
        flareImage = flare.GetComponent<Image>();

        // Awake has already chosen fishIndex, and activeFish also activates the chosen fish.
        fishHealthParent = activeFish().transform.Find("fishPower").gameObject;
        fishHealth = activeFish().transform.Find("fishPower").Find("New Sprite");

        fishDistance = activeFish().transform.Find("fishPower").Find("New Text").GetComponent<TextMesh>();

        watch = new System.Diagnostics.Stopwatch();


        // set the rod material
        rodHealthText.text = levelManager.instance.activeRodHealth.ToString();
        // Health runs from 0 to 100 and the fill from 0 to 1; for example, 40 gives 0.4.
        rodHealthSlider.fillAmount = levelManager.instance.activeRodHealth / 100f;
        fishRod.GetComponent<Renderer>().material = rodMats[levelManager.instance.getActiveRodIndex];
    }



    private void Awake()
    {
        
     
        // The integer overload excludes its maximum, so the index runs from 0 to fishes.Length -
        // 1.
        fishIndex = UnityEngine.Random.Range(0, fishes.Length);
    }

    /// <summary>
    /// A rod with 0 health blocks play. The controls are hidden, the repair popup scales in, and
    /// time freezes.
    /// </summary>
    private IEnumerator checkRodRepair()
    {

        if (levelManager.instance.activeRodHealth == 0)
        {
            pauseBtn.SetActive(false);
            buttonParent.SetActive(false);
            flare.SetActive(false);
            reel.SetActive(false);
            slider.transform.parent.gameObject.SetActive(false);
            iTween.ScaleTo(repairRodPopUp, Vector3.one, Time.timeScale / 2f);

            // WaitForSeconds runs on scaled time. At scale 1 this waits 0.5 s, the length of the
            // scale-in, before freezing.
            yield return new WaitForSeconds(Time.timeScale / 2f);
            stopTime();
        }
        
    }

    public void openShop()
    {
        // The isShop flag is set before scene 1 loads, so that scene can read it.
        levelManager.instance.isShop = true;
        // Reset before leaving, as in home(): the repair popup and the loss screens freeze time.
        Time.timeScale = 1f;
        SceneManager.LoadScene(1);
    }

    public void waitForVideoComplete(int type)
    {
        // Only stores the type under the "watchVideoType" key; the revive itself happens in
        // watchVideo.
        PlayerPrefs.SetInt("watchVideoType", type);
    }

    public void watchVideo(int type)
    {
        // Type 0 repairs the rod to 10 health and restores the controls. Any other type revives
        // from a game over, following gameOverType.
        if (type == 0) 
        {
            levelManager.instance.activeRodHealth = 10;

            pauseBtn.SetActive(true);
            buttonParent.SetActive(true);
            flare.SetActive(true);
            reel.SetActive(true);
            slider.transform.parent.gameObject.SetActive(true);
            // Time resumes before the tween, so Time.timeScale / 2 reads the restored scale rather
            // than 0.
            resumeTime();
            iTween.ScaleTo(repairRodPopUp, Vector3.zero, Time.timeScale / 2f);

            rodHealthText.text = levelManager.instance.activeRodHealth.ToString();
            rodHealthSlider.fillAmount = levelManager.instance.activeRodHealth / 100f;
        }
        else
        {


            reelSound.Play();

            // After a slack line, the fish, its AI, its collider, the camera follow and the rod
            // are all restored, and the flag is cleared so the slack check can fire again.
            if (gameOverType == 1)
            {
                isGameOverType1 = false;
                helpPopUpBool = false;
                // The bar restarts at 0.5, well away from the 0.05 and 0.97 thresholds.
                progressBar.fillAmount = 0.5f;
                pauseBtn.SetActive(true);
                buttonParent.SetActive(true);
                flare.SetActive(true);
                reel.SetActive(true);

                activeFish().transform.position = fishLastPos;

                activeFish().GetComponent<fishAI>().enabled = true;
                camera.GetComponent<smoothLookAt>().enabled = true;
                activeFish().GetComponent<BoxCollider>().enabled = true;
                fishingRod.SetActive(true);


                resumeTime();
                iTween.MoveTo(gameOverPanel, gameOverPanelOriginalPos, Time.timeScale / 2);
            }
            else
            {
                // After an overfill, clearing helpPopUpBool re-arms the 0.97 check. Clearing
                // onPointerDown stops the bar from filling until the next press.
                helpPopUpBool = false;
                onPointerDown = false;
                progressBar.fillAmount = 0.5f;
                pauseBtn.SetActive(true);
                buttonParent.SetActive(true);
                flare.SetActive(true);
                reel.SetActive(true);
                



                resumeTime();
                iTween.MoveTo(gameOverPanel, gameOverPanelOriginalPos, Time.timeScale / 2);
            }
        }


    }

    /// <summary>
    /// Hides both popups and both video buttons and shows only the no-video notice.
    /// </summary>
    public void noVideoAvailable()
    {
        repairRodPopUp.SetActive(false);
        gameOverPanel.SetActive(false);
        watchVideoBtn.SetActive(false);
        watchVideoBtn1.SetActive(false);
        noVideoAvailablePanel.SetActive(true);
    }

    /// <summary>
    /// Brings back the two panels; the video buttons stay hidden.
    /// </summary>
    public void openGameOverPanelOnNOvideo() 
    {
        repairRodPopUp.SetActive(true);
        gameOverPanel.SetActive(true);
    }

    /// <summary>
    /// Called many times each frame. Every call reactivates the array entry and pins both forces.
    /// An entry named "GameObject" is treated as a wrapper, and its first child is returned
    /// instead.
    /// </summary>
    public GameObject activeFish()
    {
        fishes[fishIndex].SetActive(true);
        GameObject fish = fishes[fishIndex];

        if (fishes[fishIndex].name == "GameObject")
        {
            fish = fishes[fishIndex].transform.GetChild(0).gameObject;
        }
        // Pinned on the fish that is returned, whose fishAI is the one enabled and updated.
        fish.GetComponent<fishAI>().fishForce = 0.1f;
        fish.GetComponent<fishAI>().playerForce = 0.07f;
        return fish;
    }

    /// <summary>
    /// Passes the button state straight to the fish's own update.
    /// </summary>
    public void setActiveFishFunc(bool isDown)
    {
        activeFish().GetComponent<fishAI>().update(isDown);
    }

    public void stopTime() 
    {
        // Called twice without a resume in between, the second call would store 0 here.
        prevTimeValue = Time.timeScale;
        Time.timeScale = 0f;
        // The slack-line stopwatch runs on the wall clock; Update starts it again once time runs.
        watch.Stop();
    }

    public void resumeTime()
    {
        Time.timeScale = prevTimeValue;
    }

    /// <summary>
    /// Kept so that resume can stop the pending freeze.
    /// </summary>
    private IEnumerator pauseRoutine;

    public void pause()
    {
        // Saved now as well, so a resume before pauseHelper freezes time restores this scale.
        prevTimeValue = Time.timeScale;
        pauseRoutine = pauseHelper();
        StartCoroutine(pauseRoutine);
    }

    /// <summary>
    /// Hides the controls and scales the pause screen in. At scale 1 it freezes after 1 / 1.8 ≈
    /// 0.56 s, just after the 0.5 s scale.
    /// </summary>
    IEnumerator pauseHelper() {
        reelSound.Stop();
        pauseBtn.SetActive(false);
        buttonParent.SetActive(false);
        flare.SetActive(false);
        reel.SetActive(false);
        slider.transform.parent.gameObject.SetActive(false);
        helpBtn.SetActive(false);
        helpscreen.SetActive(false);
        iTween.ScaleTo(pauseScreen, Vector3.one, Time.timeScale / 2f);
        
        yield return new WaitForSeconds((Time.timeScale) / 1.8f);
        stopTime();
    }

    public void resume()
    {
        // A resume within the scale-in cancels the pending freeze.
        StopCoroutine(pauseRoutine);
        reelSound.Stop();
        pauseBtn.SetActive(true);
        buttonParent.SetActive(true);
        flare.SetActive(true);
        reel.SetActive(true);
        helpBtn.SetActive(true);
        helpscreen.SetActive(true);
        // Once the cast has hidden the meter, resuming does not bring it back.
        if (!sliderHidden)
        {
            slider.transform.parent.gameObject.SetActive(true);
        }
        // Resumed first, so the scale-out duration is not computed from a scale of 0.
        resumeTime();
        iTween.ScaleTo(pauseScreen, Vector3.zero, Time.timeScale / 2f);
    }

    /// <summary>
    /// Swaps the two cast images every second. An even count shows btnImg2 and an odd count shows
    /// btnImg1.
    /// </summary>
    private void animateBtnCast()
    {
        if (castImageSwaps % 2 == 0)
        {
            btnImg1.SetActive(false);
            btnImg2.SetActive(true);
        }
        else
        {
            btnImg1.SetActive(true);
            btnImg2.SetActive(false);
        }

        castImageSwaps++;
        Invoke("animateBtnCast", 1f);
    }


    /// <summary>
    /// Each call tweens for 2 s to the opposite end and reschedules after 2 s, so the meter swings
    /// continuously. The first swing goes to -45.
    /// </summary>
    private void animateSlider()
    {
        if (sliderSwings % 2 == 0)
        {
            iTween.RotateTo(slider, iTween.Hash("z", -45, "time", 2f, "easeType", iTween.EaseType.easeInOutSine));
        }
        else
        {
            iTween.RotateTo(slider, iTween.Hash("z", 45, "time", 2f, "easeType", iTween.EaseType.easeInOutSine));
        }

        sliderSwings++;
        Invoke("animateSlider", 2);
    }

    public void animateWhenCastClicked()
    {
       
        // The guard makes the cast run only once per scene.
        if (!isClickedFirstTime) 
        {
            isClickedFirstTime = true;
            Handheld.Vibrate();
            castSound.Play();
            throwSound.Play();
            // Cancelling the swing and stopping its tween freezes the meter where it is. Update
            // grades that angle on the next frame.
            CancelInvoke("animateSlider");
            iTween.Stop(slider);
            flare.SetActive(true);
            iTween.ScaleTo(flare, new Vector3(flare.transform.localScale.x + 1f,
                flare.transform.localScale.y + 1f, flare.transform.localScale.z + 1f), 0.5f);
            flareFading = true;
            iTween.PunchScale(buttonParent, new Vector3(buttonParent.transform.localScale.x,
                buttonParent.transform.localScale.y, buttonParent.transform.localScale.z), 0.5f);


            // Alpha 70 dims the reel and buttons until strikeSequence sets them back to 255.
            reel.GetComponentInChildren<Image>().color = new Color32(255, 255, 255, 70);
            buttonParent.GetComponentInChildren<Image>().color = new Color32(255, 255, 255, 70);
            CancelInvoke("animateBtnCast");
            btnImg1.SetActive(false);
            btnImg2.SetActive(false);
            btnImg1.GetComponentInParent<Image>().color = new Color32(255, 255, 255, 80);

            iTween.RotateBy(reel, iTween.Hash("z", 20, "time", 10));


            // Runs the timed follow-up: flare off, meter hidden, then blinking.
            StartCoroutine(animateWhenCastClickedPartner());
        }
     

    }




    // Update is called once per frame
    void Update()
    {

        
         // Runs once, on the first frame after the cast. DeltaAngle maps the euler z to -180..180;
         // for example, 350 becomes -10. The bands nest, so the tightest match wins. A value of -8
         // ends on sprite 0, -12 on sprite 1 and 10 on sprite 2. Outside -32..23, no sprite is
         // set.
         if(isClickedFirstTime && !sliderPosChecked)
        {
            sliderPosChecked = true;
            // half
            if (Mathf.DeltaAngle(0, slider.transform.localEulerAngles.z) > -32)
            {
                if (Mathf.DeltaAngle(0, slider.transform.localEulerAngles.z) < 23)
                {
                    buttonScoreImg.GetComponent<Image>().sprite = buttonScore[2];
                    iTween.MoveFrom(buttonScoreImg, buttonScoreImgRef.transform.position, 3f);
                    // full
                    if (Mathf.DeltaAngle(0, slider.transform.localEulerAngles.z) > -16)
                    {
                        if (Mathf.DeltaAngle(0, slider.transform.localEulerAngles.z) < 0)
                        {
                            buttonScoreImg.GetComponent<Image>().sprite = buttonScore[1];
                            iTween.MoveFrom(buttonScoreImg, buttonScoreImgRef.transform.position, 3f);
                            // full
                            if (Mathf.DeltaAngle(0, slider.transform.localEulerAngles.z) > -10.6)
                            {
                                if (Mathf.DeltaAngle(0, slider.transform.localEulerAngles.z) < -6.7)
                                {
                                    buttonScoreImg.GetComponent<Image>().sprite = buttonScore[0];
                                    iTween.MoveFrom(buttonScoreImg, buttonScoreImgRef.transform.position, 3f);

                                }
                            }
                        }
                    }
                }
            }
        }
        


        // called when cast button is pressed
        if (flareFading)
        {
            // Stops once alpha is at or below 1. The partner coroutine also turns fading off after
            // 0.4 s.
            if (alpha > 1) 
            {
                alpha -= Time.deltaTime * 600;
                flareImage.color = new Color32(255, 255, 255, (byte)alpha);
            }
            
        }

        // Reeling logic runs only after the strike sequence has started and before the catch
        // begins.
        if (progressBar.fillAmount <= 1 && progressBar.fillAmount >= 0 && strikeSequenceBool && !moveFishToAnimatePoint)
        {
            // The "f00" format gives no decimals, so a distance of 12.6 shows as "13M".
            fishDistance.text = Vector3.Distance(activeFish().transform.position, boatPos.transform.position).ToString("f00") + "M";
            if (!onPointerDown)
            {
                // Released, the bar loses 1/12 per second, so going from 0.5 to 0.05 takes 5.4 s.
                // Held, it gains 1/8 per second, so going from 0.5 to 0.97 takes 3.76 s.
                progressBar.fillAmount -= Time.deltaTime / 12f;
            }
            else
            {
                progressBar.fillAmount += Time.deltaTime / 8f;

                if (fishHealth.localScale.x > 0.01f)
                {
                    // random deplete
                    if (UnityEngine.Random.Range(0, 3) > 1)
                    {
                        fishHealth.localScale = new Vector3(fishHealth.localScale.x - Time.deltaTime / 20f, fishHealth.localScale.y, fishHealth.localScale.z);
                        // The bar moves by half the width it lost, which keeps one edge still for
                        // a sprite centred on its pivot.
                        fishHealth.localPosition = new Vector3(fishHealth.localPosition.x - Time.deltaTime / 40f, fishHealth.localPosition.y, fishHealth.localPosition.z);

                    }


                }

            }
            // The press prompt shows while the bar is below 0.7.
            if (progressBar.fillAmount >= 0.7f)
            {
                pressImg.SetActive(false);
            }
            else if (progressBar.fillAmount < 0.7f)
            {
                pressImg.SetActive(true);
            }


        }

        // Start on a running stopwatch does not reset it, so it counts continuously while the bar
        // stays at or below 0.05 and time runs.
        if (progressBar.fillAmount <= 0.05f  && strikeSequenceBool && !moveFishToAnimatePoint && Time.timeScale > 0f)
        {
            watch.Start();
        }


        // Any frame above 0.05 zeroes the count, so the 2 s must be continuous.
        if (progressBar.fillAmount > 0.05f && strikeSequenceBool && !moveFishToAnimatePoint)
        {
            watch.Reset();
        }



        // Starts the slack-line game over once, and never in the tutorial.
        if (watch.ElapsedMilliseconds > 2000 && !isGameOverType1 && !levelManager.instance.isTutorial())
        {
            isGameOverType1 = true;
            StartCoroutine(gameOver(1));
        }


        //check for help popup
        if (progressBar.fillAmount > 0.97f && !helpPopUpBool)
        {
            helpPopUpBool = true;
            progressBar.fillAmount = 0.5f;
            if (levelManager.instance.isTutorial())
            {
                helpPopUpfunc();
            }
            else 
            {
                StartCoroutine(gameOver(0));
            }
            

        }

        //called when fish is caught
        if (!moveFishToAnimatePoint && Vector3.Distance(activeFish().transform.position, boatPos.transform.position) < 5f)
        {
            moveFishToAnimatePoint = true;
            reelSound.Stop();

            Handheld.Vibrate();
            fishHealthParent.SetActive(false);
            activeFish().GetComponent<BoxCollider>().enabled = false;
            activeFish().GetComponent<Rigidbody>().isKinematic = true;
            activeFish().GetComponent<fishAI>().enabled = false;
            activeFish().GetComponent<fishAI>().StopAllCoroutines();
            // The 6 s tween matches the 6 s Invoke below, so the catch animation starts on
            // arrival.
            iTween.MoveTo(activeFish(), boatPos.transform.position, 6f);
            camera.GetComponent<smoothLookAt>().offset.y = 3f;
            Invoke("moveFishToAnimatePointFunc", 6f);
            
        }

    }



    /// <summary>
    /// Flips the fish, hands it back to physics and launches it upward with a force of 850. After
    /// 0.5 s, time slows to 0.4 while victoryScreen plays.
    /// </summary>
    void moveFishToAnimatePointFunc()
    {
        Time.timeScale = 1;
        splashSound.Play();
        buttonParent.SetActive(false);
        progressBarParent.SetActive(false);
        reel.SetActive(false);
        fishingRod.SetActive(false);

        pauseBtn.SetActive(false);



        activeFish().transform.eulerAngles = new Vector3(90, 0, 0);
        activeFish().GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        activeFish().GetComponent<Rigidbody>().isKinematic = false;
        activeFish().GetComponent<Rigidbody>().useGravity = true;
        activeFish().GetComponent<Rigidbody>().AddForce(Vector3.up * 850f);


        camera.GetComponent<smoothLookAt>().speed = 2;

        Invoke("slowdownTime", .5f);
        StartCoroutine(victoryScreen());


    }

    void slowdownTime()
    { 
        Time.timeScale = 0.4f;
    }

    /// <summary>
    /// Moves 2 × deltaTime of the remaining way on each step and repeats every 0.01 s until alpha
    /// drops below 0.1.
    /// </summary>
    void FadeToClear()
    {
        victoryFadeScreen.color = Color.Lerp(victoryFadeScreen.color, Color.clear, 2 * Time.deltaTime);
        if (victoryFadeScreen.color.a < 0.1f)
        {
            CancelInvoke("FadeToClear");
        }
        else {
            Invoke("FadeToClear", 0.01f);
        }
    }

    /// <summary>
    /// The Lerp only approaches white, so the 0.999 threshold is what ends the loop. victoryScreen
    /// also cancels it after 1.2 s.
    /// </summary>
    public void FadeToWhite()
    {
        victoryFadeScreen.color = Color.Lerp(victoryFadeScreen.color, Color.white, 2 * Time.deltaTime);
        if (victoryFadeScreen.color.a > 0.999f)
        {
            CancelInvoke("FadeToWhite");
        }
        else
        {
            Invoke("FadeToWhite", 0.01f);
        }
    }

    IEnumerator victoryScreen()
    {
        // A catch also wears the rod down.
        levelManager.instance.degradeRodHealth();
        Time.timeScale = 1;
        yield return new WaitForSeconds(1f);
        // After slowdownTime, these waits run on the slowed clock.
        FadeToWhite();
        yield return new WaitForSeconds(1.2f);
        CancelInvoke("FadeToWhite");
        FadeToClear();

       
        helpBtn.SetActive(false);
        helpscreen.SetActive(false);



       
        activeFish().SetActive(false);
        originalRope.SetActive(false);
        fishingRod.SetActive(true);

        activeFish().GetComponent<Rigidbody>().isKinematic = true;
        // The fish now hangs from the victory rope's last segment at the marker's pose. Taken
        // once: a fish taken out of its wrapper is no longer found there.
        Transform fish = activeFish().transform;
        fish.SetParent(lastCylinderVictoryRope);

        fish.position = position.position;
        fish.rotation = position.rotation;
        fish.localScale = position.localScale;

        victoryRope.SetActive(true);
        waterSplatterImg.SetActive(true);
        iTween.MoveAdd(waterSplatterImg, iTween.Hash("y", 100f, "time", 20));
        // Swaps to the depth-of-field camera for the victory shot.
        camera.SetActive(false);
        cameraDof.SetActive(true);

        // Hands over to the victoryUI component on this same object.
        GetComponent<victoryUI>().runSequence();

    }

    /// <summary>
    /// Type 0 (overfill) slides the panel in and freezes. Type 1 (slack) waits until the fish is
    /// not animating, retrying every 0.5 s. It then swims the fish 25 units back along z and shows
    /// the gameOverTwo panel after 6 s.
    /// </summary>
    IEnumerator gameOver(int type)
    {
        gameOverType = type;
        reelSound.Stop();
        Handheld.Vibrate();
        if (type == 0) 
        {
            levelManager.instance.degradeRodHealth();
            pauseBtn.SetActive(false);
            buttonParent.SetActive(false);
            flare.SetActive(false);
            reel.SetActive(false);
            slider.transform.parent.gameObject.SetActive(false);
            iTween.MoveTo(gameOverPanel, gameOverPanelRef.transform.position, .5f);

            // Waits out the 0.5 s slide before freezing, because WaitForSeconds stops once time is
            // frozen.
            yield return new WaitForSeconds(.5f);
            stopTime();
        }
        else if (!activeFish().GetComponent<fishAI>().isAnimating)
        {
            // Saved so watchVideo can put the fish back on revive.
            fishLastPos = activeFish().transform.position;
            levelManager.instance.degradeRodHealth();
            
            camera.GetComponent<smoothLookAt>().enabled = false;
            activeFish().GetComponent<fishAI>().StopAllCoroutines();
            activeFish().GetComponent<fishAI>().enabled = false;

            activeFish().GetComponent<BoxCollider>().enabled = false;

            fishingRod.SetActive(false);
            StartCoroutine(playSoundTimes());
            iTween.MoveAdd(activeFish(), iTween.Hash("z", -25, "time", 4, "easeType", iTween.EaseType.easeInOutSine));

            pauseBtn.SetActive(false);
            buttonParent.SetActive(false);
            flare.SetActive(false);
            reel.SetActive(false);
            slider.transform.parent.gameObject.SetActive(false);
            yield return new WaitForSeconds(6);
            // The sprite override is not cleared by this code, so a later overfill panel keeps
            // this sprite.
            gameOverPanel.GetComponent<Image>().overrideSprite = gameOverTwo;
            iTween.MoveTo(gameOverPanel, gameOverPanelRef.transform.position, .5f);

            yield return new WaitForSeconds(.5f);
            stopTime();
        }
        else 
        {
            yield return new WaitForSeconds(.5f);
            StartCoroutine(gameOver(1));
        }
        



    }
    /// <summary>
    /// Read and raised only by playSoundTimes, and never reset.
    /// </summary>
    int soundCount;

    /// <summary>
    /// Plays the splash only while soundCount is below 1. The first call plays it and sets the
    /// count to 1 after 2.5 s, so the follow-up call and any later calls in the scene play nothing.
    /// </summary>
    IEnumerator playSoundTimes()
    {
        if (soundCount < 1)
        { 
            splashSound.Play();
            yield return new WaitForSeconds(2.5f);
            soundCount++;
            StartCoroutine(playSoundTimes());
        }

    }

    /// <summary>
    /// Toggles on helpPopUpToggles parity: even calls open help and freeze after the 1.5 s slide,
    /// odd calls close it and resume.
    /// </summary>
    public void helpPopUpfunc()
    {
        if (helpPopUpToggles % 2 == 0)
        {
            progressBarParent.SetActive(false);
            progressBar.fillAmount = 0.5f;
            // The position is taken on each open, so closing returns the popup to where it stood.
            helpPopUpOriginalPos = helpPopUp.transform.position;
            iTween.MoveTo(helpPopUp, helpPopUpRef.transform.position, 1.5f);
            // The freeze is timed to the 1.5 s slide, because the slide would stall once time
            // stops.
            Invoke("stopTime", 1.5f);
        }

        else
        {
            progressBarParent.SetActive(true);
            progressBar.fillAmount = 0.5f;
            resumeTime();
            iTween.MoveTo(helpPopUp, helpPopUpOriginalPos, 1.5f);
            // Re-arms the 0.97 check in Update.
            helpPopUpBool = false;
        }
        helpPopUpToggles++;

    }

    /// <summary>
    /// Timeline after the cast: the flare is hidden at 0.4 s, the meter at 3.4 s, and blinking
    /// starts at 5.4 s. With eight 0.7 s steps, reeling unlocks about 11 s after the cast.
    /// </summary>
    IEnumerator animateWhenCastClickedPartner()
    {
        reelSound.Play();
        yield return new WaitForSeconds(.4f);
        flareFading = false;
        flare.SetActive(false);
        // Scales the hidden flare back to 1 so it does not keep the enlarged size.
        iTween.ScaleTo(flare, Vector3.one, .1f);
        yield return new WaitForSeconds(3);
        
        slider.transform.parent.gameObject.SetActive(false);
        sliderHidden = true;
        yield return new WaitForSeconds(2);
        animateBlink();
        reelSound.Stop();


    }

    /// <summary>
    /// Eight steps 0.7 s apart (5.6 s); blinkSteps reaching 8 is what unlocks reeling.
    /// </summary>
    public void animateBlink()
    {
        if (blinkSteps < 8)
        {
            if (blinkSteps % 2 == 0)
            {

                blinkImg.SetActive(true);
            }
            else
            {
                blinkImg.SetActive(false);
            }
            Invoke("animateBlink", 0.7f);
            blinkSteps++;
        }
        else
        {
            CancelInvoke("animateBlink");
        }



    }
    
    /// <summary>
    /// Called When Button is Clicked
    /// </summary>
    /// <param name="pointerDown">BTN state</param>
    public void btnSequenceAfterFirstClick(bool pointerDown)
    {
        // The first call of any kind starts the 25 s strike countdown, and the strike flag keeps
        // it from starting again.
        if (!strike)
        {
            StartCoroutine(strikeSequence());
            strike = true;
            Handheld.Vibrate();
            reelSound.Play();
        }


        // Input before blinking finishes (blinkSteps of 8) is ignored apart from the strike start
        // above.
        if (blinkSteps > 7)
        {
         

            onPointerDown = pointerDown;
            if (pointerDown)
            {
                // Turning the image off and on again in the same call runs its OnDisable and
                // OnEnable again.
                blinkImg.SetActive(false);
                blinkImg.SetActive(true);
                // Each shake has its own one-in-three chance. At scale 1, the rod shake lasts
                // Time.timeScale / 0.5 = 2 s.
                if (UnityEngine.Random.Range(0,3) > 1 && strikeSequenceBool && !moveFishToAnimatePoint)
                {
                    iTween.ShakePosition(fishingRod, iTween.Hash("z", 0.05f, "time", Time.timeScale / 0.5f));
                }
                if (UnityEngine.Random.Range(0, 3) > 1 && strikeSequenceBool && !moveFishToAnimatePoint)
                {
                    iTween.ShakePosition(camera, iTween.Hash("z", 0.1f, "time", Time.timeScale / 2.5f));
                }

                if (!moveFishToAnimatePoint)
                {
                    iTween.ShakePosition(progressBarParent, iTween.Hash("x", 7, "time", Time.timeScale / 3f));
                    // Stopping the reel first keeps a new rotation from stacking on the one still
                    // running; the direction follows the press state.
                    iTween.Stop(reel);
                    iTween.RotateBy(reel, iTween.Hash("z", 3, "time", 20));
                }
                
            }
            else
            {

                if (!moveFishToAnimatePoint)
                {
                    iTween.Stop(reel);
                    iTween.RotateBy(reel, iTween.Hash("z", -3, "time", 20));
                }
                blinkImg.SetActive(true);
                blinkImg.SetActive(false);
            }
        }

    }

    IEnumerator strikeSequence()
    {
        Handheld.Vibrate();
        // Captured before the strike image moves, so it can be sent back at the end.
        Vector3 originalPos = strikeImg.transform.position;
        // Scaled wait, so pauses and freezes stretch it.
        yield return new WaitForSeconds(25);
        pressImg.SetActive(true);
        camera.GetComponent<smoothLookAt>().enabled = true;
        camera.GetComponent<smoothLookAt>().target = activeFish().transform;
        camera.GetComponent<smoothLookAt>().offset.y = 0;
        reel.GetComponentInChildren<Image>().color = new Color32(255, 255, 255, 255);
        buttonParent.GetComponentInChildren<Image>().color = new Color32(255, 255, 255, 255);
        btnImg1.GetComponentInParent<Image>().color = new Color32(255, 255, 255, 255);
        iTween.ShakePosition(camera, iTween.Hash("x", -0.3f, "time", 1.5f));
        iTween.MoveTo(strikeImg, strikeImgPos.transform.position, 1.5f);
        iTween.MoveAdd(camera, iTween.Hash( "z",-2f, "time", 6));
        progressBarParent.SetActive(true);
        activeFish().GetComponent<fishAI>().enabled = true;
        fishHealthParent.SetActive(true);
        // Opens the reeling, drain and game-over logic in Update.
        strikeSequenceBool = true;
        Handheld.Vibrate();
        Handheld.Vibrate();
        Handheld.Vibrate();
        Handheld.Vibrate();
        Handheld.Vibrate();
        Handheld.Vibrate();

        if (!reelSound.isPlaying) 
        {
            reelSound.Play();
        }
        yield return new WaitForSeconds(9);
        // The strike image returns 9 s after it arrives.
        iTween.MoveTo(strikeImg, originalPos, 1f);
    }

    public void restartLevel()
    {
        // Loads scene 3 without resetting the time scale; Start resets it.
        SceneManager.LoadScene(3);
    }

    public void home()
    {
        // Unfreezes before loading, because the game-over and pause screens leave time at 0.
        Time.timeScale = 1f;
        SceneManager.LoadScene(1);
    }

}
