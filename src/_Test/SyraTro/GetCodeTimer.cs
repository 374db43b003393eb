/*
 * Runs a resend countdown for a code toggle. Switching it on disables it and starts a coroutine
 * that updates the label once per second. At the end the coroutine switches the toggle off, shows
 * the resend label and re-enables the toggle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro { 
public class GetCodeTimer : MonoBehaviour
{
    public Toggle getCodeTog;
    public Text showTimerText;
    public int waitTimeCount = 60;
    private int timerNum;
        private void Start()
        {
            getCodeTog.onValueChanged.AddListener(OnClickGetCode);
        }
        public void Init()
        {
            showTimerText.text = "获取验证码";
        }
        private void OnClickGetCode(bool isOn)
    {
            // The counter is reset on every change, including switching off, so each countdown
            // starts from waitTimeCount. With the default of 60, the label shows 59 down to 0.
            timerNum = waitTimeCount;
        if (isOn)
        {
              StartCoroutine(LessTime());
              getCodeTog.interactable = false;
        }
    }

    private IEnumerator LessTime()
    {
        while (timerNum>=1)
        {
                  yield return new WaitForSeconds(1);

            timerNum--;

            showTimerText.text = timerNum.ToString();
        }
        getCodeTog.isOn=false;
        showTimerText.text = "重新发送";
        getCodeTog.interactable = true;
        StopAllCoroutines();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
}
