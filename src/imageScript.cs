using UnityEngine;

/// <summary>
/// On the ambulance's img. levelScript sets flage while the ambulance stands in a zone and clears it
/// when it leaves; levelScript and navMesh set flag.
/// </summary>
public class imageScript : MonoBehaviour {

    public static bool flag, flage;
}
