/*
 * Shows one of two content panels in a shared window by activating the window and hiding the other
 * panel. The close button hides the whole window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro { 
public class ProtocolParentWin : MonoBehaviour
{
    public GameObject yinsiObj, useObj;
    public Button closeBtn;
    public void Start()
    {
        closeBtn.onClick.AddListener(() => { gameObject.SetActive(false); });
    }
    public void ShowYSWin()
    {
        gameObject.SetActive(true);
        yinsiObj.gameObject.SetActive(true);
        useObj.gameObject.SetActive(false);
    }
    public void ShowUseWin()
    {
        gameObject.SetActive(true);
        yinsiObj.gameObject.SetActive(false);
        useObj.gameObject.SetActive(true);
    }
}
}
