using UnityEngine;

namespace _Test.SyraTro
{
    /// <summary>
    /// Empty component with no behaviour.
    /// </summary>
    public class SiteReportLauncer : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }
    }
}
