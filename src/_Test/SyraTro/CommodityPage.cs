using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// Empty behaviour with no logic of its own.
    /// </summary>
    public class CommodityPage : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
