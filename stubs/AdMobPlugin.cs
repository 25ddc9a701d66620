// Stand-in for AdMobPlugin, the component of an ad service (not available here). It shows no ads;
// it only keeps whether the game asked to hide the banner, for a host to read.
using UnityEngine;

public class AdMobPlugin : MonoBehaviour
{
    bool hidden;

    // Host helper: true once Hide was called.
    public bool IsHidden => hidden;

    public void Hide() { hidden = true; }
}
