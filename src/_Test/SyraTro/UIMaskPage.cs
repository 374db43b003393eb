/*
 * A full-screen mask page whose Update keeps spinning the rotateLight image about its Z axis while
 * the page is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class UIMaskPage : BasePage
    {
        public static string PageName = "UIMaskPage";

        public Image rotateLight;
        private Vector3 rotate;
        private float timer;
        private void Update()
        {

            // The angle falls by 50 degrees per second of frame time, so the image keeps turning
            // at a steady rate whatever the frame rate.
            timer -= Time.deltaTime * 50;
            rotate = rotate.SetZ(timer);
            rotateLight.transform.eulerAngles = rotate;
            
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> _action)
        {
            gameObject.SetActive(true);
        }
    }
}
