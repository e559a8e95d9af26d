/*
 * Drives the player's motorcycle each frame: it moves forward on x at speed / 3 units per second,
 * steers on z from a tilt value, makes the main camera follow, and writes speed, distance, time at
 * or above 100 and score to the HUD. Other code changes speed through Accelerate and Decrease,
 * which keep it between 20 and a maximum set per model. A "Prevent Transport" trigger below 80
 * only knocks speed back to 20. One at 80 or more is a crash: the models hide, the camera gets
 * physics, ScoreSoluter.Solute runs and _Loose freezes time two seconds later. Once _isCrush is
 * set, Update does nothing but keep the motor sound playing.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MotoController : MonoBehaviour
{
    private const float START_SPEED = 20.0f;
    private const float ERROR_SPEED = 3.0f;
    private const float HIGHT_SPEED = 100.0f;
    /// <summary>
    /// The speedometer needle angle is this minus speed, so 20 kmh points at 140 degrees and 160
    /// kmh at 0.
    /// </summary>
    private const float ERROR_SPEEDOMETER = 160.0f;

    public GameObject canvasLoose;
    public GameObject canvasCrush;
    public GameObject men;
    public GameObject[] modelsMotos;

    private Text    textSpeed;
    private Text    textDistance;
    private Text    textHightSpeedTime;
    private Text    textCar;
    public ScoreSoluter ss;

    private GameObject  _camera;
    private GameObject  _arrow;

    private AudioSource _motorSound;
    public  AudioSource _brokenGlass;
    public  AudioSource _collide;

    public  AudioSource _sign1;
    public  AudioSource _sign2;
    public  AudioSource _sign3;

    /// <summary>
    /// Static so GlobalShifter can move it with the world; the distance readout is measured from
    /// it.
    /// </summary>
    public static float _startPositionX;

    private float   _maxSpeed;
    private float   _accelerationCoefficient;

    /// <summary>
    /// _hightSpeedTimeRemembered holds Time.time at the start of the current stretch at or above
    /// 100, and _lastSpeedTime holds the total of the stretches already finished.
    /// </summary>
    private float   _hightSpeedTimeRemembered;
    private float   _lastSpeedTime;

    /// <summary>
    /// True while the bike is outside the allowed z band; Accelerate ignores input then.
    /// </summary>
    private bool    _isAboutBoard;
    private bool    _isCrush;
    private bool    _isNoSound;
    private bool    _isHightSpeedTimeRemembered;

    /// <summary>
    /// Tilt value, set in the Inspector or, with useAccelerometr, read from the device each frame;
    /// it drives yaw, camera roll and sideways z movement.
    /// </summary>
    [Range(-1, 1)]
    public  float   acceleration;
    public  bool    useAccelerometr;

    [HideInInspector]
    public  float   speed;
    [HideInInspector]
    public  bool    isReared;

    private void Awake()
    {
        try
        {
            _Initialization();
        }
        catch (Exception ex)
        {
        }
	}

    private void Start()
    {
        _arrow = GameObject.FindWithTag("Speedometer Arrow");
    }
	
	private void Update()
    {
        if(CommonData.gameMusic == 1)
            if (!_motorSound.isPlaying)
                _motorSound.Play();

        try
        {
            if (_isCrush)
                return;

            // _UpdateData reads the position _Move has just written, and the camera follows the
            // position and tilt set this frame.
            _Move();
            _UpdateData();
            _Rotation();
            _CameraMove();
            _CameraRotation();

            _UpdateSound();

            _Speedometer();
        }
        catch (Exception ex)
        {
        }
	}

    private void OnTriggerEnter(Collider other)
    {
        try
        {
            if (other.tag.Equals("Prevent Transport"))
            {
                // Below 80 the hit is survivable: a collide sound and one of three random sign
                // sounds play, and speed drops back to START_SPEED.
                if (speed < 80.0f)
                {
                    if (!_collide.isPlaying)
                        if(CommonData.gameMusic == 1)
                            _collide.Play();

                    // Random.Range with ints excludes the upper bound, so only 0, 1 or 2 come out.
                    switch(UnityEngine.Random.Range(0, 3))
                    {
                        case 0: if (!_sign1.isPlaying) if(CommonData.gameMusic == 1) _sign1.Play(); break;
                        case 1: if (!_sign2.isPlaying) if(CommonData.gameMusic == 1) _sign2.Play(); break;
                        case 2: if (!_sign3.isPlaying) if(CommonData.gameMusic == 1) _sign3.Play(); break;
                        default: if (!_sign1.isPlaying) if(CommonData.gameMusic == 1) _sign1.Play(); break;
                    }

                    speed = START_SPEED;

                    return;
                }

                canvasCrush.SetActive(true);

                if (!_brokenGlass.isPlaying)
                    if(CommonData.gameMusic == 1)
                        _brokenGlass.Play();

                this.men.SetActive(false);

                foreach (GameObject mod in modelsMotos)
                    mod.SetActive(false);

                _isCrush = true;
                _isNoSound = true;

                if(CommonData.gameMusic == 1)
                    _motorSound.volume = 0.0f;

                // Disabling the collider stops further triggers; the camera's now non-kinematic
                // Rigidbody is pushed by speed * 2 on each axis, for example 180 at 90 kmh.
                GetComponent<BoxCollider>().enabled = false;
                Rigidbody rigidbody = _camera.GetComponent<Rigidbody>();
                rigidbody.isKinematic = false;
                rigidbody.AddForce(new Vector3(speed * 2.0f, speed * 2.0f, speed * 2.0f));

                ss.Solute();

                Invoke("_Loose", 2.0f);
            }
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Looks up the camera, motor sound and HUD texts by tag, so each tagged object must exist when
    /// Awake runs; a missing one throws, and Awake's catch skips the rest of this setup.
    /// </summary>
    private void _Initialization()
    {
        _camera = GameObject.FindWithTag("MainCamera");
        _motorSound = GameObject.FindGameObjectWithTag("Motocycle motor").GetComponent<AudioSource>();
        _motorSound.volume = 0.1f;

        if (CommonData.gameMusic == 1)
        {
            if (!(_motorSound.isPlaying))
                _motorSound.Play();
        }

        textSpeed = GameObject.FindWithTag("Text Speed").GetComponent<Text>();
        textDistance = GameObject.FindWithTag("Text Distance").GetComponent<Text>();
        textHightSpeedTime = GameObject.FindWithTag("Text Hight").GetComponent<Text>();
        textCar = GameObject.FindWithTag("Text Cars").GetComponent<Text>();

        speed = START_SPEED;
        _startPositionX = transform.position.x;
        // Model 0, and any index without a case, keeps 120 and 0.2; higher models get a higher top
        // speed and acceleration.
        _maxSpeed = 120.0f;
        _accelerationCoefficient = 0.2f;

        switch(CommonData.selectedMotorcycle)
        {
            case 1: { _maxSpeed = 140.0f; _accelerationCoefficient = 0.25f; break; }
            case 2: { _maxSpeed = 150.0f; _accelerationCoefficient = 0.30f; break; }
            case 3: { _maxSpeed = 180.0f; _accelerationCoefficient = 0.40f; break; }
            case 4: { _maxSpeed = 210.0f; _accelerationCoefficient = 0.60f; break; }
        }

        _isAboutBoard = false;
        isReared = false;
        _isCrush = false;

        _isHightSpeedTimeRemembered = false;
    }

    private void _Move()
    {
		Vector3 position = transform.position;
		// Speed is shown in kmh but moves speed / 3 units per second, so 60 kmh covers 20 units a
		// second.
		position.x += (speed / 3.0f) * Time.deltaTime; 
		transform.position = position;
    }

    private void _UpdateData()
    {
        _UpdateHightSpeedTime();

        // Units travelled divided by 400: 1000 units past the start reads 2.5.
        StaticData.Distanse = (transform.position.x - _startPositionX) / 400.0f;

        textSpeed.text = (int)speed + " kmh";
        textDistance.text = StaticData.Distanse.ToString("#.#");
        textHightSpeedTime.text = StaticData.BigSpeedDistanse == 0.0f ? "0.0 s" : StaticData.BigSpeedDistanse.ToString("#.#") + " s";
        textCar.text = StaticData.Score.ToString();
    }

    /// <summary>
    /// Adds up seconds spent at or above 100 kmh over separate stretches: at 100 or more from 10 s
    /// to 14 s, below it, then again from 20 s, the total at 21 s is 4 + 1 = 5.
    /// </summary>
    private void _UpdateHightSpeedTime()
    {
        if(speed >= HIGHT_SPEED)
        {
            if(!_isHightSpeedTimeRemembered)
            {
                _hightSpeedTimeRemembered = Time.time;
                _isHightSpeedTimeRemembered = true;
            }

            StaticData.BigSpeedDistanse = _lastSpeedTime + (Time.time - _hightSpeedTimeRemembered);
        }
        else if(_isHightSpeedTimeRemembered)
        {
            _isHightSpeedTimeRemembered = false;
            _lastSpeedTime = StaticData.BigSpeedDistanse;
        }
    }

    private void _UpdateSound()
    {
        if (CommonData.gameMusic != 1)
            return;

        if(_isNoSound)
        {
            _motorSound.volume = 0.0f;

            return;
        }

        // Volume rises linearly with speed: 20 kmh gives 0.1 and 110 kmh gives 1.0.
        _motorSound.volume = (speed - 10.0f) / HIGHT_SPEED;
    }

    /// <summary>
    /// Turns the tilt into a yaw of 30 and a pitch of -10 degrees per unit, eased in at 5 *
    /// deltaTime per frame, and moves sideways on z only while inside the band 245.431 to 254.56.
    /// </summary>
    private void _Rotation()
    {
        if (useAccelerometr)
        {
            // The device x tilt is clamped to ±0.4 and then scaled by 4 * sensivity, so full tilt
            // at sensitivity 1 gives ±1.6.
            acceleration = Input.acceleration.x;

            if (acceleration > 0.4)
                acceleration = 0.4f;

            if (acceleration < -0.4)
                acceleration = -0.4f;

            acceleration *= 4.0f * CommonData.sensivity;
        }

        Quaternion target = Quaternion.Euler(-acceleration * 10.0f, acceleration * 30.0f, 0.0f);
        float time = 5.0f * Time.deltaTime;
        transform.localRotation = Quaternion.Slerp(transform.localRotation, target, Math.Abs(time));

        if (transform.position.z > 245.431f && transform.position.z < 254.56f)
        {
            _isAboutBoard = false;

            // The eulerAngles.y checks choose between a 4x move that subtracts acceleration from z
            // and a 1x move that adds it.
            if (acceleration > 0)
                if (transform.rotation.eulerAngles.y > 0)
                    if (transform.rotation.eulerAngles.y < 330)
                        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - acceleration * 4.0f * Time.deltaTime);
                    else
                        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + (acceleration * Time.deltaTime));
                else transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + (acceleration * Time.deltaTime));

            if (acceleration < 0)
                if (transform.rotation.eulerAngles.y > 30)
                    if (transform.rotation.eulerAngles.y < 360)
                        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - acceleration * 4.0f * Time.deltaTime);
                    else
                        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + (acceleration * Time.deltaTime));
                else transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + (acceleration * Time.deltaTime));
        }
        else
        {
            // Outside the band the bike counts as touching the board: a collide sound plays, speed
            // drops 0.4 per frame down to START_SPEED, and only moves back toward the band are
            // applied.
            if (!_collide.isPlaying)
                if (CommonData.gameMusic == 1)
                    _collide.Play();

            _isAboutBoard = true;

            if (speed > START_SPEED)
                speed -= 0.4f;
            else speed = START_SPEED;

            if (transform.position.z > 245.431f)
            {
                if (acceleration > 0)
                    if (transform.rotation.eulerAngles.y < 330)
                        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - acceleration * 4.0f * Time.deltaTime);
            }
            else if (transform.position.z < 254.56f)
            {
                if (acceleration < 0)
                    if (transform.rotation.eulerAngles.y < 360)
                        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - acceleration * 4.0f * Time.deltaTime);
            }
        }
    }

    private float zVelocity;
    private void _CameraMove()
    {
        // The smooth time is scaled by deltaTime, so it is tiny and z follows closely, while x
        // stays locked 0.242 behind the bike.
        float SmoothTime = 0.2f * Time.deltaTime;
        float newPosZ = Mathf.SmoothDamp(_camera.transform.position.z, transform.position.z, ref zVelocity, SmoothTime);
        _camera.transform.position = new Vector3(transform.position.x - 0.242f, _camera.transform.position.y, newPosZ);
    }

    private void _CameraRotation()
    {
        // Rolls the camera 3 degrees per unit of tilt and blends faster the harder the tilt; with
        // zero tilt the blend factor is 0, so the roll does not change.
        Quaternion target = Quaternion.Euler(_camera.transform.eulerAngles.x, _camera.transform.eulerAngles.y, acceleration * 3.0f);
        float time = acceleration * 2.0f * Time.deltaTime;
        _camera.transform.rotation = Quaternion.Slerp(_camera.transform.rotation, target, Math.Abs(time));
    }

    private void _Reared()
    {
        Quaternion target = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 5.0f);
        float time = 5.0f * Time.deltaTime;
        transform.rotation = Quaternion.Slerp(transform.rotation, target, Math.Abs(time));

        if (transform.eulerAngles.z >= 2.5f)
            isReared = true;
    }

    private void _Loose()
    {
        Time.timeScale = 0.0f;
        canvasCrush.SetActive(false);
        canvasLoose.SetActive(true);
    }

    private void _Speedometer()
    {
        _arrow.transform.localRotation = Quaternion.Euler(_arrow.transform.localRotation.eulerAngles.x, _arrow.transform.localRotation.eulerAngles.y, ERROR_SPEEDOMETER - speed);
    }

    /// <summary>
    /// Called with true to speed up and false to brake, with braking at twice the rate: at
    /// coefficient 0.2, speed gains 8 kmh per second and loses 16. The step that crosses a limit
    /// stays until the next call sets speed to the limit exactly.
    /// </summary>
    public void Accelerate(bool forward)
    {
        if (_isAboutBoard)
            return;

        if (forward)
        {
            if (speed < _maxSpeed)
                speed += _accelerationCoefficient * 40.0f * Time.deltaTime;
            else
                speed = _maxSpeed;
        }
        else
        {
            if (speed > START_SPEED)
                speed -= _accelerationCoefficient * 80.0f * Time.deltaTime;
            else
                speed = START_SPEED;
        }
    }

    /// <summary>
    /// Coasting: eases the z rotation toward 0 and lets speed fall by coefficient * 20 per second,
    /// e.g. 4 kmh per second for model 0, never below START_SPEED.
    /// </summary>
    public void Decrease()
    {
        Quaternion target = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 0.0f);
        float time = 1.0f * Time.deltaTime;
        transform.rotation = Quaternion.Slerp(transform.rotation, target, Math.Abs(time));

        if (speed > START_SPEED)
            speed -= _accelerationCoefficient * START_SPEED * Time.deltaTime;
        else speed = START_SPEED;
    }


    /// <summary>
    /// Read only by _UpdateSound; a crash also sets it.
    /// </summary>
    public void API_SwitchOffSound()
    {
        _isNoSound = true;
    }

    public void API_SwitchOnSound()
    {
        _isNoSound = false;
    }


    public float API_GetMaxSpeed()
    {
        return _maxSpeed;
    }
}
