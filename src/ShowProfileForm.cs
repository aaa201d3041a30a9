/*
 * Holds the profile card that EditForm fills and connects to its edit action.
 */
using UnityEngine;

public class ShowProfileForm : MonoBehaviour
{
    public ProfileCardController card;
}
