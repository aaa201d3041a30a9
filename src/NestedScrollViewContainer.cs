/*
 * A ScriptableObject asset holding five GameObject references for scroll view variants and a side
 * menu.
 */
using UnityEngine;

public class NestedScrollViewContainer : ScriptableObject
{
    public GameObject ExternScrollView;

    public GameObject NestedScrollView;

    public GameObject ExternWithSnapScrollView;

    public GameObject NestedWithSnapScrollView;

    public GameObject NestedSideMenu;
}
