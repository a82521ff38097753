using UnityEngine;

/// <summary>
/// The ambulance's police lights. While activeLight is set (levelScript.Lights toggles it) they
/// flash one at a time in turn; while it is clear they are all off.
/// </summary>
public class PoliceLights : MonoBehaviour {

    public bool activeLight;
    public GameObject[] lights;
    // Seconds each light stays on before the next one takes over.
    public float interval = .2f;

    float timer;
    int current;

    void Update ()
    {
        if (activeLight)
        {
            timer += Time.deltaTime;
            if (timer >= interval)
            {
                timer -= interval;
                current = (current + 1) % lights.Length;
            }
        }
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].SetActive(activeLight && i == current);
        }
    }
}
