// Stand-in for UnityEngine.UI's GridLayoutGroup: a marker component (src only parents children to it); no layout.
using UnityEngine;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour { }
}
