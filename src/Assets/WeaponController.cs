using UnityEngine;

/// <summary>
/// Turns this object toward the mouse each frame.
/// </summary>
public class WeaponController : MonoBehaviour {

    private Transform trfm;

	// Use this for initialization
	void Start () {

        trfm = GetComponent<Transform>();
		
	}
	
	// Update is called once per frame
	void Update () {

        Vector2 weaponPosScreen = Camera.main.WorldToScreenPoint(this.transform.position);
        float angle = AngleBetweenTwoPoints(weaponPosScreen, Input.mousePosition);
        // The angle points from the mouse to the weapon, so subtracting 180 turns it to face the
        // mouse.
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle - 180));

    }

    //Detecting angle between screen and mouse
    private float AngleBetweenTwoPoints(Vector3 a, Vector3 b)
    {
        return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg;
    }
}
