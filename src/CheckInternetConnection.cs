/*
 * Wraps Unity's Application.internetReachability: CheckConnectionNow returns false only for
 * NotReachable, and CheckConnectionStatus just logs the name of the current state, so neither
 * method contacts any server.
 */
using UnityEngine;

public class CheckInternetConnection {
    public static bool CheckConnectionNow() {
        // Carrier data and local network both count as connected, since reachability only reports
        // that a route exists, not that a host answers.
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;
        else 
            return true;
    }

    public static void CheckConnectionStatus() {
        switch (Application.internetReachability) {
            case NetworkReachability.NotReachable:
                Debug.Log("NotReachable");
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                Debug.Log("ReachableViaCarrierDataNetwork");
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                Debug.Log("ReachableViaLocalAreaNetwork");
                break;
            default:
                Debug.Log("DefaultText");
                break;
        }
    }
}
