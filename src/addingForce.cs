/*
 * Drives a fishing-rod scene: the object this sits on swings idly on a random timer, while a
 * rope-end rigidbody is pulled toward the active fish every physics step. After ten seconds that
 * rigidbody is made light and gravity-free so the pull dominates. The first call to sequenceOne
 * stops the swinging, jerks the rod and camera and slows time. Half a second later it swaps the
 * temporary rope for the original one, and a second after that time runs at triple speed and the
 * level spawner is told to correct.
 */
using UnityEngine;

public class addingForce : MonoBehaviour {
    public UIManager manager;
    public GameObject lastCylinder;
    public GameObject fishingRodAnchor;
    public GameObject tempRope;
    public GameObject originalRope;
    public GameObject originalRopeNewPos;
    public GameObject fishPos;
    public GameObject mainCamera;
    /// <summary>
    /// Starting pitch of the rod anchor, restored at the end of the sequence.
    /// </summary>
    private float initialRodPitch;
    public float force;
    private Rigidbody body;
    private int idleSwings;
    /// <summary>
    /// Guards sequenceOne so calls after the first do nothing.
    /// </summary>
    private bool sequenceStarted;
    public levelSpawner levels;
    // Start is called before the first frame update
    void Start() {
        sequenceStarted = false;
        // fishPos must be set here, since FixedUpdate reads it every physics step.
        fishPos = manager.activeFish();
        
        initialRodPitch = fishingRodAnchor.transform.eulerAngles.x;

        body = lastCylinder.GetComponent<Rigidbody>();
        fishingRodIdle();
        Invoke("changeLastCylinderPhysics", 10f);
    }

    private void changeLastCylinderPhysics(){
        //Change the lastCylinder behavior after a time, so the pulling makes much more sense
        body.mass = 0.1f;
        body.drag = 0.01f;
        body.useGravity = false;        
    }

    public void addSomeForce(){
        body.AddForce(Vector3.right * force);
    }

    private void fishingRodIdle(){
        // Even counts tilt by plus 5 degrees and odd counts by minus 5, so the rod rocks back and
        // forth.
        if(idleSwings % 2 == 0){
            iTween.RotateTo(gameObject, new Vector3(transform.eulerAngles.x + 5f, transform.eulerAngles.y, transform.eulerAngles.z), 1f);
        }else{
            iTween.RotateTo(gameObject, new Vector3(transform.eulerAngles.x - 5f, transform.eulerAngles.y, transform.eulerAngles.z), 1f);
        }
        
        idleSwings++;
        // Reschedules itself, so the loop runs until sequenceOne cancels it.
        Invoke("fishingRodIdle", Random.Range(0.5f, 2f));
    }

    public void sequenceOne(){
        if(!sequenceStarted){
            CancelInvoke("fishingRodIdle");
            iTween.RotateTo(fishingRodAnchor, new Vector3(fishingRodAnchor.transform.eulerAngles.x + 50f, fishingRodAnchor.transform.eulerAngles.y, fishingRodAnchor.transform.eulerAngles.z), 0.5f);
            iTween.RotateTo(mainCamera, new Vector3(mainCamera.transform.eulerAngles.x - 30f, mainCamera.transform.eulerAngles.y, mainCamera.transform.eulerAngles.z), 0.5f);
            // Invoke delays follow scaled time, so with timeScale at 0.6 this half-second wait
            // lasts about 0.83 real seconds.
            Invoke("sequenceOnePart", 0.5f);
            Time.timeScale = 0.6f;
            sequenceStarted = true;
        }
    }

    private void changeTime(){
        Time.timeScale = 3f;
        levels.setCorrection();
    }

    private void sequenceOnePart(){
        tempRope.SetActive(false);
        // Takes back the 30 degrees the camera was raised, slowly over 14 seconds.
        iTween.RotateTo(mainCamera, new Vector3(mainCamera.transform.eulerAngles.x + 30f, mainCamera.transform.eulerAngles.y, mainCamera.transform.eulerAngles.z), 14f);
        Invoke("changeTime", 1f);
        iTween.RotateTo(fishingRodAnchor, new Vector3(initialRodPitch, fishingRodAnchor.transform.eulerAngles.y, fishingRodAnchor.transform.eulerAngles.z), 0.5f);
        iTween.RotateTo(originalRope, new Vector3(originalRopeNewPos.transform.eulerAngles.x, originalRopeNewPos.transform.eulerAngles.y, originalRopeNewPos.transform.eulerAngles.z), 2f);
        originalRope.SetActive(true);
    }

    private void FixedUpdate(){
        // The direction is normalized, so the pull has the same strength at any distance from the
        // fish.
        body.AddForce((fishPos.transform.position - lastCylinder.transform.position).normalized * 1200f * Time.smoothDeltaTime);
    }
}
