/*
 * Declares the two stages a distance transform computation reports.
 */
using UnityEngine;


namespace TMPro
{
    public enum Compute_DistanceTransform_EventTypes { Processing, Completed }

}
