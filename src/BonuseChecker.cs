/*
 * Keeps a side trigger next to object m and, when a "Prevent Transport" collider enters near top
 * speed, counts and shows a bonus, starts the DangerousTextExtender pulse and may play the danger
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonuseChecker : MonoBehaviour
{
    public MotoController mc;
    public GameObject m;
    public Text textBonuse;
    public AudioSource _danger;

    private void Update()
    {
        float z = (name == "Bonuse Checker Left" ? -0.7205f : 0.7205f);
        transform.position = new Vector3(m.transform.position.x + 1.0f, transform.position.y, m.transform.position.z + z);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.tag.Equals("Prevent Transport"))
            return;

        // With max 120, speed 105 leaves a gap of 15 and scores; speed 95 leaves 25 and is
        // skipped.
        if (mc.API_GetMaxSpeed() - mc.speed > 20.0f)
            return;

        if (!DangerousTextExtender.doId)
            DangerousTextExtender.doId = true;

        if (!_danger.isPlaying)
        {
            if(CommonData.gameMusic == 1)
                _danger.Play();
        }

        StaticData.Bonuses++;

        textBonuse.text = "" + StaticData.Bonuses;
    }
}
