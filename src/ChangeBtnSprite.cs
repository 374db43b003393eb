/*
 * Mirrors two toggles onto their Image components so that one state graphic shows at a time.
 * Turning a toggle on hides the other's image, and turning it off switches the other toggle on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeBtnSprite : MonoBehaviour
{
    public Toggle stateOpen;
    public Toggle stateClose;

    private Image imgOpen;
    private Image imgClose;

    // Start is called before the first frame update
    private void Start()
    {
        imgOpen = stateOpen.GetComponent<Image>();
        imgClose = stateClose.GetComponent<Image>();

        stateOpen.onValueChanged.AddListener(ChangeStateOpen);
        stateClose.onValueChanged.AddListener(ChangeStateClose);
    }

    private void ChangeStateClose(bool arg0)
    {
        imgClose.enabled = arg0;
        if (arg0)
        {
            imgOpen.enabled = !arg0;
        }
        else
        {
            // Setting isOn raises the other handler when the value changes. The next lines set
            // both images directly in case that toggle was already on.
            stateOpen.isOn = !arg0;
            imgOpen.enabled = stateOpen.isOn;
            imgClose.enabled = arg0;
        }
    }

    private void ChangeStateOpen(bool arg0)
    {
        imgOpen.enabled = arg0;
        if (arg0)
        {
            imgClose.enabled = !arg0;
        }
        else
        {
            stateClose.isOn = !arg0;
            imgClose.enabled = stateClose.isOn;
            imgOpen.enabled = arg0;
        }
    }
}
