/*
 * An empty MonoBehaviour: its Start and Update contain no code.
 */
using FENVALIX;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using VRPanorama;

namespace _Test.SyraTro
{
    public class VRPanoramaPage : MonoBehaviour
    {
        private void Start()
        {

        }

        private void Update()
        {

        }
    }
}
