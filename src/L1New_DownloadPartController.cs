/*
 * Declares an empty class with no fields or methods.
 */
using UnityEngine;
using I2.Loc;
using TMPro;
using UnityEngine.UI;


public class L1New_DownloadPartController
{

}
