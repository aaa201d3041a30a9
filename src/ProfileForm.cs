/*
 * Groups the profile flow's controllers and switches between the age and phone sections. After
 * either call exactly one section is visible, and each call sets its own opaque background tint.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileForm : MonoBehaviour
{
    public TopController top;

    public DateController date;

    public LevelController level;

    public PhoneForm phone;

    public UserNameAndPasswordController loginThai;

    public GameObject Age;

    public GameObject Phone;

    public Image Background;

    public void OpenAge()
    {
        Phone.SetActive(value: false);
        Age.SetActive(value: true);
        // Opaque white behind the age section.
        Background.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
    }

    public void OpenPhone()
    {
        Phone.SetActive(value: true);
        Age.SetActive(value: false);
        Background.color = new Color32(0, 196, 251, byte.MaxValue);
    }
}
