/*
 * Toggles fullscreen and shows btn1 in fullscreen and btn2 in windowed mode. Escape forces
 * windowed mode, restores that icon pair and turns joystick camera control back on.
 */
using UnityEngine;
using UnityEngine.UI;
namespace _Test.SyraTro
{
    public class ChangeBtnState : MonoBehaviour
    {
        public Image btn1;
        public Image btn2;
        public void ChangeBtnShowState()
        {
            Screen.fullScreen = !Screen.fullScreen;
            btn1.enabled = Screen.fullScreen;
            btn2.enabled = !Screen.fullScreen;
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Screen.fullScreen = false;
                btn1.enabled = true;
                btn2.enabled = false;
                GameManager.Instance.SwitchJoyCameraState(true);
            }
        }
    }
}
