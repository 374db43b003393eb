/*
 * Empty MonoBehaviour with only a parameterless constructor.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class FileManagerWin : MonoBehaviour
    {
        public FileManagerWin()
        {

        }
    }
}
