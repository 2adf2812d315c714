// Stand-in for the 2D rigging package's sorting layer component (not available here): a marker.
using UnityEngine;

namespace Puppet2D
{
    /// <summary>
    /// Marker component required by meshes of the rig.
    /// </summary>
    public class Puppet2D_SortingLayer : MonoBehaviour
    {
    }
}
