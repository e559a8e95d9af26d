/*
 * Moves every shiftingObjects entry back 500 on x once the object tagged "Motocycle" reaches x
 * 500, checking this each frame. The same 500 is taken off the static x references kept by
 * PreventTransportGenerator and MotoController.
 */
using UnityEngine;
using System;

public class GlobalShifter : MonoBehaviour
{
    private const float TERRAIN_SIZE = 500.0f;

    private GameObject _motocycle;

    public  GameObject[] shiftingObjects;

    private void Awake()
    {
        try
        {
            _Initialize();
        }
        catch (Exception ex)
        {
        }
    }
	
	private void Update()
    {
        try
        {
            if (!_IsNeedShifting())
                return;

            _Shifting();
        }
        catch (Exception ex)
        {
        }
    }

    private void _Initialize()
    {
        _motocycle = GameObject.FindWithTag("Motocycle");
    }

    private bool _IsNeedShifting()
    {
        if (_motocycle.transform.position.x >= TERRAIN_SIZE)
            return true;

        return false;
    }

    private void _Shifting()
    {
        foreach (GameObject shiftingObject in shiftingObjects)
        {
            shiftingObject.transform.position = new Vector3
                (
                    shiftingObject.transform.position.x - TERRAIN_SIZE, 
                    shiftingObject.transform.position.y, 
                    shiftingObject.transform.position.z
                );
        }

        // These static x values are compared with positions in the shifted space, so they move by
        // the same 500 as the shifted objects to keep their differences unchanged.
        PreventTransportGenerator.lastPosition -= TERRAIN_SIZE;
        MotoController._startPositionX -= TERRAIN_SIZE;
    }
}
