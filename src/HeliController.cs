/*
 * Flies a helicopter-style craft from a throttle slider and a virtual joystick, switching between
 * level flight with vertical position frozen, a slow sink at low speed, and a gravity-driven free
 * fall. Update turns the throttle into a smoothed speed, clamps height, builds the rotation in rot
 * and drives the speedometer. calculateHeight runs every 0.1 s to show or hide the brake object.
 * The collision handlers sort each contact into a landing or a crash, and Blast swaps the craft
 * for a wreck once. Start must cache the Rigidbody before Update uses rig.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HeliController : MonoBehaviour
{
    public GameObject aircraft_obj;
    public GameObject blastObj;
    public Slider Throttle;
    public GameObject animationComp;
    public AnimationClip wingsRotate;
    public GameObject explosionPrefab;
    public AudioSource flyAudio;
    public AudioSource audioSFX;
    public AudioClip tireCollide;
    public AudioClip hitRingSound;
    public float speedBoost = 1f;
    public float maxHeight = 200f;
    public float brakeAppearHeight = 1.5f;
    public float freefallHeight = 5f;
    public GameObject x1Btn;
    public GameObject xxBtn;
    public GameObject btnHold;
    public float minHeight;
    public float displayV;
    public GameObject uiNeedle;
    public GameObject brakeObj;
    public Text modeText;

    /// <summary>
    /// When true, Update skips normal flight and only drives the water dive; in this class only
    /// Start writes it, setting it false.
    /// </summary>
    [HideInInspector]
    public bool hitWater;
    public Animator anim;
    public GameObject wreckedPlane;
    public GameObject planeCamera;
    public GameObject wreckedPlaneCamera;
    public Canvas belverixCanvas;

    private bool isHeight;
    private bool isBoost;
    private bool buttonHold;
    private bool freeFall;
    private bool depression;
    private bool enableTireSound;
    private Animation aircraftAnim;
    private Vector3 rot;
    private float speed;
    private Rigidbody rig;
    private float heightVal;
    private float speedForSound;
    private float depressionFactor;
    /// <summary>
    /// Designer values saved in Start, restored whenever the downward ray stops hitting water.
    /// </summary>
    private float initialMinHeight;
    private float initialBrakeAppearHeight;
    /// <summary>
    /// Smoothed joystick input: y drives pitch, x drives roll and yaw.
    /// </summary>
    private Vector2 joyPos;
    /// <summary>
    /// Guards Blast so the wreck spawns and the object is destroyed only once.
    /// </summary>
    private bool oneTime;
    #region Unity event system handler
    /// <summary>
    /// Invoked from a UI event, ignoring the data; while buttonHold is true, Update forces
    /// speedBoost to 0 as a brake.
    /// </summary>
    public void pressed(BaseEventData eventData)
    {
        buttonHold = true;
    }
    public void notpressed(BaseEventData eventData)
    {
        buttonHold = false;
    }
    #endregion

    void Start()
    {
        enableTireSound = false;
        hitWater = false;
        initialBrakeAppearHeight = brakeAppearHeight;
        initialMinHeight = minHeight;
        Application.targetFrameRate = 60;
        isBoost = false;
        rot = transform.localEulerAngles;
        getComponent();

        // calculateHeight first runs 0.1 s after Start, then every 0.1 s.
        InvokeRepeating("calculateHeight", 0.1f, 0.1f);
        Invoke("startSound", 0.3f);
        rig.GetComponent<Rigidbody>().useGravity = true;
        freeFall = false;
        depression = false;
        aircraftAnim = animationComp.GetComponent<Animation>();
		oneTime = true;
    }

    void startSound()
    {
        flyAudio.mute = false;
        flyAudio.Play();
    }

    void getComponent()
    {
        rig = aircraft_obj.GetComponent<Rigidbody>();
    }

    void Update()
    {
        //change text string
        if (!modeText.gameObject.activeInHierarchy)
            modeText.gameObject.SetActive(true);
        // Throttle above 0.5 shows Flying and (0.1, 0.5] shows Landing; at 0.1 or less it shows
        // Falling or Stop depending on freeFall. For example, 0.3 gives Landing.
        if (Throttle.value > 0.5f)
        {
            modeText.text = "Flying";
            modeText.color = Color.green;
        }
        else if (Throttle.value <= 0.5f && Throttle.value > 0.1f)
        {
            modeText.text = "Landing";
            modeText.color = Color.yellow;
        }
        else if (freeFall)
        {
            modeText.text = "Falling";
            modeText.color = Color.red;
        }
        else
        {
            modeText.text = "Stop";
            modeText.color = Color.black;
        }
       
       

        RaycastHit hit;

        // Over water both limits drop to -500, so neither the clamp nor the brake snap holds the
        // craft up. If the ray hits nothing, the previous limits stay.
        if (Physics.Raycast(transform.position, -Vector3.up, out hit))
        {
            if (hit.collider.tag == "Water")
            {
                minHeight = -500;
                brakeAppearHeight = -500;
            }
            else
            {
                minHeight = initialMinHeight;
                brakeAppearHeight = initialBrakeAppearHeight;

            }  
        }
        // Cancels physics velocity every frame unless falling or in water, so motion comes only
        // from Translate.
        if (!freeFall && !hitWater)
            rig.velocity = Vector3.zero;
      
        
        if(!hitWater)
        {
            if (!flyAudio.isPlaying)
                flyAudio.Play();

            // Eases toward throttle × boost × 0.7: full throttle gives 0.7, or 0.98 with boost
            // 1.4.
            speed = Mathf.Lerp(speed, Throttle.value * speedBoost * 0.7f, Time.deltaTime * 0.4f);
            // Snaps to zero, since Lerp alone only approaches 0.
            if (speed <= 0.05f && Throttle.value == 0)
                speed = 0f;

            // Engine pitch target: speed 0.98 with boost gives 1 + 0.98/11.2 ≈ 1.09, and speed 0.7
            // without boost gives 0.8 + 0.14 = 0.94.
            if (isBoost)
                speedForSound = 1 + (speed / 11.2f);
            else
                speedForSound = 0.8f + (speed / 5);

            flyAudio.pitch = Mathf.Lerp(flyAudio.pitch, speedForSound, Time.deltaTime);

            if (transform.position.y < minHeight)
                transform.position = new Vector3(transform.position.x, minHeight, transform.position.z);
            else if (transform.position.y >= maxHeight)
                transform.position = new Vector3(transform.position.x, maxHeight, transform.position.z);

            // The +0.25 keeps the animation running at zero speed.
            anim.speed = speed + 0.25f;

            if (speed > 0.1f)
            { 
                // Pitch input is taken only when pushing down or above y = 5, and only above speed
                // 0.3. Horizontal input is divided by 1.8 to soften turns.
                if (CnControls.SimpleJoystick.VerticalAxis.Value < 0 || transform.position.y > 5)
                {
                    if (speed > 0.3f)
                        joyPos.y = Mathf.Lerp(joyPos.y, CnControls.SimpleJoystick.VerticalAxis.Value, Time.deltaTime);
                }

                joyPos.x = Mathf.Lerp(joyPos.x, (CnControls.SimpleJoystick.HorizintalAxis.Value / 1.8f), Time.deltaTime);
            }
            else //prevent flipping plane when plane in thm position
            {
                joyPos.y = Mathf.Lerp(joyPos.y, 0, Time.deltaTime);
                joyPos.x = Mathf.Lerp(joyPos.x, 0, Time.deltaTime);
            }
            //depression simulation
            if (depression == true)
            {
                if (transform.position.y > (minHeight + 0.1f))
                {
                    // Sink rate is factor × 5 units/s. At speed 0.1 the factor is 1 + (1×1.4 + 1)
                    // = 3.4, giving 17 units/s. At 0.5 it is 2, giving 10 units/s. The sink stops
                    // within 0.1 of minHeight.
                    depressionFactor = 1f + ((1 - ((speed - 0.1f) / (0.4f))) * 1.4f + 1f);
                    transform.Translate(-Vector3.up * Time.deltaTime * depressionFactor * 5f);
                }

            }

            // Above speed 0.1 the craft holds altitude with gravity off and Y frozen; between 0.1
            // and 0.5 it also sinks.
            if (speed > 0.1f)
            {
                //just in case case where rigidbody not disable, when plane falling
                freeFall = false;
                rig.useGravity = false;
                rig.constraints = RigidbodyConstraints.FreezePositionY;

                if (speed <= 0.5f)
                    depression = true;
                else
                    depression = false;

            }
            else
            {
                //only when plane in the air
                if (rig.useGravity == false)
                {
                    // Free fall starts only if the craft was flying (gravity off) and is above
                    // freefallHeight. Lower down it just stays put without gravity.
                    if (transform.position.y > freefallHeight)
                    {
                        rig.useGravity = true;
                        rig.constraints = RigidbodyConstraints.None;
                        freeFall = true;
                        depression = false;

                    } 
                    
                }

                if (freeFall == false)
                {
                    // At exactly zero speed, a craft at or above brakeAppearHeight is set to that
                    // height.
                    if (transform.position.y >= brakeAppearHeight)
                    {
                        if (speed == 0)
                            transform.position = new Vector3(transform.position.x, brakeAppearHeight, transform.position.z);
                    }
                }
            }

            //calculate plane freefall logic
            if (freeFall == true)
            {
                // Free fall eases pitch toward 45° and rolls 2.5° per frame, about 150°/s at 60
                // fps.
                rot.x = Mathf.LerpAngle(rot.x, 45, Time.deltaTime * 1f);
                rot.z = rot.z - 2.5f;
            }
            else
            {
                if (speed > 0.5f)
                {
                    // Above speed 0.5, pitch follows the stick, up to ±30° at joyPos.y = ±1.
                    rot.x = Mathf.LerpAngle(rot.x, joyPos.y * 2 * 15, Time.deltaTime * 0.25f);
                }
                else
                    rot.x = Mathf.LerpAngle(rot.x, 0f, Time.deltaTime * 1f);
				
                // Forward speed is 75 × speed units/s, so speed 0.7 gives 52.5.
                transform.Translate(Vector3.forward * speed* Time.deltaTime * 75f);
                // Bank follows the stick up to ±30° only above freefallHeight; nearer the ground
                // the craft levels.
                if (transform.position.y > freefallHeight)
                    rot.z = Mathf.LerpAngle(rot.z, joyPos.x * 1f * -30f, Time.deltaTime * 2f);
                else
				{
					rot.z = Mathf.LerpAngle(rot.z, 0f, Time.deltaTime * 2f);
				}

                // The target is the current yaw plus joyPos.x × 25, so a held stick keeps turning.
                // joyPos.x peaks near 1/1.8 ≈ 0.56, an offset of about 14°.
                rot.y = Mathf.LerpAngle(rot.y, (joyPos.x * 0.5f * 50) + rot.y, Time.deltaTime * 2f);

                
              
            }

            // rot, seeded from the starting local angles in Start, is the only source of this
            // object's orientation.
            transform.localEulerAngles = rot;

            speedo();

            if (buttonHold == false)
            {
               
                // x1Btn being visible means boost is off, so speedBoost relaxes to 1; otherwise it
                // relaxes to 1.4.
                if (x1Btn.activeInHierarchy)
                    speedBoost = Mathf.Lerp(speedBoost, 1f, Time.deltaTime * 0.8f);
                else
                    speedBoost = Mathf.Lerp(speedBoost, 1.4f, Time.deltaTime * 0.8f);

                if (btnHold)
                    btnHold.SetActive(false);
            }
            else
            {
                // A zero boost makes the speed target zero, so the craft slows toward a stop.
                speedBoost = 0f;

                if (btnHold)
                    btnHold.SetActive(true);
            }

        }
        else
        {
            // In water the craft moves forward at a fixed 75 units/s with the same dive and roll
            // as free fall.
            transform.Translate(Vector3.forward * 1f* Time.deltaTime * 75f);
            rot.x = Mathf.LerpAngle(rot.x, 45, Time.deltaTime * 1f);
            rot.z = rot.z - 2.5f;
            transform.localEulerAngles = rot;
        }
            

    }

    /// <summary>
    /// Toggles brakeObj only when crossing brakeAppearHeight, with isHeight recording the last
    /// side. Rising above also releases buttonHold.
    /// </summary>
    void calculateHeight()
    {
        heightVal = transform.position.y;

        if (heightVal > brakeAppearHeight)
        {
            if (!isHeight)
            {
                isHeight = true;
                brakeObj.SetActive(false);
                buttonHold = false;
            }
        }
        else if (heightVal <= brakeAppearHeight)
        {
            if (isHeight)
            {
                isHeight = false;
                brakeObj.SetActive(true);
            }
        }


        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Flips boost and swaps x1Btn and xxBtn; Update later reads x1Btn to choose the resting boost.
    /// </summary>
    public void boostButton()
    {
        isBoost = !isBoost;
        if (isBoost)
        {
            speedBoost = 1.4f;

            x1Btn.SetActive(false);
            xxBtn.SetActive(true);
        }
        else
        {
            speedBoost = 1f;

            x1Btn.SetActive(true);
            xxBtn.SetActive(false);
        }
    }

    void speedo()
    {
        // Speed 0.7 gives displayV 140, and the needle turns to -70° about z.
        displayV = speed * 200;



        if (uiNeedle)
            uiNeedle.transform.eulerAngles = new Vector3(uiNeedle.transform.eulerAngles.x, uiNeedle.transform.eulerAngles.y, -displayV / 2);
    }

    void OnCollisionEnter(Collision other)
    {
        bool hitTire = false;

        // A landing needs a Wheels collider on this object touching an Airport-tagged object.
        foreach (ContactPoint point in other)
        {
            if (point.thisCollider.tag == "Wheels" && other.collider.tag == "Airport")
                hitTire = true;
        }

        if (hitTire == true)
        {
            if (!freeFall)
            {
                // The first wheel touch, usually the initial settle, is silent and only enables
                // the sound.
                if (enableTireSound)
                    audioSFX.PlayOneShot(tireCollide);
                else
                    enableTireSound = true;

                rig.useGravity = false;
                depression = false;
                rig.constraints = RigidbodyConstraints.FreezePositionY;
            }
            else
            {
                Blast();
            }
        }
        else
        {
            // Barrier contacts are ignored. Any other contact blasts if falling, or if moving
            // faster than 0.3.
            if (other.collider.tag != "Barrier")
            {
                if (!freeFall)
                {
                    if (speed > 0.3f)
                    {
                        Blast();
                    }
                }
                else
                {
                    //hit ground
                    Blast();
                }
            }
        }
    }

    void GameOver()
    {
        // Sets the static GameManager.GameOver flag.
        GameManager.GameOver = true;
    }

    public void Blast()
    {
		if (oneTime == true)
        {
            Instantiate(wreckedPlane, transform.position, transform.rotation);
            planeCamera.SetActive(false);
            // On the listed levels the canvas is pointed at the camera on the object tagged
            // BlastPlane.
            if (Application.loadedLevelName == "Level4" || Application.loadedLevelName == "Level8" || Application.loadedLevelName == "Level10" || Application.loadedLevelName == "Level11" || Application.loadedLevelName == "Level12")
            {
                wreckedPlaneCamera = GameObject.FindGameObjectWithTag("BlastPlane");
                belverixCanvas.worldCamera = wreckedPlaneCamera.GetComponent<Camera>();
            }
                

            // Destroy takes effect after this frame, so the next line still runs.
            Destroy(gameObject);
			oneTime = false;
        }
        
    }

    public void DisableModeText()
    {
        //mute modetext when unSubscribe the plane object
        modeText.gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        // Entering a TempDes-tagged trigger plays the ring sound.
        if (other.tag == "TempDes")
            audioSFX.PlayOneShot(hitRingSound);
    }

    void OnCollisionStay(Collision other)
    {
        bool hitTire = false;
        // Logs the other object's tag on every physics step of contact.
        Debug.Log(other.gameObject.tag);

        foreach (ContactPoint point in other)
        {
            // Any wheel contact, whatever it touches, cancels the low-speed sink.
            if (point.thisCollider.tag == "Wheels")
                hitTire = true;
        }

        if (hitTire == true)
            depression = false;
    }
}
