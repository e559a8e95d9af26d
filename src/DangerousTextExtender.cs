/*
 * Runs a one-shot scale pulse whenever another script sets the static doId flag, then clears the
 * flag so that the next set starts a new pulse.
 */
using UnityEngine;

public class DangerousTextExtender : MonoBehaviour
{
    public  static bool doId = false;

    private Vector3     startScale;
    private bool        isExtending = true;

	private void Awake ()
    {
        startScale = transform.localScale;
	}

	private void Update ()
    {
        if (!doId)
            return;

        // Grows 2 units per second on every axis, so the x gap of 1 is reached after about 0.5 s,
        // and shrinking back takes about as long.
        if (transform.localScale.x - startScale.x < 1.0f && isExtending)
            transform.localScale = new Vector3(transform.localScale.x + 2.0f * Time.deltaTime, transform.localScale.y + 2.0f * Time.deltaTime, transform.localScale.z + 2.0f * Time.deltaTime);
        else
        {
            isExtending = false;

            transform.localScale = new Vector3(transform.localScale.x - 2.0f * Time.deltaTime, transform.localScale.y - 2.0f * Time.deltaTime, transform.localScale.z - 2.0f * Time.deltaTime);

            if (startScale.x - transform.localScale.x >= 0.0f)
            {
                isExtending = true;
                doId = false;
            }
        }
    }
}
