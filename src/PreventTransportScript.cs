/*
 * Moves one traffic car forward on x, removes it once it is far ahead of or behind the motorcycle,
 * and adds to StaticData.Score when the bike passes it. About one car in five changes lane: when
 * the car is within a random 10 to 49 units ahead of the bike, it rolls left or right, checks that
 * side with raycasts and, if the side is clear, glides 3 units on z while its indicator blinks. It
 * also reparents itself to any of the five named terrains it enters.
 */
using UnityEngine;
using System;

public class PreventTransportScript : MonoBehaviour
{
    /// <summary>
    /// SPEED / 4 gives 12.5 units per second, slower than the bike at any speed above 37.5 kmh,
    /// since the bike moves speed / 3.
    /// </summary>
    private const float SPEED = 50.0f;
    private const float ERROR_SPEED = 4.0f;

    private GameObject  _moto;
    private float       _distanceToTurn;

    private bool _isTurningLeft = false;
    private bool _isTurningRight = false;
    private bool _isTurning = false;

    public GameObject checkerCenterRight;
    public GameObject checkerBackRight;
    public GameObject checkerForwardRight;

    public GameObject checkerCenterLeft;
    public GameObject checkerBackLeft;
    public GameObject checkerForwardLeft;

    public GameObject turnerLeft;
    public GameObject turnerRight;

    /// <summary>
    /// tryTurn is rolled once from 0 to 4, and only 0 lets the car turn.
    /// </summary>
    int             tryTurn;
    float           finishTurnPosition;
    int             direction;

    private float zVelocity;

    private void OnTriggerEnter(Collider other)
    {
        try
        {
            // As a child of the terrain it enters, the car moves with that terrain whenever the
            // terrain is repositioned.
            if (other.name == "Terrain 1")
                transform.parent = other.gameObject.transform;
            if (other.name == "Terrain 2")
                transform.parent = other.gameObject.transform;
            if (other.name == "Terrain 3")
                transform.parent = other.gameObject.transform;
            if (other.name == "Terrain 4")
                transform.parent = other.gameObject.transform;
            if (other.name == "Terrain 5")
                transform.parent = other.gameObject.transform;
        }
        catch(Exception ex)
        {
        }
    }

    private void Start()
    {
        try
        {
            tryTurn = UnityEngine.Random.Range(0, 5);
            _moto = GameObject.FindWithTag("Motocycle");
            _distanceToTurn = UnityEngine.Random.Range(10, 50);

            // The indicator routine runs every 0.3 s for the car's whole life but blinks only
            // while _isTurning is set.
            InvokeRepeating("_TurnLiting", 0.0f, 0.3f);
        }
        catch (Exception ex)
        { }
    }

    private void Update()
    {
        try
        {
            _Move();
            if (tryTurn < 1)
            {
                _Turn();
                _TurnLeft();
                _TurnRight();
            }
        }
        catch (Exception ex)
        { }
    }

    private void _Move()
    {
        // More than 150 ahead, the car is removed without scoring; more than 10 behind, it counts
        // as passed and scores before removal.
        if (transform.position.x - _moto.transform.position.x > 150.0f)
            Destroy(gameObject);

        if (_moto.transform.position.x - transform.position.x > 10.0f)
        {
            StaticData.Score++;
            Destroy(gameObject);
        }

        Vector3 position = transform.position;
        position.x += SPEED / 4.0f * Time.deltaTime;
        transform.position = position;
    }

    /// <summary>
    /// Starts at most one turn: once within _distanceToTurn, it rolls a side each frame until that
    /// side's checks pass.
    /// </summary>
    private void _Turn()
    {
        if (transform.position.x - _moto.transform.position.x > _distanceToTurn)
            return;

        if (_isTurningLeft || _isTurningRight)
            return;

        direction = UnityEngine.Random.Range(0, 2);
        switch(direction)
        {
            case 0:
                {
                    if (_CheckingLeft())
                    {
                        _isTurning = true;
                        _isTurningLeft = true;
                        // Left is +3 on z and right is -3, matching the ray directions
                        // Vector3.forward and Vector3.back.
                        finishTurnPosition = transform.position.z + 3.0f;
                    }
                    break;
                }
            case 1:
                {
                    if (_CheckingRight())
                    {
                        _isTurning = true;
                        _isTurningRight = true;
                        finishTurnPosition = transform.position.z - 3.0f;
                    }
                    break;
                }
            default: { break; }
        }
    }

    /// <summary>
    /// SmoothDamp with a 2 s smooth time eases toward finishTurnPosition; _isTurningLeft stays set
    /// afterwards, so the car holds that lane and never turns again.
    /// </summary>
    private void _TurnLeft()
    {
        if (!_isTurningLeft)
            return;

        if (direction > 1)
            return;

        float SmoothTime = 2.0f;
        float newPosZ = Mathf.SmoothDamp(transform.position.z, finishTurnPosition, ref zVelocity, SmoothTime);
        transform.position = new Vector3(transform.position.x, transform.position.y, newPosZ);
        // SmoothDamp only nears the lane, so the turn ends within 0.01 of it.
        if (Math.Abs(transform.position.z - finishTurnPosition) < 0.01f)
            _isTurning = false;
    }

    private void _TurnRight()
    {
        if (!_isTurningRight)
            return;

        if (direction > 1)
            return;

        float SmoothTime = 2.0f;
        float newPosZ = Mathf.SmoothDamp(transform.position.z, finishTurnPosition, ref zVelocity, SmoothTime);
        transform.position = new Vector3(transform.position.x, transform.position.y, newPosZ);
        if (Math.Abs(transform.position.z - finishTurnPosition) < 0.01f)
            _isTurning = false;
    }

    /// <summary>
    /// On each call, toggles the indicator of the turning side, and switches both off once
    /// _isTurning is cleared.
    /// </summary>
    private void _TurnLiting()
    {
        if (!_isTurning)
        {
            turnerLeft.SetActive(false);
            turnerRight.SetActive(false);

            return;
        }

        if (_isTurningLeft)
            turnerLeft.SetActive(!turnerLeft.activeSelf);
        else
            turnerRight.SetActive(!turnerRight.activeSelf);
    }

    /// <summary>
    /// A side is clear only if none of its back, centre and forward probes hits a collider within 4
    /// units.
    /// </summary>
    private bool _CheckingLeft()
    {
        if (_Check(checkerBackLeft.transform.position, CheckerDirections.Left))
            return false;

        if (_Check(checkerCenterLeft.transform.position, CheckerDirections.Left))
            return false;

        if (_Check(checkerForwardLeft.transform.position, CheckerDirections.Left))
            return false;

        return true;
    }

    private bool _CheckingRight()
    {
        if (_Check(checkerBackRight.transform.position, CheckerDirections.Right))
            return false;

        if (_Check(checkerCenterRight.transform.position, CheckerDirections.Right))
            return false;

        if (_Check(checkerForwardRight.transform.position, CheckerDirections.Right))
            return false;

        return true;
    }

    private bool _Check(Vector3 position, CheckerDirections direction)
    {
        switch(direction)
        {
            case CheckerDirections.Left:
                return Physics.Raycast(new Ray(position, Vector3.forward), 4.0f);
            case CheckerDirections.Right:
                return Physics.Raycast(new Ray(position, Vector3.back), 4.0f);
            default: return false;
        }
    }
}
