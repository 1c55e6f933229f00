/*
 * Gives the attached Rigidbody a random velocity in the x-y plane and a random spin about z once
 * at start. After that, physics alone moves it.
 */
using UnityEngine;

public class Drifter : MonoBehaviour
{
    public float initVelocityRange = 10f;
    public float initAngularVelocityRange = 5f;

    void Start()
    {
        // Each range is centred on zero, so the default of 10 gives x and y speeds between -5 and
        // 5. z stays 0, so the body starts moving only within the x-y plane.
        GetComponent<Rigidbody>().velocity = new Vector3(Random.Range(-initVelocityRange * 0.5f, initVelocityRange * 0.5f), Random.Range(-initVelocityRange * 0.5f, initVelocityRange * 0.5f), 0f);
        // The spin has only a z component, which keeps the rotation in the same plane as the
        // velocity. The default of 5 gives a spin between -2.5 and 2.5.
        GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, Random.Range(-initAngularVelocityRange * 0.5f, initAngularVelocityRange * 0.5f));
    }

    void Update()
    {
    }
}
