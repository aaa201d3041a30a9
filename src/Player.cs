using UnityEngine;

/// <summary>
/// Switches the body to dynamic the frame the "Play" input is pressed, so it only starts simulating
/// after that.
/// </summary>
public class Player : MonoBehaviour
{
    public Rigidbody2D rb; 
    // Update is called once per frame
    void Update()
    {
        // "Play" must exist in the Input Manager axes or GetButtonDown throws.
        if (Input.GetButtonDown("Play"))
        {
            rb.bodyType = RigidbodyType2D.Dynamic;
        }
    }
}
